/*
 * Keeps cloud-delivered configuration: trigger entries and a table of redeem codes, both parsed
 * from JSON arrays. SaveTrigger sorts entries into a list for the current channel and a list for
 * the ALL channel, then raises OnTriggerChanged. GetDefaultTriggerData picks an entry from the
 * channel list first, then the ALL list, and falls back to a built-in default. SaveRedeem replaces
 * the code table by ID and raises OnRedeemChanged. DrawRedeem checks a code against the account,
 * game version, date window and the player's archive, then grants items or runs a command and
 * marks the code used.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 云参数管理工具
/// </summary>
public class CloudUtil
{
    /// <summary>
    /// Created on the first read of instance and kept in this static field afterwards.
    /// </summary>
    private static CloudUtil _instance = null;
    public static CloudUtil instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new CloudUtil();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 云参数字符串测试数据(兼容ALL+TEST+SP001+SP002+SP003)
    /// </summary>
    #region ExampleData
    public const string triggerTest = "[{\"ChannelID\":\"ALL\",\"VersionType\":0,\"VersionCode\":0,\"OpCode\":0,\"OneKeyDaily\":0,\"OneKeyLevelSelect\":0,\"OneKeyPackNewbie\":0,\"OneKeyPackSuper\":0,\"OneKeyPackMonthCard\":0,\"OneKeyPackAK\":0,\"OneKeyPackDragon\":0,\"OneKeyPackSupply\":0,\"OneKeyPackDiamond\":0,\"OneKeyPackCoin\":0,\"ForcePackNewbie\":0,\"ForcePackSuper\":0,\"ForcePackMonthCard\":0,\"ForcePackAK\":0,\"ForcePackDragon\":0,\"ForcePackSupply\":0,\"ForcePackDiamond\":0,\"ForcePackCoin\":0,\"FreeDiamond\":0,\"PackMonthCard\":0,\"PackAK\":0,\"PackDragon\":0,\"PackSupply\":0,\"PackDiamond\":0,\"PackCoin\":0,\"TextDiamond\":0,\"TextCoin\":0,\"BattlePackSupply\":0,\"BattleWinPacks\":0,\"BattleWinLevels\":0,\"BattleFailPacks\":0,\"BattleFailLevels\":0},{\"ChannelID\":\"Test\",\"VersionType\":0,\"VersionCode\":0,\"OpCode\":0,\"OneKeyDaily\":1,\"OneKeyLevelSelect\":1,\"OneKeyPackNewbie\":1,\"OneKeyPackSuper\":1,\"OneKeyPackMonthCard\":1,\"OneKeyPackAK\":1,\"OneKeyPackDragon\":1,\"OneKeyPackSupply\":1,\"OneKeyPackDiamond\":1,\"OneKeyPackCoin\":1,\"ForcePackNewbie\":0,\"ForcePackSuper\":0,\"ForcePackMonthCard\":0,\"ForcePackAK\":0,\"ForcePackDragon\":0,\"ForcePackSupply\":0,\"ForcePackDiamond\":0,\"ForcePackCoin\":0,\"FreeDiamond\":0,\"PackMonthCard\":0,\"PackAK\":0,\"PackDragon\":0,\"PackSupply\":0,\"PackDiamond\":0,\"PackCoin\":0,\"TextDiamond\":0,\"TextCoin\":0,\"BattlePackSupply\":0,\"BattleWinPacks\":0,\"BattleWinLevels\":0,\"BattleFailPacks\":0,\"BattleFailLevels\":0},{\"ChannelID\":\"SP001\",\"VersionType\":0,\"VersionCode\":0,\"OpCode\":0,\"OneKeyDaily\":0,\"OneKeyLevelSelect\":0,\"OneKeyPackNewbie\":0,\"OneKeyPackSuper\":0,\"OneKeyPackMonthCard\":0,\"OneKeyPackAK\":0,\"OneKeyPackDragon\":0,\"OneKeyPackSupply\":0,\"OneKeyPackDiamond\":0,\"OneKeyPackCoin\":0,\"ForcePackNewbie\":0,\"ForcePackSuper\":0,\"ForcePackMonthCard\":0,\"ForcePackAK\":0,\"ForcePackDragon\":0,\"ForcePackSupply\":0,\"ForcePackDiamond\":0,\"ForcePackCoin\":0,\"FreeDiamond\":0,\"PackMonthCard\":0,\"PackAK\":0,\"PackDragon\":0,\"PackSupply\":0,\"PackDiamond\":0,\"PackCoin\":0,\"TextDiamond\":0,\"TextCoin\":0,\"BattlePackSupply\":0,\"BattleWinPacks\":0,\"BattleWinLevels\":0,\"BattleFailPacks\":0,\"BattleFailLevels\":0},{\"ChannelID\":\"SP002\",\"VersionType\":0,\"VersionCode\":0,\"OpCode\":0,\"OneKeyDaily\":0,\"OneKeyLevelSelect\":0,\"OneKeyPackNewbie\":0,\"OneKeyPackSuper\":0,\"OneKeyPackMonthCard\":0,\"OneKeyPackAK\":0,\"OneKeyPackDragon\":0,\"OneKeyPackSupply\":0,\"OneKeyPackDiamond\":0,\"OneKeyPackCoin\":0,\"ForcePackNewbie\":0,\"ForcePackSuper\":0,\"ForcePackMonthCard\":0,\"ForcePackAK\":0,\"ForcePackDragon\":0,\"ForcePackSupply\":0,\"ForcePackDiamond\":0,\"ForcePackCoin\":0,\"FreeDiamond\":0,\"PackMonthCard\":0,\"PackAK\":0,\"PackDragon\":0,\"PackSupply\":0,\"PackDiamond\":0,\"PackCoin\":0,\"TextDiamond\":0,\"TextCoin\":0,\"BattlePackSupply\":0,\"BattleWinPacks\":0,\"BattleWinLevels\":0,\"BattleFailPacks\":0,\"BattleFailLevels\":0},{\"ChannelID\":\"SP003\",\"VersionType\":0,\"VersionCode\":0,\"OpCode\":0,\"OneKeyDaily\":0,\"OneKeyLevelSelect\":0,\"OneKeyPackNewbie\":0,\"OneKeyPackSuper\":0,\"OneKeyPackMonthCard\":0,\"OneKeyPackAK\":0,\"OneKeyPackDragon\":0,\"OneKeyPackSupply\":0,\"OneKeyPackDiamond\":0,\"OneKeyPackCoin\":0,\"ForcePackNewbie\":0,\"ForcePackSuper\":0,\"ForcePackMonthCard\":0,\"ForcePackAK\":0,\"ForcePackDragon\":0,\"ForcePackSupply\":0,\"ForcePackDiamond\":0,\"ForcePackCoin\":0,\"FreeDiamond\":0,\"PackMonthCard\":0,\"PackAK\":0,\"PackDragon\":0,\"PackSupply\":0,\"PackDiamond\":0,\"PackCoin\":0,\"TextDiamond\":0,\"TextCoin\":0,\"BattlePackSupply\":0,\"BattleWinPacks\":0,\"BattleWinLevels\":0,\"BattleFailPacks\":0,\"BattleFailLevels\":0}]";

    /// <summary>
    /// 礼包码字符串测试数据(兼容礼包码+兑换1+兑换2+重置时间)
    /// </summary>
    public const string redeemTest = "[{\"ID\":\"egame12348\",\"LaunchType\":0,\"LaunchAccount\":\"0\",\"VersionType\":0,\"VersionCode\":0,\"StartType\":0,\"StartDate\":0,\"EndType\":0,\"EndDate\":0,\"RewardType\":0,\"Command\":\"0\",\"Item1\":63001,\"Item1Amount\":10,\"Item2\":63002,\"Item2Amount\":20,\"Item3\":63003,\"Item3Amount\":30,\"Item4\":63004,\"Item4Amount\":40,\"Item5\":0,\"Item5Amount\":0,\"Item6\":0,\"Item6Amount\":0},{\"ID\":\"2222222222\",\"LaunchType\":1,\"LaunchAccount\":\"0123456789ABCDEF0123456789ABCDEF\",\"VersionType\":0,\"VersionCode\":0,\"StartType\":0,\"StartDate\":0,\"EndType\":0,\"EndDate\":0,\"RewardType\":0,\"Command\":\"0\",\"Item1\":63001,\"Item1Amount\":10,\"Item2\":63002,\"Item2Amount\":20,\"Item3\":63003,\"Item3Amount\":30,\"Item4\":63004,\"Item4Amount\":40,\"Item5\":911001,\"Item5Amount\":1,\"Item6\":2100101,\"Item6Amount\":1},{\"ID\":\"test444444\",\"LaunchType\":1,\"LaunchAccount\":\"0123456789ABCDEF0123456789ABCDEF\",\"VersionType\":0,\"VersionCode\":0,\"StartType\":0,\"StartDate\":0,\"EndType\":0,\"EndDate\":0,\"RewardType\":1,\"Command\":\"ResetTime\",\"Item1\":0,\"Item1Amount\":0,\"Item2\":0,\"Item2Amount\":0,\"Item3\":0,\"Item3Amount\":0,\"Item4\":0,\"Item4Amount\":0,\"Item5\":0,\"Item5Amount\":0,\"Item6\":0,\"Item6Amount\":0}]";

    /// <summary>
    /// 账号ID测试数据(兼容礼包码测试)
    /// </summary>
    public const string uidTest = "0123456789ABCDEF0123456789ABCDEF";
    #endregion

    /// <summary>
    /// 云参数匹配渠道特定列表
    /// </summary>
    private List<CloudTriggerData> matchSpecialList = new List<CloudTriggerData>();
    /// <summary>
    /// Holds entries whose ChannelID equals DataCenter.channelID, filled by SaveTrigger; the getter
    /// returns the live list, so a caller's edits change later selection.
    /// </summary>
    public List<CloudTriggerData> MatchSpecialList
    {
        get
        {
            return matchSpecialList;
        }
    }

    /// <summary>
    /// 云参数匹配渠道ALL列表
    /// </summary>
    private List<CloudTriggerData> matchAllList = new List<CloudTriggerData>();
    /// <summary>
    /// Holds entries whose ChannelID equals DataCenter.channelALL; it is used only when no
    /// channel-specific entry is enabled.
    /// </summary>
    public List<CloudTriggerData> MatchAllList
    {
        get
        {
            return matchAllList;
        }
    }

    /// <summary>
    /// 使用默认数据（网络数据解析失败时使用）
    /// </summary>
    private CloudTriggerData defaultTrigger = new CloudTriggerData();

    /// <summary>
    /// 使用网络数据（网络数据解析成功时使用）
    /// </summary>
    public bool IsNetTriggerData
    {
        // Updated as a side effect of each GetDefaultTriggerData call; false means the built-in
        // default was returned.
        get;
        set;
    }

    /// <summary>
    /// Never returns null. When neither list has an enabled entry, the same defaultTrigger object
    /// is returned each time, so edits to it persist.
    /// </summary>
    public CloudTriggerData GetDefaultTriggerData()
    {
        CloudTriggerData triggerData = GetValidData(MatchSpecialList, MatchAllList, DataCenter.versionCode);
        if (null == triggerData)
        {
            IsNetTriggerData = false;
            triggerData = defaultTrigger;
        }
        else
        {
            IsNetTriggerData = true;
        }
        return triggerData;
    }

    /// <summary>
    /// Falls back to the ALL list only when the channel list yields nothing, so an enabled channel
    /// entry wins even when an ALL entry is also enabled.
    /// </summary>
    private CloudTriggerData GetValidData(List<CloudTriggerData> matchSpecialList, List<CloudTriggerData> matchAllList, int gameVersionCode)
    {
        CloudTriggerData triggerData = GetValidData(matchSpecialList, gameVersionCode);
        if (null == triggerData)
        {
            triggerData = GetValidData(matchAllList, gameVersionCode);
            if (null != triggerData)
            {
                Debug.Log("使用默认渠道云参数列表");
            }
            else
            {
                Debug.Log("未匹配到任何云参数列表");
            }
        }
        else
        {
            Debug.Log("使用指定渠道云参数列表");
        }
        return triggerData;
    }

    /// <summary>
    /// Keeps overwriting validData, so the last enabled entry in list order wins: with entries 0
    /// and 2 enabled and entry 1 not, entry 2 is returned. An empty list returns null. Each entry
    /// is checked against DataCenter.versionCode.
    /// </summary>
    private CloudTriggerData GetValidData(List<CloudTriggerData> candList, int gameVersionCode)
    {
        CloudTriggerData validData = null;
        for (int index = 0; index < candList.Count; index++)
        {
            CloudTriggerData triggerData = candList[index];
            if (triggerData.IsEnableVersion(DataCenter.versionCode))
            {
                validData = triggerData;
            }
        }
        return validData;
    }

    public delegate void ChangeDelegate();
    public ChangeDelegate OnTriggerChanged;
    /// <summary>
    /// Empty content or JSON that fails to parse returns early and keeps the previous lists; both
    /// lists are cleared and rebuilt only after a successful parse. OnTriggerChanged is raised
    /// once, after the whole array is processed, and in AtomAppUtil this re-saves the pay type.
    /// </summary>
    public void SaveTrigger(string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            Debug.Log("参数1为空！");
            return;
        }
        Debug.Log("开始解析参数1:" + content);
        JSONNode json = JSON.Parse(content);
        if (null == json)
        {
            Debug.Log("云参数解析失败！");
            return;
        }

        MatchSpecialList.Clear();
        MatchAllList.Clear();

        // The root is read as an array; each element is parsed by CloudTriggerData.ParseData
        // before its ChannelID is compared.
        JSONArray ja = json.AsArray;
        for (int index = 0; index < ja.Count; index++)
        {
            CloudTriggerData data = new CloudTriggerData();
            data.ParseData(ja[index]);

            // The two checks are independent, so an entry is added to each list whose channel it
            // matches.
            if (data.ChannelID.Equals(DataCenter.channelID))
            {
                Debug.Log("匹配指定渠道=" + DataCenter.channelID);
                MatchSpecialList.Add(data);
            }
            if (data.ChannelID.Equals(DataCenter.channelALL))
            {
                Debug.Log("匹配默认渠道=" + DataCenter.channelALL);
                MatchAllList.Add(data);
            }
        }
        if (null != OnTriggerChanged)
        {
            OnTriggerChanged();
        }
    }

    /// <summary>
    /// 兑换数据
    /// </summary>
    private Dictionary<string, CloudRedeemData> redeemDatas = new Dictionary<string, CloudRedeemData>();
    public Dictionary<string, CloudRedeemData> RedeemDatas
    {
        get
        {
            return redeemDatas;
        }
    }

    public ChangeDelegate OnRedeemChanged;
    /// <summary>
    /// Unlike SaveTrigger, empty content clears the table and still raises OnRedeemChanged, while
    /// JSON that fails to parse keeps the old table and raises nothing. Entries are keyed by ID
    /// with Dictionary.Add, so a repeated ID throws and stops the loop before the event. The
    /// entries added up to that point remain.
    /// </summary>
    public void SaveRedeem(string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            Debug.Log("参数2为空！");
            RedeemDatas.Clear();
            if (null != OnRedeemChanged)
            {
                OnRedeemChanged();
            }
            return;
        }
        Debug.Log("开始解析参数2:" + content);
        JSONNode json = JSON.Parse(content);
        if (null == json)
        {
            Debug.Log("礼包码解析失败！");
            return;
        }
        RedeemDatas.Clear();

        JSONArray jaRedeem = json.AsArray;
        for (int index = 0; index < jaRedeem.Count; index++)
        {
            CloudRedeemData data = new CloudRedeemData();
            data.ParseData(jaRedeem[index]);

            RedeemDatas.Add(data.ID, data);
        }
        if (null != OnRedeemChanged)
        {
            OnRedeemChanged();
        }
    }

    /// <summary>
    /// Returns null for an unknown code; a null key makes TryGetValue throw ArgumentNullException.
    /// </summary>
    public CloudRedeemData GetRedeemData(string key)
    {
        CloudRedeemData data = null;
        redeemDatas.TryGetValue(key, out data);
        return data;
    }

    /// <summary>
    /// Checks run in a fixed order, and the first failure sets retMsg and returns false: the code
    /// exists, the account matches when LaunchType is 1, the version rule, the start date, the end
    /// date, not already drawn, then the reward. rewardDatas is assigned first so it is never null,
    /// and it stays empty for command rewards.
    /// </summary>
    public bool DrawRedeem(string uid, string redeemCode, out CloudRedeemData redeemData, out List<RedeemData> rewardDatas, out string retMsg)
    {
        rewardDatas = new List<RedeemData>();
        redeemData = GetRedeemData(redeemCode);
        if (redeemData == null)
        {
            retMsg = "兑换码无效！";
            return false;
        }
        if (redeemData.LaunchType == 1 && uid != redeemData.LaunchAccount)
        {
            retMsg = "兑换码无效！";
            return false;
        }
        // SpecialValid needs an exact version match. ApkGreateEqual needs at least the stored
        // version, so with VersionCode 10 a game at 12 passes and a game at 9 fails. Any other
        // value sets no version limit.
        switch ((RedeemVersionTypes)redeemData.VersionType)
        {
            case RedeemVersionTypes.SpecialValid:
                if (DataCenter.versionCode != redeemData.VersionCode)
                {
                    retMsg = "游戏版本不匹配，兑换码无效！";
                    return false;
                }
                break;
            case RedeemVersionTypes.ApkGreateEqual:
                if (DataCenter.versionCode < redeemData.VersionCode)
                {
                    retMsg = "游戏版本太低，兑换码无效！";
                    return false;
                }
                break;
            case RedeemVersionTypes.AllValid:
            default:
                break;
        }
        // Formatting the cached net time as a day string and parsing it back drops the time of
        // day. Start and end comparisons are therefore by whole day, and a StartDate or EndDate
        // equal to today passes both checks.
        string nowTimeStr = DataCenter.instance.PhoneCachedNetTime.ToString("yyyy-MM-dd");
        DateTime nowDateTime = DateTime.Parse(nowTimeStr);
        // Start and end types reuse RedeemVersionTypes; only SpecialValid enforces a bound, and
        // StartDate or EndDate is parsed only in that case.
        switch ((RedeemVersionTypes)redeemData.StartType)
        {
            case RedeemVersionTypes.SpecialValid:
                DateTime startTime = DateTime.Parse(redeemData.StartDate);
                if (nowDateTime.CompareTo(startTime) < 0)
                {
                    retMsg = "兑换尚未开始！";
                    return false;
                }
                break;
            case RedeemVersionTypes.AllValid:
            default:
                break;
        }
        switch ((RedeemVersionTypes)redeemData.EndType)
        {
            case RedeemVersionTypes.SpecialValid:
                DateTime endTime = DateTime.Parse(redeemData.EndDate);
                if (nowDateTime.CompareTo(endTime) > 0)
                {
                    retMsg = "兑换码已过期！";
                    return false;
                }
                break;
            case RedeemVersionTypes.AllValid:
            default:
                break;
        }
        // A missing archive entry is created and stored in the player archive before the drawn
        // check, so it stays there even if the reward step then fails; IsDrawDone is set only
        // after a successful reward.
        RedeemDataArchive redeemArchive = DataCenter.instance.PlayerArchive.GetRedeemArchive(redeemCode);
        if (null == redeemArchive)
        {
            redeemArchive = new RedeemDataArchive();
            redeemArchive.CreateArchive(redeemCode);
            DataCenter.instance.PlayerArchive.RedeemDatas.Add(redeemCode, redeemArchive);
        }
        if (redeemArchive.IsDrawDone)
        {
            retMsg = "兑换码已被使用！";
            return false;
        }
        // Gift items are granted inside ParseRedeemGift, before the code is marked drawn; an
        // unknown reward type succeeds without granting anything.
        switch ((RedeemRewardTypes)redeemData.RewardType)
        {
            case global::RedeemRewardTypes.Gift:
                if (!ParseRedeemGift(redeemData, out rewardDatas))
                {
                    retMsg = "兑换礼包失败！";
                    return false;
                }
                break;
            case global::RedeemRewardTypes.Command:
                if (!ParseRedeemCommand(redeemData))
                {
                    retMsg = "解析命令失败！";
                    return false;
                }
                break;
            default:
                break;
        }
        retMsg = "兑换成功！";

        // The draw day is stored as the same yyyy-MM-dd string that the date checks used.
        redeemArchive.IsDrawDone = true;
        redeemArchive.DrawTime = nowTimeStr;

        return true;
    }

    /// <summary>
    /// Skips a slot whose goods ID is empty by IsEmptyString or whose amount is zero or negative,
    /// so unused item slots add nothing.
    /// </summary>
    private void AddRedeem(List<RedeemData> rewardDatas, string goodsID, int goodsAmount)
    {
        if (!goodsID.IsEmptyString() && goodsAmount > 0)
        {
            RedeemData redeemData = new RedeemData();
            redeemData.CreateData(goodsID, goodsAmount);
            rewardDatas.Add(redeemData);
        }
    }

    /// <summary>
    /// Builds up to six rewards from the fixed slots in order and grants each one through
    /// DataCenter.AddGoods with the RedeemReward reason. It reports failure only when no slot
    /// qualified.
    /// </summary>
    private bool ParseRedeemGift(CloudRedeemData cloudRedeemData, out List<RedeemData> rewardDatas)
    {
        rewardDatas = new List<RedeemData>();
        AddRedeem(rewardDatas, cloudRedeemData.Item1, cloudRedeemData.Item1Amount);
        AddRedeem(rewardDatas, cloudRedeemData.Item2, cloudRedeemData.Item2Amount);
        AddRedeem(rewardDatas, cloudRedeemData.Item3, cloudRedeemData.Item3Amount);
        AddRedeem(rewardDatas, cloudRedeemData.Item4, cloudRedeemData.Item4Amount);
        AddRedeem(rewardDatas, cloudRedeemData.Item5, cloudRedeemData.Item5Amount);
        AddRedeem(rewardDatas, cloudRedeemData.Item6, cloudRedeemData.Item6Amount);
        for (int index = 0; index < rewardDatas.Count; index++)
        {
            RedeemData data = rewardDatas[index];
            DataCenter.instance.AddGoods(data.RewardType, data.Amount, GoodsReasons.RedeemReward);
        }
        return rewardDatas.Count > 0;
    }

    /// <summary>
    /// Only the exact, case-sensitive command "ResetTime" is recognised; anything else returns
    /// false, and DrawRedeem then reports a command failure.
    /// </summary>
    private bool ParseRedeemCommand(CloudRedeemData redeemData)
    {
        string resetTimeCmd = "ResetTime";
        if (redeemData.Command == resetTimeCmd)
        {
            // Every daily draw time, level rake time and task time is set to the day before the
            // phone's current date, and the cached net time is also moved back one day.
            DateTime nowTime = DataCenter.PhoneTime();
            nowTime = nowTime.AddDays(-1);
            string resetTime = nowTime.ToString("yyyy-MM-dd");

            Dictionary<DailyKey, DailyDataArchive> dailyDatas = DataCenter.instance.PlayerArchive.DailyDatas;
            // Only fields of the values change, not the dictionaries themselves, so assigning
            // while iterating Keys does not break the enumeration.
            foreach (DailyKey iKey in dailyDatas.Keys)
            {
                DailyDataArchive dailyArchive = dailyDatas[iKey];
                dailyArchive.DrawTime = resetTime;
            }
            Dictionary<string, LevelDataArchive> levelDatas = DataCenter.instance.PlayerArchive.LevelDatas;
            foreach (string key in levelDatas.Keys)
            {
                LevelDataArchive levelData = levelDatas[key];
                levelData.RakeTime = resetTime;
            }
            Dictionary<string, TaskDataArchive> taskDatas = DataCenter.instance.PlayerArchive.TaskDatas;
            foreach (string key in taskDatas.Keys)
            {
                TaskDataArchive taskData = taskDatas[key];
                taskData.Time = resetTime;
            }

            DataCenter.instance.PhoneCachedNetTime = nowTime;
            return true;
        }
        return false;
    }
}
