/*
 * Holds one player's saved role state and converts it to and from a SimpleJSON object. The state
 * covers role and equipment levels, chosen stages, settings, timers, currency counters and
 * purchase flags. JsonNode writes each field as a string under a key named after it, and ParseData
 * reads the same keys back in place, so both must change together. Helpers map equipment IDs and
 * difficulty numbers onto the numbered fields, compare RoleLevel with unlock levels from
 * DataCenter and interpret OpCode. TotalData is built lazily from this object, and
 * RoleCachedNetTime tells DataCenter.instance when the day changes.
 */
using UnityEngine;
using System;
using SimpleJSON;

///战斗角色数据
[System.Serializable]
public class RoleDataArchive
{
    /// <summary>
    /// 角色名
    /// </summary>
    public string Name = string.Empty;

    /// <summary>
    /// 角色等级
    /// </summary>
    public int RoleLevel = 1;

    /// <summary>
    /// 装备1等级
    /// </summary>
    public int EquipLevel1 = 1;

    /// <summary>
    /// 装备2等级
    /// </summary>
    public int EquipLevel2 = 1;

    /// <summary>
    /// 装备3等级
    /// </summary>
    public int EquipLevel3 = 1;
    
	/// <summary>
	/// 装备4等级
	/// </summary>
	public int EquipLevel4 = 1;

    /// <summary>
    /// 装备5等级
    /// </summary>
    public int EquipLevel5 = 1;

    /// <summary>
    /// 当前选择关卡ID
    /// </summary>
    public string SelectLevelID1 = "81101";

    /// <summary>
    /// 当前选择关卡ID
    /// </summary>
    public string SelectLevelID2 = "82101";

    /// <summary>
    /// 当前选择关卡ID
    /// </summary>
    public string SelectLevelID3 = "83101";

    /// <summary>
    /// 选择游戏难度
    /// 1-普通一关随机
    /// 2-困难一关随机
    /// 3-变态顺序闯关
    /// </summary>
    public int LevelHardNormal = 1;

    /// <summary>
    /// 永恒阶梯Key
    /// </summary>
    public DungeonKey dungeonKey = new DungeonKey();

    /// <summary>
    /// 神秘云关当前选择关卡ID
    /// </summary>
    public string LevelIDUncharted = "84201";

    /// <summary>
    /// 神秘云关当前选择难度
    /// 1-普通
    /// 2-困难
    /// </summary>
    public int LevelHardUncharted = 1;

    /// <summary>
    /// 神秘云关今天进入次数
    /// </summary>
    public int UnchartedTimes;

    /// <summary>
    /// 神秘云关日期更新
    /// 注意：更新时必须检查是否跨越5点整
    /// 进入时注意处理小于5点和大于5点的情况
    /// </summary>
    public string UnchartedDate = "2016-02-01";

    /// <summary>
    /// 音乐开关
    /// 音效开关
    /// </summary>
    public bool SoundOn = true;

    /// <summary>
    /// 操作灵敏度0-1之间
    /// </summary>
    public float OpSensitive = 0.5f;

    /// <summary>
    /// 个性化显示武器
    /// 1-显示2把
    /// 2-仅显示当前1把
    /// </summary>
    public int ShowWeapon = 1;

    /// <summary>
    /// 每次进入游戏是否显示引导剧情
    /// </summary>
    public bool ShowOpenStory = true;

    /// <summary>
    /// 体力恢复间隔时间
    /// </summary>
    public int EnergyIntervalTime = 300;

    /// <summary>
    /// 体力恢复完毕的离线时间记录
    /// </summary>
    public int EnergyLastTime;

    /// <summary>
    /// 每日一海报离线时间记录
    /// </summary>
    public int PosterLastTime;

    /// <summary>
    /// 连续登陆天数
    /// </summary>
    public int LoginDays;

    /// <summary>
    /// 已获得的不扣费钻石数量
    /// </summary>
    public int FreeDiamond;
    /// <summary>
    /// 已获得的不扣费金币数量
    /// </summary>
    public int FreeCoin;

    /// <summary>
    /// 结算判定操作码
    /// 0-关闭操作码
    /// 1-开启操作码
    /// 2-永久开启操作码
    /// </summary>
    public int OpCode;

    /// <summary>
    /// 客服QQ
    /// </summary>
    public string QQ;

    /// <summary>
    /// 客服电话
    /// </summary>
    public string Phone;

    /// <summary>
    /// 是否已上传
    /// </summary>
    public bool IsUploaded;
    
    /// <summary>
    /// 角色武器是否已购买1英雄
    /// </summary>
    public bool IsHeroWeaponBuy1;
    /// <summary>
    /// 角色武器是否已购买2英雄
    /// </summary>
    public bool IsHeroWeaponBuy2;
    /// <summary>
    /// 角色武器是否已抽取过武器
    /// </summary>
    public bool IsHeroWeaponDraw;

    /// <summary>
    /// 商城装备安排累计值
    /// </summary>
    public int HotSellCount;

    /// <summary>
    /// 商城推荐时间
    /// </summary>
    public int HotSellReadyTime;
    /// <summary>
    /// 悬浮难度解锁提示
    /// </summary>
    public bool HardUnlockTip1;
    /// <summary>
    /// 悬浮难度解锁提示
    /// </summary>
    public bool HardUnlockTip2;
    /// <summary>
    /// 悬浮难度解锁提示
    /// </summary>
    public bool HardUnlockTip3;

    /// <summary>
    /// 充值项目全部购买完毕
    /// </summary>
    public bool PayID1_Diamod500_HasBuy;
    /// <summary>
    /// Each purchase flag here is saved and loaded under a JSON key spelled exactly like its field
    /// name, so renaming a field without keeping the key string makes ParseData find no entry in
    /// saves written earlier.
    /// </summary>
    public bool PayID2_Diamod1200_HasBuy;
    public bool PayID3_Diamod2580_HasBuy;
    public bool PayID4_Diamod4350_HasBuy;
    public bool PayID5_Coin68888_HasBuy;
    public bool PayID6_Coin288888_HasBuy;
    public bool PayID7_MonthCard_HasBuy;
    public bool PayID8_OneKeyReward_HasBuy;
    public bool PayID9_Revive_HasBuy;
    public bool PayID10_Newbie_HasBuy;
    public bool PayID11_Super_HasBuy;
    public bool PayID12_Supply_HasBuy;
    public bool PayID13_SWeapon_HasBuy;
    public bool PayID14_SMerc_HasBuy;
    public bool PayID15_OneKeyMaxLevel_HasBuy;
    public bool PayID16_PT_HasBuy;
    public bool PayID17_Deluxe_HasBuy;
    public bool PayID18_Senior_HasBuy;

    /// <summary>
    /// 角色总体数据
    /// </summary>
    private TotalDataPlayer totalData = null;
    /// <summary>
    /// Created on first read: a new TotalDataPlayer receives this archive as ArchiveData before
    /// Refresh is called, and that same instance is returned from then on. Nothing in this class
    /// clears or refreshes it again, so a ParseData call or field change after the first read does
    /// not rebuild it here.
    /// </summary>
    public TotalDataPlayer TotalData
    {
        get
        {
            if (totalData == null)
            {
                totalData = new TotalDataPlayer();
                totalData.ArchiveData = this;
                totalData.Refresh();
            }
            return totalData;
        }
    }

    /// <summary>
    /// 网络时间
    /// </summary>
    public string CachedNetTime = "2016-02-01";
    /// <summary>
    /// 数据库记录的服务器时间
    /// </summary>
    public System.DateTime RoleCachedNetTime
    {
        // Parses the stored text with DateTime.Parse on every read; ParseData copies CachedNetTime
        // in without checking, so empty or malformed text makes this getter throw FormatException.
        get
        {
            return DateTime.Parse(CachedNetTime);
        }
        set
        {
            // Only the calendar date is compared, so assigning a later time on the same day
            // produces the same yyyy-MM-dd string and does nothing.
            string newCheck = value.ToString("yyyy-MM-dd");
            if (CachedNetTime != newCheck)
            {
                Debug.Log("日期更新，当前日期=" + CachedNetTime + " 最新日期=" + newCheck);
                // The new date is stored before ChangeDay is called, and ChangeDay runs once per
                // change of the date string rather than on every assignment.
                CachedNetTime = newCheck;
                DataCenter.instance.ChangeDay();
            }
        }
    }

    /// <summary>
    /// 流水号
    /// 每次生成流水后++
    /// </summary>
    public int DBSeqID = 10000;

    /// <summary>
    /// All starting values come from the field initialisers; ParseData replaces them when a save is
    /// loaded.
    /// </summary>
    public RoleDataArchive()
    {
        
    }

    /// <summary>
    /// Builds a new JSONClass holding one string entry per persisted field. Ints, floats and bools
    /// go through ToString, so bools are stored as True or False, which AsBool in ParseData reads
    /// back. TotalData is not written, because it is rebuilt from this archive on demand.
    /// </summary>
    public JSONNode JsonNode()
    {
        JSONClass node = new JSONClass();

        node["Name"] = Name;
        node["RoleLevel"] = RoleLevel.ToString();
        node["EquipLevel1"] = EquipLevel1.ToString();
        node["EquipLevel2"] = EquipLevel2.ToString();
        node["EquipLevel3"] = EquipLevel3.ToString();
        node["EquipLevel4"] = EquipLevel4.ToString();
        node["EquipLevel5"] = EquipLevel5.ToString();
        node["SelectLevelID1"] = SelectLevelID1;
        node["SelectLevelID2"] = SelectLevelID2;
        node["SelectLevelID3"] = SelectLevelID3;
        node["LevelHardNormal"] = LevelHardNormal.ToString();

        // dungeonKey is flattened into two top-level keys instead of a nested node; ParseData
        // writes them back into the existing dungeonKey object.
        node["DungeonID"] = dungeonKey.ID;
        node["DungeonRound"] = dungeonKey.Round.ToString();

        node["LevelIDUncharted"] = LevelIDUncharted;
        node["LevelHardUncharted"] = LevelHardUncharted.ToString();
        node["UnchartedTimes"] = UnchartedTimes.ToString();
        node["UnchartedDate"] = UnchartedDate;

        node["SoundOn"] = SoundOn.ToString();
        node["OpSensitive"] = OpSensitive.ToString();
        node["ShowWeapon"] = ShowWeapon.ToString();
        node["ShowOpenStory"] = ShowOpenStory.ToString();

        node["EnergyIntervalTime"] = EnergyIntervalTime.ToString();
        node["EnergyLastTime"] = EnergyLastTime.ToString();
        node["PosterLastTime"] = PosterLastTime.ToString();
        node["LoginDays"] = LoginDays.ToString();
        node["CachedNetTime"] = CachedNetTime.ToString();
        node["DBSeqID"] = DBSeqID.ToString();
        node["FreeDiamond"] = FreeDiamond.ToString();
        node["FreeCoin"] = FreeCoin.ToString();

        node["OpCode"] = OpCode.ToString();

        node["QQ"] = QQ;
        node["Phone"] = Phone;
        node["IsUploaded"] = IsUploaded.ToString();

        node["IsHeroWeaponBuy1"] = IsHeroWeaponBuy1.ToString();
        node["IsHeroWeaponBuy2"] = IsHeroWeaponBuy2.ToString();
        node["IsHeroWeaponDraw"] = IsHeroWeaponDraw.ToString();

        node["HotSellCount"] = HotSellCount.ToString();
        node["HotSellReadyTime"] = HotSellReadyTime.ToString();

        node["HardUnlockTip1"] = HardUnlockTip1.ToString();
        node["HardUnlockTip2"] = HardUnlockTip2.ToString();
        node["HardUnlockTip3"] = HardUnlockTip3.ToString();

        node["PayID1_Diamod500_HasBuy"] = PayID1_Diamod500_HasBuy.ToString();
        node["PayID2_Diamod1200_HasBuy"] = PayID2_Diamod1200_HasBuy.ToString();
        node["PayID3_Diamod2580_HasBuy"] = PayID3_Diamod2580_HasBuy.ToString();
        node["PayID4_Diamod4350_HasBuy"] = PayID4_Diamod4350_HasBuy.ToString();
        node["PayID5_Coin68888_HasBuy"] = PayID5_Coin68888_HasBuy.ToString();
        node["PayID6_Coin288888_HasBuy"] = PayID6_Coin288888_HasBuy.ToString();
        node["PayID7_MonthCard_HasBuy"] = PayID7_MonthCard_HasBuy.ToString();
        node["PayID8_OneKeyReward_HasBuy"] = PayID8_OneKeyReward_HasBuy.ToString();
        node["PayID9_Revive_HasBuy"] = PayID9_Revive_HasBuy.ToString();
        node["PayID10_Newbie_HasBuy"] = PayID10_Newbie_HasBuy.ToString();
        node["PayID11_Super_HasBuy"] = PayID11_Super_HasBuy.ToString();
        node["PayID12_Supply_HasBuy"] = PayID12_Supply_HasBuy.ToString();
        node["PayID13_SWeapon_HasBuy"] = PayID13_SWeapon_HasBuy.ToString();
        node["PayID14_SMerc_HasBuy"] = PayID14_SMerc_HasBuy.ToString();
        node["PayID15_OneKeyMaxLevel_HasBuy"] = PayID15_OneKeyMaxLevel_HasBuy.ToString();
        node["PayID16_PT_HasBuy"] = PayID16_PT_HasBuy.ToString();
        node["PayID17_Deluxe_HasBuy"] = PayID17_Deluxe_HasBuy.ToString();
        node["PayID18_Senior_HasBuy"] = PayID18_Senior_HasBuy.ToString();

        return node;
    }

    /// <summary>
    /// Overwrites this instance in place from a node shaped like JsonNode's output. Only the three
    /// SelectLevelID fields and the PayID16 to PayID18 flags are guarded against absent or empty
    /// keys. Every other field is assigned unconditionally, so its initialiser default is replaced
    /// by whatever SimpleJSON returns for a missing key.
    /// </summary>
    public void ParseData(JSONNode node)
    {
        Name = node["Name"].Value;
        RoleLevel = node["RoleLevel"].AsInt;
        EquipLevel1 = node["EquipLevel1"].AsInt;
        EquipLevel2 = node["EquipLevel2"].AsInt;
        EquipLevel3 = node["EquipLevel3"].AsInt;
        EquipLevel4 = node["EquipLevel4"].AsInt;
        EquipLevel5 = node["EquipLevel5"].AsInt;
        // IsNullOrEmpty works on the node through its implicit string conversion; when the key is
        // missing or blank, the level ID already held, whether default or earlier loaded, is kept.
        if (!string.IsNullOrEmpty(node["SelectLevelID1"]))
        {
            SelectLevelID1 = node["SelectLevelID1"].Value;
        }
        if (!string.IsNullOrEmpty(node["SelectLevelID2"]))
        {
            SelectLevelID2 = node["SelectLevelID2"].Value;
        }
        if (!string.IsNullOrEmpty(node["SelectLevelID3"]))
        {
            SelectLevelID3 = node["SelectLevelID3"].Value;
        }
        // Read without a guard; a value outside 1 to 3 later makes GetSelectLevelID() log and
        // return an empty string.
        LevelHardNormal = node["LevelHardNormal"].AsInt;

        // Assigns into the existing dungeonKey instance rather than replacing it, so other holders
        // of that reference see the loaded values.
        dungeonKey.ID = node["DungeonID"].Value;
        dungeonKey.Round = node["DungeonRound"].AsInt;

        LevelIDUncharted = node["LevelIDUncharted"].Value;
        LevelHardUncharted = node["LevelHardUncharted"].AsInt;
        // No daily reset happens while loading; the count and its UnchartedDate are restored
        // exactly as saved.
        UnchartedTimes = node["UnchartedTimes"].AsInt;
        UnchartedDate = node["UnchartedDate"].Value;

        // JsonNode stored these as True or False text, which AsBool parses back to the original
        // value.
        SoundOn = node["SoundOn"].AsBool;
        OpSensitive = node["OpSensitive"].AsFloat;
        ShowWeapon = node["ShowWeapon"].AsInt;
        ShowOpenStory = node["ShowOpenStory"].AsBool;

        EnergyIntervalTime = node["EnergyIntervalTime"].AsInt;
        EnergyLastTime = node["EnergyLastTime"].AsInt;
        PosterLastTime = node["PosterLastTime"].AsInt;
        LoginDays = node["LoginDays"].AsInt;
        // Raw text is assigned straight to the field, bypassing the RoleCachedNetTime setter, so
        // loading a save never triggers DataCenter.instance.ChangeDay.
        CachedNetTime = node["CachedNetTime"].Value;
        // The saved sequence number replaces the initial 10000, which therefore applies only to an
        // archive that is never loaded.
        DBSeqID = node["DBSeqID"].AsInt;
        FreeDiamond = node["FreeDiamond"].AsInt;
        FreeCoin = node["FreeCoin"].AsInt;

        OpCode = node["OpCode"].AsInt;

        QQ = node["QQ"].Value;
        Phone = node["Phone"].Value;
        IsUploaded = node["IsUploaded"].AsBool;

        IsHeroWeaponBuy1 = node["IsHeroWeaponBuy1"].AsBool;
        IsHeroWeaponBuy2 = node["IsHeroWeaponBuy2"].AsBool;
        IsHeroWeaponDraw = node["IsHeroWeaponDraw"].AsBool;

        HotSellCount = node["HotSellCount"].AsInt;
        HotSellReadyTime = node["HotSellReadyTime"].AsInt;

        HardUnlockTip1 = node["HardUnlockTip1"].AsBool;
        HardUnlockTip2 = node["HardUnlockTip2"].AsBool;
        HardUnlockTip3 = node["HardUnlockTip3"].AsBool;

        PayID1_Diamod500_HasBuy = node["PayID1_Diamod500_HasBuy"].AsBool;
        PayID2_Diamod1200_HasBuy = node["PayID2_Diamod1200_HasBuy"].AsBool;
        PayID3_Diamod2580_HasBuy = node["PayID3_Diamod2580_HasBuy"].AsBool;
        PayID4_Diamod4350_HasBuy = node["PayID4_Diamod4350_HasBuy"].AsBool;
        PayID5_Coin68888_HasBuy = node["PayID5_Coin68888_HasBuy"].AsBool;
        PayID6_Coin288888_HasBuy = node["PayID6_Coin288888_HasBuy"].AsBool;
        PayID7_MonthCard_HasBuy = node["PayID7_MonthCard_HasBuy"].AsBool;
        PayID8_OneKeyReward_HasBuy = node["PayID8_OneKeyReward_HasBuy"].AsBool;
        PayID9_Revive_HasBuy = node["PayID9_Revive_HasBuy"].AsBool;
        PayID10_Newbie_HasBuy = node["PayID10_Newbie_HasBuy"].AsBool;
        PayID11_Super_HasBuy = node["PayID11_Super_HasBuy"].AsBool;
        PayID12_Supply_HasBuy = node["PayID12_Supply_HasBuy"].AsBool;
        PayID13_SWeapon_HasBuy = node["PayID13_SWeapon_HasBuy"].AsBool;
        PayID14_SMerc_HasBuy = node["PayID14_SMerc_HasBuy"].AsBool;
        PayID15_OneKeyMaxLevel_HasBuy = node["PayID15_OneKeyMaxLevel_HasBuy"].AsBool;
        // For these three flags an absent or empty entry is turned into false explicitly, and
        // AsBool is used only when text is present.
        if (string.IsNullOrEmpty(node["PayID16_PT_HasBuy"]))
        {
            PayID16_PT_HasBuy = false;
        }
        else
        {
            PayID16_PT_HasBuy = node["PayID16_PT_HasBuy"].AsBool;
        }
        if (string.IsNullOrEmpty(node["PayID17_Deluxe_HasBuy"]))
        {
            PayID17_Deluxe_HasBuy = false;
        }
        else
        {
            PayID17_Deluxe_HasBuy = node["PayID17_Deluxe_HasBuy"].AsBool;
        }
        if (string.IsNullOrEmpty(node["PayID18_Senior_HasBuy"]))
        {
            PayID18_Senior_HasBuy = false;
        }
        else
        {
            PayID18_Senior_HasBuy = node["PayID18_Senior_HasBuy"].AsBool;
        }
    }

    /// <summary>
    /// 通过装备ID进行装备等级查询
    /// </summary>
    /// <returns>The equip level.</returns>
    /// <param name="equipID">Equip I.</param>
    public int GetEquipLevel(string equipID)
    {
        // Maps the five recognised equipment ID strings to EquipLevel1 through EquipLevel5 in
        // order. Any other ID is logged and answered with the starting value 1, the same level a
        // fresh archive reports, so a caller cannot tell an unknown ID from an unlevelled item by
        // the result alone.
        int EquipLevel = 1;

        switch (equipID)
        {
            case "50001":
                EquipLevel = EquipLevel1;
                break;
            case "50002":
                EquipLevel = EquipLevel2;
                break;
            case "50003":
                EquipLevel = EquipLevel3;
                break;
            case "50004":
                EquipLevel = EquipLevel4;
                break;
            case "50005":
                EquipLevel = EquipLevel5;
                break;
            default:
                Debug.Log("得到未知类型装备信息！" + equipID);
                break;
        }

        return EquipLevel;
    }

    /// <summary>
    /// 装备提升等级
    /// </summary>
    /// <param name="equipID">Equip I.</param>
    /// <param name="upLevel">Up level.</param>
    public void EquipLevelUp(string equipID, int upLevel)
    {
        // Adds upLevel to the field chosen by the same ID mapping as GetEquipLevel, so the two
        // switches must stay in step. The sum is stored as is: level 3 with upLevel 2 becomes 5,
        // and a negative upLevel lowers the level. An unknown ID is only logged and no level
        // changes.
        switch (equipID)
        {
            case "50001":
                EquipLevel1 += upLevel;
                break;
            case "50002":
                EquipLevel2 += upLevel;
                break;
            case "50003":
                EquipLevel3 += upLevel;
                break;
            case "50004":
                EquipLevel4 += upLevel;
                break;
            case "50005":
                EquipLevel5 += upLevel;
                break;
            default:
                Debug.Log("得到未知类型装备信息！" + equipID);
                break;
        }
    }

    /// <summary>
    /// 永恒之塔
    /// 角色解锁检查
    /// </summary>
    /// <returns><c>true</c>, if dungeon unlock was ised, <c>false</c> otherwise.</returns>
    public bool IsDungeonUnlock()
    {
        // Unlocked once RoleLevel reaches DataCenter.endlessUnlockLevel, and equality counts. With
        // a threshold of 10, level 10 returns true and level 9 returns false.
        if (RoleLevel < DataCenter.endlessUnlockLevel)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 神秘云关
    /// 角色解锁检查
    /// </summary>
    /// <returns><c>true</c>, if uncharted unlock was ised, <c>false</c> otherwise.</returns>
    public bool IsUnchartedUnlock()
    {
        // Same comparison as IsDungeonUnlock, against DataCenter.unchartedUnlockLevel instead.
        if (RoleLevel < DataCenter.unchartedUnlockLevel)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 增加数据库流水号
    /// </summary>
    public void AddDBSeqID()
    {
        // Increments the in-memory counter only; the new number survives a restart only once
        // JsonNode output containing DBSeqID is saved.
        DBSeqID++;
    }

    /// <summary>
    /// 结算操作码
    /// 检测是否启动操作码
    /// 包括永久开启和限时开启
    /// </summary>
    /// <returns><c>true</c>, if enable op was eded, <c>false</c> otherwise.</returns>
    public bool IsEnableOpBS()
    {
        // True for OpCode 1 and 2, and for any other positive value; 0 or a negative value means
        // off.
        return OpCode > 0;
    }

    /// <summary>
    /// 结算操作码
    /// 检测是否启动操作码
    /// 仅限时开启
    /// </summary>
    /// <returns><c>true</c>, if enable opBS online was ised, <c>false</c> otherwise.</returns>
    public bool IsEnableOpBSOnline()
    {
        // Matches only the timed mode 1. For OpCode values 0 to 2, IsEnableOpBS is therefore true
        // exactly when one of this method and IsEnableOpBSForever is true.
        return OpCode == 1;
    }


    /// <summary>
    /// 结算操作码
    /// 检测是否启动操作码
    /// 仅资深开启
    /// </summary>
    /// <returns><c>true</c>, if enable opBS forever was ised, <c>false</c> otherwise.</returns>
    public bool IsEnableOpBSForever()
    {
        return OpCode == 2;
    }

    /// <summary>
    /// 获取当前关卡ID
    /// </summary>
    /// <returns>The select level I.</returns>
    public string GetSelectLevelID()
    {
        // Uses the player's current LevelHardNormal as the difficulty, so the result follows
        // whichever difficulty is selected.
        return GetSelectLevelID(LevelHardNormal);
    }

    /// <summary>
    /// 根据难度获取当前难度的缓存过关ID
    /// </summary>
    /// <returns>The select level I.</returns>
    /// <param name="levelHard">Level hard.</param>
    public string GetSelectLevelID(int levelHard)
    {
        // Difficulties 1 to 3 select SelectLevelID1 to SelectLevelID3; any other value is logged
        // and yields string.Empty rather than null.
        string levelID = string.Empty;

        switch (levelHard)
        {
            case 1:
                levelID = SelectLevelID1;
                break;
            case 2:
                levelID = SelectLevelID2;
                break;
            case 3:
                levelID = SelectLevelID3;
                break;
            default:
                Debug.Log("得到未知难度关卡！" + LevelHardNormal);
                break;
        }

        return levelID;
    }

    /// <summary>
    /// 保存当前关卡ID
    /// </summary>
    /// <param name="levelData">Level data.</param>
    public void SaveSelectLevelID(LevelData levelData)
    {
        // Writes the level's ID into the slot that GetSelectLevelID reads for the same difficulty,
        // so a level saved with HardLevel 2 is returned by GetSelectLevelID(2). An unknown
        // HardLevel is logged and no slot changes. The change stays in memory until JsonNode
        // output is stored.
        switch (levelData.HardLevel)
        {
            case 1:
                SelectLevelID1 = levelData.ID;
                break;
            case 2:
                SelectLevelID2 = levelData.ID;
                break;
            case 3:
                SelectLevelID3 = levelData.ID;
                break;
            default:
                Debug.Log("保存未知难度关卡！" + levelData.ID + "/" + levelData.HardLevel);
                break;
        }
    }

    public override string ToString()
    {
        // Joins every persisted field into one space-separated line for Debug logging; nothing
        // here parses it back, because JsonNode is the saved form.
        string strLog = " Name=" + Name +
            " RoleLevel=" + RoleLevel +
            " EquipLevel1=" + EquipLevel1 +
            " EquipLevel2=" + EquipLevel2 +
            " EquipLevel3=" + EquipLevel3 +
            " EquipLevel4=" + EquipLevel4 +
            " EquipLevel5=" + EquipLevel5 +
            " SelectLevelID1=" + SelectLevelID1 +
            " SelectLevelID2=" + SelectLevelID2 +
            " SelectLevelID3=" + SelectLevelID3 +
            " LevelHardNormal=" + LevelHardNormal +
            " DungeonID=" + dungeonKey.ID +
            " DungeonRound=" + dungeonKey.Round +
            " LevelIDUncharted=" + LevelIDUncharted +
            " LevelHardUncharted=" + LevelHardUncharted +
            " UnchartedTimes=" + UnchartedTimes +
            " UnchartedDate=" + UnchartedDate +
            " SoundOn=" + SoundOn +
            " OpSensitive=" + OpSensitive +
            " ShowWeapon=" + ShowWeapon +
            " ShowOpenStory=" + ShowOpenStory +
            " EnergyIntervalTime=" + EnergyIntervalTime +
            " EnergyLastTime=" + EnergyLastTime +
            " PosterLastTime=" + PosterLastTime +
            " LoginDays=" + LoginDays +
            " CachedNetTime=" + CachedNetTime +
            " DBSeqID=" + DBSeqID +
            " FreeDiamond=" + FreeDiamond +
            " FreeCoin=" + FreeCoin +
            " OpCode=" + OpCode +
             " QQ=" + QQ +
             " Phone=" + Phone +
             " IsUploaded=" + IsUploaded +
             " IsHeroWeaponBuy1=" + IsHeroWeaponBuy1 +
            " IsHeroWeaponBuy2=" + IsHeroWeaponBuy2 +
            " IsHeroWeaponDraw=" + IsHeroWeaponDraw +
             " HotSellCount=" + HotSellCount +
             " HotSellReadyTime=" + HotSellReadyTime +
             " HardUnlockTip1=" + HardUnlockTip1 +
            " HardUnlockTip2=" + HardUnlockTip2 +
            " HardUnlockTip3=" + HardUnlockTip3 +
            " PayID1_Diamod500_HasBuy=" + PayID1_Diamod500_HasBuy +
            " PayID2_Diamod1200_HasBuy=" + PayID2_Diamod1200_HasBuy +
            " PayID3_Diamod2580_HasBuy=" + PayID3_Diamod2580_HasBuy +
            " PayID4_Diamod4350_HasBuy=" + PayID4_Diamod4350_HasBuy +
            " PayID5_Coin68888_HasBuy=" + PayID5_Coin68888_HasBuy +
            " PayID6_Coin288888_HasBuy=" + PayID6_Coin288888_HasBuy +
            " PayID7_MonthCard_HasBuy" + PayID7_MonthCard_HasBuy +
            " PayID8_OneKeyReward_HasBuy" + PayID8_OneKeyReward_HasBuy +
            " PayID9_Revive_HasBuy" + PayID9_Revive_HasBuy +
            " PayID10_Newbie_HasBuy=" + PayID10_Newbie_HasBuy +
            " PayID11_Super_HasBuy=" + PayID11_Super_HasBuy +
            " PayID12_Supply_HasBuy=" + PayID12_Supply_HasBuy +
            " PayID13_SWeapon_HasBuy=" + PayID13_SWeapon_HasBuy +
            " PayID14_SMerc_HasBuy=" + PayID14_SMerc_HasBuy +
            " PayID15_OneKeyMaxLevel_HasBuy=" + PayID15_OneKeyMaxLevel_HasBuy +
            " PayID16_PT_HasBuy=" + PayID16_PT_HasBuy +
            " PayID17_Deluxe_HasBuy=" + PayID17_Deluxe_HasBuy +
            " PayID18_Senior_HasBuy=" + PayID18_Senior_HasBuy;
        return strLog;
    }
}
