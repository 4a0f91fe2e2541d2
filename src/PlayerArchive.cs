/*
 * Holds one player's saved state (the lord's role data; recruit, VIP and month-card records; keyed
 * collections of mercs, weapons, props, skins, tasks, levels, tutorials, sign-ins, redeem codes,
 * dialogues, dungeons, dungeon rewards and analysis events) and the rules that change it. Lookups
 * return null on a miss and most of them log an error. The Update*List methods add an archive for
 * each configured entry the save lacks, and UpdateAllEquip rebuilds the four merc slots, four
 * weapon slots and the worn skin from the per-item Equip flags. The slot and skin setters keep
 * those flags in step during swaps, and prop counts are stored encrypted and pass through
 * GetEnPropValue and SetEnPropValue, which create missing prop archives. Spending resources and
 * passing levels feed task counters through SubmitTask, and configuration is read throughout via
 * DataCenter.instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 玩家存档
/// </summary>
[Serializable]
public class PlayerArchive
{
    /// <summary>
    /// 玩家领主数据
    /// </summary>
    private RoleDataArchive roleDataArchive;

    /// <summary>
    /// 招募信息
    /// </summary>
    private LotteryDataArchive lotteryData;

    /// <summary>
    /// VIP信息
    /// </summary>
    private VipDataArchive vipData;

    /// <summary>
    /// 佣兵存档
    /// </summary>
    private Dictionary<string, MercDataArchive> mercDatas = new Dictionary<string, MercDataArchive>();
    
    /// <summary>
    /// 武器存档
    /// </summary>
    private Dictionary<string, WeaponDataArchive> weaponDatas = new Dictionary<string, WeaponDataArchive>();
    
    /// <summary>
    /// 道具存档
    /// </summary>
    private Dictionary<string, PropDataArchive> propDatas = new Dictionary<string, PropDataArchive>();
    
    /// <summary>
    /// 皮肤存档
    /// </summary>
    private Dictionary<string, PlayerSkinDataArchive> skinDatas = new Dictionary<string, PlayerSkinDataArchive>();

    /// <summary>
    /// 任务存档
    /// </summary>
    private Dictionary<string, TaskDataArchive> taskDatas = new Dictionary<string, TaskDataArchive>();

    /// <summary>
    /// 关卡存档
    /// </summary>
    private Dictionary<string, LevelDataArchive> levelDatas = new Dictionary<string, LevelDataArchive>();

    /// <summary>
    /// 0.1.3  引导存档
    /// </summary>
    private Dictionary<string, TutorialDataArchive> tutorialDatas = new Dictionary<string, TutorialDataArchive>();

    /// <summary>
    /// 0.1.3  签到存档
    /// </summary>
    private Dictionary<DailyKey, DailyDataArchive> dailyDatas = new Dictionary<DailyKey, DailyDataArchive>(new DailyKeyComparer());

    /// <summary>
    /// 0.1.3  兑换码存档
    /// </summary>
    private Dictionary<string, RedeemDataArchive> redeemDatas = new Dictionary<string, RedeemDataArchive>();

    /// <summary>
    /// 0.1.3  对话存档
    /// </summary>
    private Dictionary<string, DailogueDataArchive> dailogueDatas = new Dictionary<string, DailogueDataArchive>();

    /// <summary>
    /// 0.1.3  副本存档
    /// </summary>
    private Dictionary<string, DungeonDataArchive> dungeonDatas = new Dictionary<string, DungeonDataArchive>();

    /// <summary>
    /// 0.1.3  副本奖励领取存档
    /// </summary>
    private Dictionary<DungeonKey, DungeonRewardDataArchive> dungeonRewardDatas = new Dictionary<DungeonKey, DungeonRewardDataArchive>(new DungeonKeyComparer());

    /// <summary>
    /// 数据分析埋点
    /// </summary>
    private Dictionary<string, AnalyseDataArchive> analyseDatas = new Dictionary<string, AnalyseDataArchive>();

    /// <summary>
    /// 皮肤存档
    /// </summary>
    private string skinID = string.Empty;
    
    /// <summary>
    /// 佣兵配置
    /// </summary>
    private string mercSeqID1 = string.Empty;
    /// <summary>
    /// Slots 2 to 4 work like mercSeqID1: each holds the SeqID of the merc archive in that team
    /// position. An empty string leaves the slot vacant, and ChangeMercEquip skips the lookup for
    /// it.
    /// </summary>
    private string mercSeqID2 = string.Empty;
    private string mercSeqID3 = string.Empty;
    private string mercSeqID4 = string.Empty;
    
    /// <summary>
    /// 武器配置
    /// </summary>
    private string weaponSeqID1 = string.Empty;
    /// <summary>
    /// Weapon slots 2 to 4 hold weapon archive SeqIDs. Their setters can only swap a slot that
    /// already names an existing archive, so an empty slot is filled only when UpdateAllEquip
    /// writes the field directly.
    /// </summary>
    private string weaponSeqID2 = string.Empty;
    private string weaponSeqID3 = string.Empty;
    private string weaponSeqID4 = string.Empty;

    /// <summary>
    /// 试玩武器配置
    /// </summary>
    public string TryWeaponSeqID = "TryWeaponSeqID";

    /// <summary>
    /// 当前激活的引导
    /// </summary>
    private TutorialKey currentTutorialKey = new TutorialKey();

    //================================================读档对象接口

    /// <summary>
    /// 玩家领主数据接口
    /// </summary>
    public RoleDataArchive RoleData
    {
        // RoleData can be null until it is assigned or loaded. GetDungeonArchive, CostEnergy,
        // AddExp and ExpLevelUp read it without a null check, so it must be set before they run.
        get
        {
            return this.roleDataArchive;
        }
        set
        {
            this.roleDataArchive = value;
        }
    }    

    /// <summary>
    /// 佣兵存档
    /// </summary>
    public Dictionary<string, MercDataArchive> MercDatas
    {
        // Returns the dictionary field itself, not a copy, so callers that add or remove entries
        // change the save directly. GetMercArchive, AddMerc, CostMerc and UpdateAllEquip all go
        // through this property.
        get
        {
            return this.mercDatas;
        }
    }

    /// <summary>
    /// Weapon archives keyed by SeqID. The same dictionary serves HasWeapon, the weapon slot
    /// setters, UpdateMercWeaponEquip, AddWeapon and CostWeapon.
    /// </summary>
    public Dictionary<string, WeaponDataArchive> WeaponDatas
    {
        get
        {
            return this.weaponDatas;
        }
    }

    /// <summary>
    /// 道具存档
    /// </summary>
    public Dictionary<string, PropDataArchive> PropDatas
    {
        // Keyed by prop ID, and each value holds its count encrypted in EnAmount. Read and write
        // counts through GetPropAmount, IncProp, CostProp or the named helpers rather than through
        // raw entries.
        get
        {
            return this.propDatas;
        }
    }

    /// <summary>
    /// 皮肤存档
    /// </summary>
    public Dictionary<string, PlayerSkinDataArchive> SkinDatas
    {
        // Keyed by skin ID rather than a generated SeqID, so AddSkin adds to Amount on repeat
        // grants instead of creating a second entry.
        get
        {
            return this.skinDatas;
        }
    }

    /// <summary>
    /// 任务存档
    /// </summary>
    public Dictionary<string, TaskDataArchive> TaskDatas
    {
        get
        {
            return this.taskDatas;
        }
    }

    /// <summary>
    /// 关卡存档
    /// </summary>
    public Dictionary<string, LevelDataArchive> LevelDatas
    {
        get
        {
            return this.levelDatas;
        }
    }

    /// <summary>
    /// 0.1.3  引导存档
    /// </summary>
    public Dictionary<string, TutorialDataArchive> TutorialDatas
    {
        get
        {
            return this.tutorialDatas;
        }
    }

    /// <summary>
    /// 0.1.3  签到存档
    /// </summary>
    public Dictionary<DailyKey, DailyDataArchive> DailyDatas
    {
        // Key equality comes from DailyKeyComparer. GetDailyWeekArchives builds its result with
        // the same comparer so that lookups behave the same on both dictionaries.
        get
        {
            return this.dailyDatas;
        }
    }

    /// <summary>
    /// 0.1.3  兑换码存档
    /// </summary>
    public Dictionary<string, RedeemDataArchive> RedeemDatas
    {
        get
        {
            return this.redeemDatas;
        }
    }

    /// <summary>
    /// 0.1.3  对话存档
    /// </summary>
    public Dictionary<string, DailogueDataArchive> DailogueDatas
    {
        get
        {
            return this.dailogueDatas;
        }
    }

    /// <summary>
    /// 0.1.3  副本存档
    /// </summary>
    public Dictionary<string, DungeonDataArchive> DungeonDatas
    {
        get
        {
            return this.dungeonDatas;
        }
    }

    /// <summary>
    /// 0.1.3  副本奖励领取存档
    /// </summary>
    public Dictionary<DungeonKey, DungeonRewardDataArchive> DungeonRewardDatas
    {
        // Key equality for these entries comes from DungeonKeyComparer, which
        // GetDungeonRewardArchive relies on when it looks up a key.
        get
        {
            return this.dungeonRewardDatas;
        }
    }

    /// <summary>
    /// 数据分析埋点
    /// </summary>
    public Dictionary<string, AnalyseDataArchive> AnalyseDatas
    {
        get
        {
            // HasAnalyseEvent and AddAnalyseEvent are the members of this class that use these
            // entries.
            return this.analyseDatas;
        }
    }

    /// <summary>
    /// Plain get and set over lotteryData with no validation, and nothing else in this class reads
    /// it.
    /// </summary>
    public LotteryDataArchive RoleLotteryData
    {
        get
        {
            return this.lotteryData;
        }
        set
        {
            this.lotteryData = value;
        }
    }

    /// <summary>
    /// Plain get and set over vipData with no validation, like RoleLotteryData.
    /// </summary>
    public VipDataArchive RoleVipData
    {
        get
        {
            return this.vipData;
        }
        set
        {
            this.vipData = value;
        }
    }

    public MonthCardDataArchive RoleMonthCardData { get; set; }

    //================================================读档数据接口

    /// <summary>
    /// 根据佣兵SeqID获取佣兵存档
    /// </summary>
    public MercDataArchive GetMercArchive(string mercSeqID, bool canNull = false)
    {
        // TryGetValue leaves mercArchive null on a miss, so the method returns null in that case.
        // canNull only decides whether the miss is logged as an error. ChangeMercEquip passes true
        // because a slot may name a SeqID that has no archive.
        MercDataArchive mercArchive = null;
        if (!this.MercDatas.TryGetValue(mercSeqID, out mercArchive))
        {
            if (!canNull)
            {
                Debug.LogError("未检索到佣兵存档！" + mercSeqID);
            }
        }
        return mercArchive;
    }

    /// <summary>
    /// 是否拥有武器
    /// </summary>
    public bool HasWeapon(string weaponID, bool includeSeries = true)
    {
        // The requested ID must exist in the weapon-star config. An unknown ID returns false
        // before any owned weapon is examined.
        var weaponStarData = DataCenter.instance.GetWeaponStarData(weaponID, true);
        if (weaponStarData == null)
        {
            return false;
        }
        foreach (var weaponSeqID in this.WeaponDatas.Keys)
        {
            var dataArchive = this.WeaponDatas[weaponSeqID];
            // Archives flagged IsHdieWeapon are skipped, so they never count as owned for either
            // the exact match or the series match.
            if (dataArchive.IsHdieWeapon)
            {
                continue;
            }

            if (dataArchive.WeaponID == weaponID)
            {
                return true;
            }

            // With includeSeries on, a shared WeaponBaseID also counts. For example, asking for ID
            // A returns true when an owned weapon B has star data with the same WeaponBaseID as A.
            if(includeSeries)
            {
                var tempStarData = DataCenter.instance.GetWeaponStarData(dataArchive.WeaponID, true);
                if (tempStarData.WeaponBaseID == weaponStarData.WeaponBaseID)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 根据武器SeqID获取武器存档
    /// </summary>
    public WeaponDataArchive GetWeaponArchive(string weaponSeqID)
    {
        // Logs every miss and returns null. ChangeWeaponEquip uses that null to refuse the swap.
        WeaponDataArchive weaponArchive = null;
        if (!this.WeaponDatas.TryGetValue(weaponSeqID, out weaponArchive))
        {
            Debug.LogError("未检索到武器存档！" + weaponSeqID);
        }
        return weaponArchive;
    }

    /// <summary>
    /// 维护错误的武器-佣兵信息
    /// </summary>
    public void UpdateMercWeaponEquip()
    {
        // Walks all weapons that report being held by a merc and checks each against the four team
        // mercs DataCenter returns. Weapons that none of those mercs has equipped are released;
        // the others are left as they are.
        foreach (var weaponSeqID in this.WeaponDatas.Keys)
        {
            var dataArchive = this.WeaponDatas[weaponSeqID];
            if (dataArchive.IsMercEquiped())
            {
                if (IsMercEquiped(dataArchive))
                {
                    continue;
                }
                // EquipDown runs only after all four team slots fail to match this archive.
                dataArchive.EquipDown();
            }
        }
    }

    /// <summary>
    /// 判断武器被儎兵装备
    /// </summary>
    public bool IsMercEquiped(WeaponDataArchive dataArchive)
    {
        // mercNo1
        var mercArchive = DataCenter.instance.GetMercArchive1();
        // Checks team mercs 1 to 4 in order and returns true at the first merc whose equipped
        // weapon is this archive. An empty team slot simply fails its check.
        if (IsMercEquiped(mercArchive, dataArchive))
        {
            return true;
        }
        // mercNo2
        mercArchive = DataCenter.instance.GetMercArchive2();
        if (IsMercEquiped(mercArchive, dataArchive))
        {
            return true;
        }
        // mercNo3
        mercArchive = DataCenter.instance.GetMercArchive3();
        if (IsMercEquiped(mercArchive, dataArchive))
        {
            return true;
        }
        mercArchive = DataCenter.instance.GetMercArchive4();
        if (IsMercEquiped(mercArchive, dataArchive))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 判断武器被儎兵装备
    /// </summary>
    public bool IsMercEquiped(MercDataArchive mercArchive , WeaponDataArchive dataArchive)
    {
        // A null merc, or a merc with no equipped weapon, yields false.
        if (mercArchive != null)
        {
            var domWeaponDataArchive = mercArchive.GetEquipedWeaponArchive();
            if (domWeaponDataArchive != null && domWeaponDataArchive == dataArchive)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 根据皮肤ID获取皮肤存档
    /// </summary>
    public PlayerSkinDataArchive GetSkinArchive(string skinID, bool canNull = false)
    {
        // Same miss handling as GetMercArchive: returns null, and logs unless canNull is true.
        PlayerSkinDataArchive skinArchive = null;
        if (!this.SkinDatas.TryGetValue(skinID, out skinArchive))
        {
            if (!canNull)
            {
                Debug.LogError("未检索到皮肤存档！" + skinID);
            }
        }
        return skinArchive;
    }  

    /// <summary>
    /// 根据ID检索任务存档
    /// </summary>
    public TaskDataArchive GetTaskArchive(string taskID)
    {
        // Every miss is logged; unlike GetLevelArchive, there is no parameter to silence it.
        TaskDataArchive taskArchive = null;
        if (!this.TaskDatas.TryGetValue(taskID, out taskArchive))
        {
            Debug.LogError("未检索到任务存档！" + taskID);
        }
        return taskArchive;
    }

    /// <summary>
    /// 根据ID检索关卡存档
    /// </summary>
    public LevelDataArchive GetLevelArchive(string levelID, bool showLog = false)
    {
        // Logging is off by default here, the reverse of GetDailogueArchive. PassLevel calls this
        // without showLog and then uses the result, so the current level needs an archive, which
        // UpdateLevelList creates.
        LevelDataArchive levelArchive = null;
        if (!this.LevelDatas.TryGetValue(levelID, out levelArchive))
        {
            if (showLog)
            {
                Debug.LogError("未检索到关卡存档！" + levelID);
            }
        }
        return levelArchive;
    }

    /// <summary>
    /// 根据当前引导ID检索引导存档
    /// </summary>
    public TutorialDataArchive GetTutorialArchive()
    {
        // Looks up by CurrentTutorialKey.ID, so the result follows the last key assigned to
        // CurrentTutorialKey.
        return GetTutorialArchive(CurrentTutorialKey.ID);        
    }

    /// <summary>
    /// 根据ID检索引导存档
    /// </summary>
    public TutorialDataArchive GetTutorialArchive(string tutorialID)
    {
        TutorialDataArchive tutorialArchive = null;
        if (!this.TutorialDatas.TryGetValue(tutorialID, out tutorialArchive))
        {
            Debug.LogError("未检索到引导存档！" + tutorialID);
        }
        return tutorialArchive;
    }

    /// <summary>
    /// 根据周数检索签到列表存档
    /// </summary>
    public Dictionary<DailyKey, DailyDataArchive> GetDailyWeekArchives(int week)
    {
        // Builds a new dictionary with the same comparer, keyed by each archive's own dataKey, and
        // keeps only archives whose dataKey.Week equals week. For example, week 2 returns every
        // archive whose key has Week 2.
        var weekDailies = new Dictionary<DailyKey, DailyDataArchive>(new DailyKeyComparer());
        foreach (var key in this.DailyDatas.Keys)
        {
            var archive = this.DailyDatas[key];
            if (week == archive.dataKey.Week)
            {
                weekDailies.Add(archive.dataKey, archive);
            }
        }
        return weekDailies;
    }

    /// <summary>
    /// 根据ID检索签到存档
    /// </summary>
    public DailyDataArchive GetDailyArchive(DailyKey dataKey)
    {
        DailyDataArchive dailyArchive = null;
        if (!this.DailyDatas.TryGetValue(dataKey, out dailyArchive))
        {
            Debug.LogError("未检索到签到存档！" + dataKey.ToString());
        }
        return dailyArchive;
    }

    /// <summary>
    /// 根据ID检索兑换码存档
    /// </summary>
    public RedeemDataArchive GetRedeemArchive(string code)
    {
        // Unlike the other lookups, this one never logs: a code with no archive just returns null.
        RedeemDataArchive redeemArchive = null;
        this.RedeemDatas.TryGetValue(code, out redeemArchive);
        return redeemArchive;
    }

    /// <summary>
    /// 根据ID检索对话存档
    /// </summary>
    public DailogueDataArchive GetDailogueArchive(string levelID, bool showLog = true)
    {
        // Looks up by the string passed as levelID. Logging is on by default and is turned off
        // with showLog false.
        DailogueDataArchive levelArchive = null;
        if (!this.DailogueDatas.TryGetValue(levelID, out levelArchive))
        {
            if(showLog)
            {
                Debug.LogError("未检索到对话存档！" + levelID);
            }
        }
        return levelArchive;
    }


    /// <summary>
    /// 重置副本轮次
    /// </summary>
    public void ResetDungeonRound()
    {
        // Sets LastRound back to 1 on the archive for RoleData.dungeonKey.ID. That archive must
        // exist, because GetDungeonArchive returns null on a miss and this line uses the result
        // directly.
        var archive = this.GetDungeonArchive();
        archive.LastRound = 1;
    }

    /// <summary>
    /// 根据ID检索副本存档
    /// </summary>
    public DungeonDataArchive GetDungeonArchive()
    {
        // The current dungeon comes from RoleData.dungeonKey. The string overload is private, so
        // outside code can reach only the current dungeon's archive.
        return this.GetDungeonArchive(this.RoleData.dungeonKey.ID);
    }
    private DungeonDataArchive GetDungeonArchive(string ID)
    {
        DungeonDataArchive levelArchive = null;
        if (!this.DungeonDatas.TryGetValue(ID, out levelArchive))
        {
            Debug.LogError("未检索到副本存档！" + ID);
        }
        return levelArchive;
    }

    /// <summary>
    /// 副本奖励领取存档
    /// </summary>
    public DungeonRewardDataArchive GetDungeonRewardArchive(DungeonKey key)
    {
        // A miss is logged with the key's ToString and returns null.
        DungeonRewardDataArchive levelArchive = null;
        if (!this.DungeonRewardDatas.TryGetValue(key, out levelArchive))
        {
            Debug.LogError("未检索到副本奖励存档！" + key.ToString());
        }
        return levelArchive;
    }

    /// <summary>
    /// Cached values: TotalStar and GotStar stay 0 until UpdateTotalStar runs, and PassLevel does
    /// not refresh them.
    /// </summary>
    public int TotalStar
    {
        get
        {
            return this.totalStar;
        }
    }
    private int totalStar = 0;

    public int GotStar
    {
        get
        {
            return this.gotStar;
        }
    }
    private int gotStar = 0;


    //================================================玩家信息

    /// <summary>
    /// 玩家SkinID
    /// </summary>
    public string SkinID
    {
        get
        {
            return this.skinID;
        }
        set
        {
            // Null, empty or unchanged values are ignored, so setting the current skin again does
            // not touch any Equip flag.
            if (string.IsNullOrEmpty(value) || this.skinID == value)
            {
                return;
            }
            //换皮肤，老皮肤装备状态更改
            PlayerSkinDataArchive oldSkinArchive = null;
            // The old skin is unequipped first. If the current ID has no archive, this step does
            // nothing.
            if (this.SkinDatas.TryGetValue(this.skinID, out oldSkinArchive))
            {
                oldSkinArchive.Equip = false;   
            }

            //换皮肤，新皮肤装备状态更改
            this.skinID = value;
            PlayerSkinDataArchive newSkinArchive = null;
            if (this.SkinDatas.TryGetValue(this.skinID, out newSkinArchive))
            {
                newSkinArchive.Equip = true;
            }            
        }
    }

    public string MercSeqID1
    {
        get
        {
            return this.mercSeqID1;
        }
        set
        {
            // Unlike the weapon setters, this setter accepts an empty value: the current merc is
            // unequipped and the slot is left empty. The field changes only after ChangeMercEquip
            // reports success.
            if (this.mercSeqID1 == value)
            {
                return;
            }
            // For example, moving the slot from SeqID A to B calls EquipDown on A, then
            // EquipUp(No1) on B, and then stores B.
            if (ChangeMercEquip(MercDataArchive.MercNoInTeam.No1, this.mercSeqID1, value))
            {
                this.mercSeqID1 = value;
            }
            else
            {
                Debug.Log("佣兵装备失败！current=" + this.mercSeqID1 + " next=" + value);
            }
        }
    }
    /// <summary>
    /// Same rules as MercSeqID1, applied to team position No2.
    /// </summary>
    public string MercSeqID2
    {
        get
        {
            return this.mercSeqID2;
        }
        set
        {
            if (this.mercSeqID2 == value)
            {
                return;
            }
            if (ChangeMercEquip(MercDataArchive.MercNoInTeam.No2, this.mercSeqID2, value))
            {
                this.mercSeqID2 = value;
            }
            else
            {
                Debug.Log("佣兵装备失败！current=" + this.mercSeqID2 + " next=" + value);
            }
        }
    }
    /// <summary>
    /// Same rules as MercSeqID1, applied to team position No3.
    /// </summary>
    public string MercSeqID3
    {
        get
        {
            return this.mercSeqID3;
        }
        set
        {
            if (this.mercSeqID3 == value)
            {
                return;
            }
            if (ChangeMercEquip(MercDataArchive.MercNoInTeam.No3, this.mercSeqID3, value))
            {
                this.mercSeqID3 = value;
            }
            else
            {
                Debug.Log("佣兵装备失败！current=" + this.mercSeqID3 + " next=" + value);
            }
        }
    }
    /// <summary>
    /// Same rules as MercSeqID1, applied to team position No4.
    /// </summary>
    public string MercSeqID4
    {
        get
        {
            return this.mercSeqID4;
        }
        set
        {
            if (this.mercSeqID4 == value)
            {
                return;
            }
            if (ChangeMercEquip(MercDataArchive.MercNoInTeam.No4, this.mercSeqID4, value))
            {
                this.mercSeqID4 = value;
            }
            else
            {
                Debug.Log("佣兵装备失败！current=" + this.mercSeqID4 + " next=" + value);
            }
        }
    }
    public string WeaponSeqID1
    {
        get
        {
            return this.weaponSeqID1;
        }
        set
        {
            // Empty or unchanged values are ignored. The swap works only when the slot already
            // holds a weapon with an archive, because ChangeWeaponEquip refuses when either side
            // is missing. Slot 1 logs a failure as an error, while slots 2 to 4 log it as a plain
            // message.
            if (string.IsNullOrEmpty(value) || this.weaponSeqID1 == value)
            {
                return;
            }
            if (ChangeWeaponEquip(this.weaponSeqID1, value))
            {
                this.weaponSeqID1 = value;
            }
            else
            {
                Debug.LogError("武器装备失败！current=" + this.weaponSeqID1 + " next=" + value);
            }
        }
    }
    /// <summary>
    /// Same rules as WeaponSeqID1 for slot 2, but a failure is logged as a plain message.
    /// </summary>
    public string WeaponSeqID2
    {
        get
        {
            return this.weaponSeqID2;
        }
        set
        {
            if (string.IsNullOrEmpty(value) || this.weaponSeqID2 == value)
            {
                return;
            }
            if (ChangeWeaponEquip(this.weaponSeqID2, value))
            {
                this.weaponSeqID2 = value;
            }
            else
            {
                Debug.Log("武器装备失败！current=" + this.weaponSeqID2 + " next=" + value);
            }
        }
    }
    /// <summary>
    /// Same rules as WeaponSeqID1 for slot 3.
    /// </summary>
    public string WeaponSeqID3
    {
        get
        {
            return this.weaponSeqID3;
        }
        set
        {
            if (string.IsNullOrEmpty(value) || this.weaponSeqID3 == value)
            {
                return;
            }
            if (ChangeWeaponEquip(this.weaponSeqID3, value))
            {
                this.weaponSeqID3 = value;
            }
            else
            {
                Debug.Log("武器装备失败！current=" + this.weaponSeqID3 + " next=" + value);
            }
        }
    }
    /// <summary>
    /// Same rules as WeaponSeqID1 for slot 4.
    /// </summary>
    public string WeaponSeqID4
    {
        get
        {
            return this.weaponSeqID4;
        }
        set
        {
            if (string.IsNullOrEmpty(value) || this.weaponSeqID4 == value)
            {
                return;
            }
            if (ChangeWeaponEquip(this.weaponSeqID4, value))
            {
                this.weaponSeqID4 = value;
            }
            else
            {
                Debug.Log("武器装备失败！current=" + this.weaponSeqID4 + " next=" + value);
            }
        }
    }

    //换装备
    private bool ChangeMercEquip(MercDataArchive.MercNoInTeam equipNo, string currentMercSeqID, string nextMercSeqID)
    {
        // Unequips the merc currently in the slot, then equips the incoming merc with the slot
        // number. Either side may be empty or unknown, and is then skipped, before the method
        // returns true.
        MercDataArchive currentMerc = null;
        if (!string.IsNullOrEmpty(currentMercSeqID))
        {
            currentMerc = this.GetMercArchive(currentMercSeqID, true);
        }
        if (currentMerc != null)
        {
            currentMerc.EquipDown();
        }

        MercDataArchive nextMerc = null;
        if (!string.IsNullOrEmpty(nextMercSeqID))
        {
            nextMerc = this.GetMercArchive(nextMercSeqID, true);
        }
        if (nextMerc != null)
        {
            nextMerc.EquipUp(equipNo);
        }
        return true;
    }

    //换装备关联
    private bool ChangeWeaponEquip(string currentWeaponSeqID, string nextWeaponSeqID)
    {
        // Both archives must exist. GetWeaponArchive logs each miss, and returning false makes the
        // setter keep its old slot value.
        var currentWeapon = this.GetWeaponArchive(currentWeaponSeqID);
        var nextWeapon = this.GetWeaponArchive(nextWeaponSeqID);
        if (currentWeapon == null || nextWeapon == null)
        {
            Debug.LogError("武器装备信息无效！");
            return false;
        }

        // A current weapon with EquipNo None is only logged. The swap still goes ahead and copies
        // None to the new weapon.
        if (currentWeapon.EquipNo == WeaponDataArchive.WeaponNoInTeam.None)
        {
            Debug.LogError("武器装备在无效插槽上！current=" + currentWeapon.ToString() + " next=" + nextWeapon.ToString());
        }

        // The new weapon takes over the slot number. The old weapon keeps its EquipNo but has
        // Equip false, so UpdateAllEquip, which checks Equip first, ignores it.
        currentWeapon.Equip = false;
        nextWeapon.Equip = true;
        nextWeapon.EquipNo = currentWeapon.EquipNo;
        return true;
    }


    /// <summary>
    /// 刷新玩家配置
    /// </summary>
    public void UpdateAllEquip()
    {
        // Rebuilds the slot fields from each archive's Equip and EquipNo, writing the backing
        // fields directly so that no setter side effects run. A slot with no equipped archive
        // keeps its previous value, and if two archives claim the same slot, the one enumerated
        // last wins.
        foreach (var mercSeqID in this.MercDatas.Keys)
        {
            var dataArchive = this.MercDatas[mercSeqID];
            if (dataArchive.Equip)
            {
                // EquipNo values other than No1 to No4 match no case and leave every slot
                // unchanged.
                switch (dataArchive.EquipNo)
                {
                    case MercDataArchive.MercNoInTeam.No1:
                        this.mercSeqID1 = dataArchive.SeqID;
                        break;
                    case MercDataArchive.MercNoInTeam.No2:
                        this.mercSeqID2 = dataArchive.SeqID;
                        break;
                    case MercDataArchive.MercNoInTeam.No3:
                        this.mercSeqID3 = dataArchive.SeqID;
                        break;
                    case MercDataArchive.MercNoInTeam.No4:
                        this.mercSeqID4 = dataArchive.SeqID;
                        break;
                }
            }
        }

        foreach (var weaponSeqID in this.WeaponDatas.Keys)
        {
            var dataArchive = this.WeaponDatas[weaponSeqID];
            if (dataArchive.Equip)
            {
                switch (dataArchive.EquipNo)
                {
                    case WeaponDataArchive.WeaponNoInTeam.No1:
                        this.weaponSeqID1 = dataArchive.SeqID;
                        break;
                    case WeaponDataArchive.WeaponNoInTeam.No2:
                        this.weaponSeqID2 = dataArchive.SeqID;
                        break;
                    case WeaponDataArchive.WeaponNoInTeam.No3:
                        this.weaponSeqID3 = dataArchive.SeqID;
                        break;
                    case WeaponDataArchive.WeaponNoInTeam.No4:
                        this.weaponSeqID4 = dataArchive.SeqID;
                        break;
                }
            }
        }

        // Takes the first equipped skin found and stops there. Its ID is read back from the skin
        // config entry rather than from the archive.
        foreach (var skinID in this.SkinDatas.Keys)
        {
            var skinArchive = this.SkinDatas[skinID];
            if (skinArchive.Equip)
            {
                var skinData = DataCenter.instance.GetPlayerSkinData(skinArchive.ID, true);
                this.skinID = skinData.ID;
                break;
            }
        }
    }

    //================================================玩家记账

    /// <summary>
    /// 道具数量
    /// </summary>
    public int GetPropAmount(string partID)
    {
        // Goes through GetEnPropValue, so an unknown prop ID creates an archive when config allows
        // it and reads as 0.
        return this.GetEnPropValue(partID);
    }

    /// <summary>
    /// Grenade, Rpg, Aid, Revive, Energy, Coin, Diamond and Exp each read one fixed prop ID through
    /// GetEnPropValue, so all eight share its decrypt, parse and auto-create behaviour.
    /// </summary>
    public int Grenade
    {
        get
        {
            return this.GetEnPropValue("61001");
        }
    }
    /// <summary>
    /// 增加手雷数量
    /// </summary>
    public void AddGrenade(int amount)
    {
        // No sign check on amount. After the new count is stored, the battle UI receives
        // GrenadeChange with reason Add and the raw amount.
        this.SetEnPropValue("61001", this.Grenade + amount);

        DataCenter.instance.ChangeBattleUI(BattleUIChanges.GrenadeChange, BattleUIChangeReason.Add, amount);
    }
    /// <summary>
    /// 消耗手雷数量
    /// </summary>
    public void CostGrenade(int amount)
    {
        // A negative amount returns early with no UI event. The result is stored without clamping,
        // so 2 in stock minus 5 stores -3.
        if (amount < 0)
        {
            return;
        }
        this.SetEnPropValue("61001", this.Grenade - amount);

        DataCenter.instance.ChangeBattleUI(BattleUIChanges.GrenadeChange, BattleUIChangeReason.Cost, amount);
    }

    public int Rpg
    {
        get
        {
            return this.GetEnPropValue("61002");
        }
    }
    /// <summary>
    /// 增加RPG导弹数量
    /// </summary>
    public void AddRpg(int amount)
    {
        // Same pattern as AddGrenade, using the RpgChange event.
        this.SetEnPropValue("61002", this.Rpg + amount);

        DataCenter.instance.ChangeBattleUI(BattleUIChanges.RpgChange, BattleUIChangeReason.Add, amount);
    }
    /// <summary>
    /// 消耗RPG导弹数量
    /// </summary>
    public void CostRpg(int amount)
    {
        // Same guard and storage as CostGrenade, using the RpgChange event.
        if (amount < 0)
        {
            return;
        }
        this.SetEnPropValue("61002", this.Rpg - amount);

        DataCenter.instance.ChangeBattleUI(BattleUIChanges.RpgChange, BattleUIChangeReason.Cost, amount);
    }

    public int Aid
    {
        get
        {
            return this.GetEnPropValue("62001");
        }
    }
    /// <summary>
    /// The Aid and Revive pairs follow the grenade pattern, each with its own BattleUIChanges
    /// value.
    /// </summary>
    public void AddAid(int amount)
    {
        this.SetEnPropValue("62001", this.Aid + amount);

        DataCenter.instance.ChangeBattleUI(BattleUIChanges.AidChange, BattleUIChangeReason.Add, amount);
    }
    public void CostAid(int amount)
    {
        if (amount < 0)
        {
            return;
        }
        this.SetEnPropValue("62001", this.Aid - amount);

        DataCenter.instance.ChangeBattleUI(BattleUIChanges.AidChange, BattleUIChangeReason.Cost, amount);
    }

    public int Revive
    {
        get
        {
            return this.GetEnPropValue("62002");
        }
    }
    /// <summary>
    /// Same pattern as AddAid, using ReviveChange.
    /// </summary>
    public void AddRevive(int amount)
    {
        this.SetEnPropValue("62002", this.Revive + amount);

        DataCenter.instance.ChangeBattleUI(BattleUIChanges.ReviveChange, BattleUIChangeReason.Add, amount);
    }
    public void CostRevive(int amount)
    {
        if (amount < 0)
        {
            return;
        }
        this.SetEnPropValue("62002", this.Revive - amount);

        DataCenter.instance.ChangeBattleUI(BattleUIChanges.ReviveChange, BattleUIChangeReason.Cost, amount);
    }

    public int Energy
    {
        get
        {
            return this.GetEnPropValue("63001");
        }
    }
    /// <summary>
    /// 增加体力
    /// </summary>
    public void AddEnergy(int amount)
    {
        // No sign check and no battle UI event. AddExp calls this to top energy up after a
        // level-up.
        this.SetEnPropValue("63001", this.Energy + amount);      
    }
    /// <summary>
    /// 消耗体力
    /// </summary>
    public void CostEnergy(int amount)
    {
        if (amount < 0)
        {
            return;
        }
        this.SetEnPropValue("63001", this.Energy - amount);

        // This read happens after the cost is stored, so it compares the new energy with the
        // Energy of DataCenter's default role data. For example, a reference of 30 and energy 30
        // with a cost of 5 leaves 25, which is below 30, so EnergyLastTime is stamped with
        // DataCenter.SecondsSince().
        int beforeEnergy = this.Energy;
        int afterEnergy = DataCenter.instance.GetDefaultRoleData().Energy;
        if (beforeEnergy < afterEnergy)
        {
            this.RoleData.EnergyLastTime = DataCenter.SecondsSince();            
        }
    }
    public int Coin
    {
        get
        {
            return this.GetEnPropValue("63002");
        }
    }
    /// <summary>
    /// 增加金币
    /// </summary>
    public void AddCoin(int amount)
    {
        // Gains are not reported to tasks; only CostCoin reports, to sub-ID 1008.
        this.SetEnPropValue("63002", this.Coin + amount);
    }
    /// <summary>
    /// 消耗金币
    /// </summary>
    public void CostCoin(int amount)
    {
        if (amount < 0)
        {
            return;
        }
        // The full amount spent is added to every task whose SubID is 1008 through
        // SubmitTaskAddUp.
        this.SetEnPropValue("63002", this.Coin - amount);
        this.SubmitTaskAddUp("1008", amount);
    }
    public int Diamond
    {
        get
        {
            return this.GetEnPropValue("63003");
        }
    }
    /// <summary>
    /// 增加钻石
    /// </summary>
    public void AddDiamond(int amount)
    {
        // Gains are not reported to tasks; only CostDiamond reports, to sub-ID 1007.
        this.SetEnPropValue("63003", this.Diamond + amount);
    }
    /// <summary>
    /// 消耗钻石
    /// </summary>
    public void CostDiamond(int amount)
    {
        if (amount < 0)
        {
            return;
        }
        this.SetEnPropValue("63003", this.Diamond - amount);
        // The full amount spent is added to every task whose SubID is 1007.
        this.SubmitTaskAddUp("1007", amount);
    }
    /// <summary>
    /// 增加经验（带升级）
    /// </summary>
    public void AddExp(int amount)
    {
        // Adds the gain to the current Exp and lets ExpLevelUp consume whole thresholds, raising
        // RoleLevel as it goes. The remainder is stored as the new Exp.
        int beforeProgress = this.Exp + amount;
        int beforeLvl = this.RoleData.RoleLevel;
        int afterProgress = this.ExpLevelUp(beforeProgress);
        this.SetEnPropValue("63004", afterProgress);
        int afterLvl = this.RoleData.RoleLevel;

        // Runs only when at least one level was gained. Energy is raised to the new level's
        // maximum, totals are refreshed, and DataCenter receives the old and new levels before the
        // main and character views are refreshed.
        if (beforeLvl < afterLvl)
        {
            RoleData afterRoleData = DataCenter.instance.GetRoleData(this.RoleData.RoleLevel);
            int afterMaxEnergy = afterRoleData.Energy;
            int currentEnergy = this.Energy;
            
            // Energy is only ever raised here. For example, a new maximum of 60 with 45 current
            // adds 15; with 70 current, nothing is added.
            if (afterMaxEnergy > currentEnergy)
            {
                this.AddEnergy(afterMaxEnergy - currentEnergy);
            }
            this.RoleData.TotalData.Refresh();
            DataCenter.instance.ChangeRoleLevel(beforeLvl, afterLvl);            
            DataCenter.instance.ChangeMain();
            DataCenter.instance.ChangeCharInfo();
        }
    }
    public int Exp
    {
        get
        {
            return this.GetEnPropValue("63004");
        }
    }

    /// <summary>
    /// 根据进度升级并返回新经验值
    /// </summary>
    private int ExpLevelUp(int currentExp)
    {
        // Each recursive call takes NextExp from DataCenter's default role data. While the
        // remainder is at least NextExp, it subtracts one threshold and adds a level. For example,
        // 130 with NextExp 100 gives one level and 30 left, and recursion stops if 30 is below the
        // threshold read on the next call. A NextExp of 0 or less stops it at once.
        int beforeProgress = currentExp;
        int nextExp = DataCenter.instance.GetDefaultRoleData().NextExp;
        if (nextExp > 0 && beforeProgress >= nextExp)
        {
            beforeProgress -= nextExp;
            this.RoleData.RoleLevel++;
            // Each level step is reported to AnalyseUtil on its own, so a gain of several levels
            // makes one call per level.
            AnalyseUtil.SetUserLevel(RoleData.RoleLevel);
            beforeProgress = ExpLevelUp(beforeProgress);
        }        
        return beforeProgress;
    }

    //================================================道具

    /// <summary>
    /// 道具服务_添加缓存数据
    /// </summary>
    private bool CreatePropArchive(string propID)
    {
        // Tries the prop config first and then the weapon fragment config, and adds the archive
        // under its own ID. It returns false and adds nothing when neither config knows the ID.
        // Dictionary.Add throws on a duplicate key, so every caller here checks for a miss first.
        PropDataArchive propArchive = null;
        var artID = DataCenter.instance.GetPropData(propID, false);
        if(artID != null)
        {
            propArchive = new PropDataArchive();
            propArchive.CreateArchive(artID);
        }
        
        if(propArchive == null)
        {
            var weaponData = DataCenter.instance.GetWeaponFragmentData(propID, false);
            if(weaponData != null)
            {
                propArchive = new PropDataArchive();
                propArchive.CreateArchive(weaponData);
            }
        }

        if (propArchive == null)
        {
            Debug.Log("道具存档建立失败！未知道具=" + propID);
            return false;
        }
        this.PropDatas.Add(propArchive.ID, propArchive);
        return true;
    }
    /// <summary>
    /// Stores the count as the encrypted form of its decimal string; for example, 25 is stored as
    /// EncryptData("25").
    /// </summary>
    private void SetEnPropValue(string propID, int propAmount)
    {
        PropDataArchive propArchive = null;
        if (this.PropDatas.TryGetValue(propID, out propArchive))
        {
            propArchive.EnAmount = DataEncrypt.instance.EncryptData("" + propAmount);
            // ShowInWarehouse is switched on the first time a positive count is written and is
            // never switched off here, so a prop spent down to 0 stays visible.
            if (!propArchive.ShowInWarehouse && propAmount > 0)
            {
                propArchive.ShowInWarehouse = true;
            }
        }
        else
        {
            Debug.Log("道具未初始化，保存道具到存档！" + propID);
            // On a miss, the archive is created and the write is retried once through recursion.
            // If creation fails, the value is dropped and only a log line is written.
            if (this.CreatePropArchive(propID))
            {
                this.SetEnPropValue(propID, propAmount);
            }
        }        
    }
    private int GetEnPropValue(string propID)
    {
        PropDataArchive propArchive = null;
        if (this.PropDatas.TryGetValue(propID, out propArchive))
        {
            // Defaults to "0": a decrypt exception is logged as a warning, and text that is not a
            // number fails TryParse, so both cases read as 0 instead of throwing.
            string propAmountStr = "0";
            try
            {
                propAmountStr = DataEncrypt.instance.DecryptData(propArchive.EnAmount);
            }
            catch (Exception e)
            {
                Debug.LogWarning("道具信息解密错误！" + e.ToString());
            }
            int propAmount = 0;
            int.TryParse(propAmountStr, out propAmount);
            return propAmount;
        }
        // A missing archive is created as a side effect, so a plain read can add an entry to
        // PropDatas; this read still returns 0.
        Debug.Log("道具未初始化，保存道具到存档！" + propID);
        this.CreatePropArchive(propID);
        return 0;
    }

    /// <summary>
    /// 增加道具
    /// </summary>
    public void IncProp(string propID, int propAmount)
    {
        // Read-modify-write through the encrypted store, with no sign check and no UI event,
        // unlike the named helpers such as AddGrenade.
        var oldValue = this.GetEnPropValue(propID);
        int newValue = oldValue + propAmount;

        this.SetEnPropValue(propID, newValue);
    }

    /// <summary>
    /// 消耗道具
    /// </summary>
    public void CostProp(string propID, int propAmount)
    {
        // Plain subtraction through the encrypted store. Unlike CostCoin and CostDiamond, it does
        // not report to tasks.
        var oldValue = this.GetEnPropValue(propID);
        int newValue = oldValue - propAmount;

        this.SetEnPropValue(propID, newValue);
    }


    /// <summary>
    /// 检查道具列表
    /// </summary>
    public void UpdatePropList()
    {
        // Makes sure every prop in DataCenter.PropDatas has an archive. There is no count
        // shortcut, so each configured key is checked on every call.
        var propDatas = DataCenter.instance.PropDatas;        
        foreach (var key in propDatas.Keys)
        {
            PropDataArchive PropArchive = null;
            if (!this.PropDatas.TryGetValue(key, out PropArchive))
            {
                //初始化金额为0
                this.CreatePropArchive(key);
            }
        }
    }

    /// <summary>
    /// 检查道具产出关卡
    /// </summary>
    public void UpdataPropProduce()
    {
        // Works on the config objects, not on the save: each PropData is passed
        // DataCenter.LevelDatas through UpdateProduceLevels.
        var propDatas = DataCenter.instance.PropDatas;
        foreach (var key in propDatas.Keys)
        {
            var propData = propDatas[key];
            propData.UpdateProduceLevels(DataCenter.instance.LevelDatas);
        }
    }

    //================================================佣兵


    /// <summary>
    /// 销毁佣兵
    /// </summary>
    public void CostMerc(string mercSeqID)
    {
        // Removing a SeqID that is not present does nothing. Slot fields that still name this
        // SeqID are not cleared here.
        this.MercDatas.Remove(mercSeqID);
    }

    /// <summary>
    /// 添加佣兵
    /// </summary>
    public string AddMerc(string mercID, int mercStar, int mercLevel)
    {
        MercDataArchive dataArchive = new MercDataArchive();
        // Each call creates a new archive under the SeqID from DataCenter.GenDBSeqID(), so
        // granting the same mercID twice gives two entries. The SeqID is returned for the caller.
        dataArchive.CreateArchive(DataCenter.instance.GenDBSeqID(), mercID, mercStar, 1, mercLevel,false);
        
        Debug.Log("AddMerc:" + dataArchive.ToString());
        this.MercDatas.Add(dataArchive.SeqID, dataArchive);
        return dataArchive.SeqID;
    }


    //================================================武器

    /// <summary>
    /// 销毁武器
    /// </summary>
    public void CostWeapon(string weaponSeqID)
    {
        // Removing a SeqID that is not present does nothing, and weapon slot fields are not
        // cleared here.
        this.WeaponDatas.Remove(weaponSeqID);
    }

    /// <summary>
    /// 添加武器
    /// </summary>
    public string AddWeapon(string weaponID, int weaponLevel)
    {
        var dataArchive = new WeaponDataArchive();
        // Like AddMerc, each call adds a new archive under a generated SeqID and returns it.
        dataArchive.CreateArchive(DataCenter.instance.GenDBSeqID(), weaponID, 1, weaponLevel, false, false);
        Debug.Log("AddWeapon:" + dataArchive.ToString());
        this.WeaponDatas.Add(dataArchive.SeqID, dataArchive);
        return dataArchive.SeqID;
    }


    //================================================皮肤

    /// <summary>
    /// 添加皮肤
    /// </summary>
    public void AddSkin(string skinID, int skinAmount)
    {
        PlayerSkinDataArchive skinArchive = null;
        // A repeat grant adds to Amount. A new skin is created with Equip off, so receiving a skin
        // never changes the worn skin.
        if (this.SkinDatas.TryGetValue(skinID, out skinArchive))
        {
            skinArchive.Amount += skinAmount;
        }
        else
        {
            skinArchive = new PlayerSkinDataArchive();
            skinArchive.ID = skinID;
            skinArchive.Amount = skinAmount;
            skinArchive.Equip = false;//默认不装备
            Debug.Log("AddSkin:" + skinArchive.ToString());

            this.SkinDatas.Add(skinID, skinArchive);
        }
    }

    // =========================================== 任务逻辑，每日任务或有限任务/点击按钮领取到奖励的任务，领取之后回到可接取状态
    public void SubmitTaskAddUp(string subID, int amount)
    {
        // AddUp adds the amount to the counter; SubmitTaskNewRecord keeps only the highest value
        // reported.
        this.SubmitTask(subID, amount, true);
    }
    public void SubmitTaskNewRecord(string subID, int amount)
    {
        this.SubmitTask(subID, amount, false);
    }
    private void SubmitTask(string subID, int amount, bool addUp)
    {
        // Expiry checks and resets use DataCenter's PhoneCachedNetTime and its yyyy-MM-dd date
        // string.
        DateTime now = DataCenter.instance.PhoneCachedNetTime;
        string strDate = now.ToString("yyyy-MM-dd");
        foreach (var taskID in this.TaskDatas.Keys)
        {
            var taskArchive = this.TaskDatas[taskID];
            // Every task whose SubID matches is updated, so one event can advance several tasks.
            if (taskArchive.SubID == subID)
            {
                var task = DataCenter.instance.GetTaskData(taskArchive.ID);

                
                // An expired task is reset to the current date before the amount is applied, so
                // the amount counts toward the new period.
                if (taskArchive.IsExpired(now, task.ExpireDay))
                {
                    taskArchive.ResetTask(strDate);
                }
                // For example, with Amount 3 and an amount of 5, add-up gives 8 and new-record
                // gives 5; new-record with 2 leaves 3.
                if (addUp)
                {
                    taskArchive.Amount += amount;
                }
                else if (taskArchive.Amount < amount)
                {
                    taskArchive.Amount = amount;
                }
                // Completion is recomputed on every submit against the config target Ar, so a task
                // that has just been reset and is below target is marked not completed.
                if (task.Ar <= taskArchive.Amount)
                {
                    taskArchive.IsCompeleted = true;
                }
                else
                {
                    taskArchive.IsCompeleted = false;
                }

            }
        }
        // ChangeTask fires once per submit, even when no task matched.
        DataCenter.instance.ChangeTask();
    }

    /// <summary>
    /// 任务检查
    /// </summary>
    public void UpdateTaskList()
    {
        // Adds an archive for each configured task the save lacks. When the two counts are equal,
        // the method returns at once without comparing keys.
        var taskDatas = DataCenter.instance.TaskDatas;
        if (this.TaskDatas.Count == taskDatas.Count)
        {
            return;
        }
        foreach (var key in taskDatas.Keys)
        {
            TaskDataArchive taskArchive = null;
            if (!this.TaskDatas.TryGetValue(key, out taskArchive))
            {
                taskArchive = new TaskDataArchive();
                taskArchive.CreateArchive(taskDatas[key]);
                this.TaskDatas.Add(key, taskArchive);
            }
        }
        
    }

    //================================================关卡
    public void PassLevel(int star)
    {
        // Works on the level DataCenter reports as current. Its archive is used without a null
        // check, so it must exist.
        var defaultLevelData = DataCenter.instance.GetDefaultLevelData();
        var defaultLevelDataArchive = this.GetLevelArchive(defaultLevelData.ID);

        AnalyseUtil.CountEventPassStar(star, defaultLevelData.ID);

        //当前关卡过关是否首次过关
        if (!defaultLevelDataArchive.Pass)
        {
            // On the first clear only, the level's Level number is sent as a new record to the
            // task sub-ID for its HardLevel of 1, 2 or 3; any other HardLevel sends nothing.
            defaultLevelDataArchive.Pass = true;
            switch (defaultLevelData.HardLevel)
            {
                case 1:
                    SubmitTaskNewRecord("1000", defaultLevelData.Level);
                    break;
                case 2:
                    SubmitTaskNewRecord("1100", defaultLevelData.Level);
                    break;
                case 3:
                    SubmitTaskNewRecord("1200", defaultLevelData.Level);
                    break;
            }            
        }
        //任务触发：通关数
        SubmitTaskAddUp("1006", 1);

        //当前关卡过关是否新星级记录
        if (defaultLevelDataArchive.MaxStar < star)
        {
            // MaxStar only ever rises: a stored 2 with star 3 becomes 3, and star 1 leaves it at
            // 2.
            defaultLevelDataArchive.MaxStar = star;
        }

        //判断当前关卡的解锁后续关卡情况
        LevelData defaultNextLevelData = null;
        DataCenter.instance.TryUnlockNextLevel(out defaultNextLevelData);

        //判断各类型关卡解锁情况
        switch (defaultLevelData.HardLevel)
        {
            // Passing a level on one hard level re-checks the other two, so progress on one track
            // can unlock a gate level on another track and set its tip flag.
            case 1:
                CheckGateHardUnlockTip(2);
                CheckGateHardUnlockTip(3);
                break;
            case 2:
                CheckGateHardUnlockTip(1);
                CheckGateHardUnlockTip(3);
                break;
            case 3:
                CheckGateHardUnlockTip(1);
                CheckGateHardUnlockTip(2);
                break;
            default:
                break;
        }
    }

    private void CheckGateHardUnlockTip(int hardLevel)
    {
        // Scans gate-mode levels of the given hard level in the enumeration order of
        // DataCenter.LevelDatas. Unlocked levels are skipped; the first locked level with an
        // archive gets one TryUnlockLevel attempt, and the loop ends there whether or not that
        // attempt succeeds.
        var levelDatas = DataCenter.instance.LevelDatas;
        foreach (var ID in levelDatas.Keys)
        {
            var levelData = levelDatas[ID];
            if (!levelData.IsGateMode())
            {
                continue;
            }

            if (levelData.HardLevel == hardLevel)
            {
                LevelDataArchive levelDataArchive = null;
                // Levels with no archive are passed over without ending the loop.
                if (this.LevelDatas.TryGetValue(ID, out levelDataArchive))
                {
                    if (levelDataArchive.UnLock)
                    {
                        continue;
                    }
                    // On success, the matching HardUnlockTip flag is set on the RoleData reached
                    // through DataCenter.instance.PlayerArchive, not through this.RoleData.
                    if (DataCenter.instance.TryUnlockLevel(levelData))
                    {
                        switch (hardLevel)
                        {
                            case 1:
                                DataCenter.instance.PlayerArchive.RoleData.HardUnlockTip1 = true;
                                break;
                            case 2:
                                DataCenter.instance.PlayerArchive.RoleData.HardUnlockTip2 = true;
                                break;
                            case 3:
                                DataCenter.instance.PlayerArchive.RoleData.HardUnlockTip3 = true;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 计算总星数
    /// </summary>
    public void UpdateTotalStar()
    {
        // Each unlocked level adds 3 to the total and its MaxStar to the stars gained; locked
        // levels count toward neither. For example, two unlocked levels with MaxStar 2 and 3 plus
        // one locked level give TotalStar 6 and GotStar 5.
        totalStar = 0;
        gotStar = 0;
        foreach (var key in this.LevelDatas.Keys)
        {
            var levelArchive = this.LevelDatas[key];
            if (levelArchive.UnLock)
            {   
                totalStar += 3;
                gotStar += levelArchive.MaxStar;
            }
        }
    }

    /// <summary>
    /// 关卡检查
    /// </summary>
    public void UpdateLevelList()
    {
        // Uses the same count shortcut as UpdateTaskList: equal counts return early; otherwise
        // each configured level without an archive gets a new one.
        var levelDatas = DataCenter.instance.LevelDatas;
        if (this.LevelDatas.Count == levelDatas.Count)
        {
            return;
        }
        foreach (var key in levelDatas.Keys)
        {
            LevelDataArchive levelArchive = null;
            if (!this.LevelDatas.TryGetValue(key, out levelArchive))
            {
                levelArchive = new LevelDataArchive();
                levelArchive.CreateArchive(levelDatas[key]);

                this.LevelDatas.Add(key, levelArchive);
            }
        }

    }

    //================================================引导系统

    /// <summary>
    /// 0.1.3  当前激活的引导ID
    /// </summary>
    public TutorialKey CurrentTutorialKey
    {
        get
        {
            return this.currentTutorialKey;
        }
        // Assigning a key changes what the parameterless GetTutorialArchive returns. Nothing here
        // checks that an archive exists for the key.
        set
        {
            this.currentTutorialKey = value;
        }
    }

    /// <summary>
    /// 0.1.3  引导图层是否开启
    /// </summary>
    public bool IsTutorialHandling
    {
        get
        {
            return this.isTutorialHandling;
        }
        set 
        {
            this.isTutorialHandling = value;
        }
    }
    private bool isTutorialHandling = false;

    /// <summary>
    /// 0.1.3  引导检查
    /// </summary>
    public void UpdateTutorialList()
    {
        // Config entries are keyed by TutorialKey, but archives are keyed by key.ID, so a second
        // config key with an ID already present adds nothing. Equal counts return early.
        var tutorialDatas = DataCenter.instance.TutorialDatas;
        if (this.TutorialDatas.Count == tutorialDatas.Count)
        {
            return;
        }
        foreach (var key in tutorialDatas.Keys)
        {
            TutorialDataArchive TutorialArchive = null;
            if (!this.TutorialDatas.TryGetValue(key.ID, out TutorialArchive))
            {
                TutorialArchive = new TutorialDataArchive();
                TutorialArchive.CreateArchive(tutorialDatas[key]);
                this.TutorialDatas.Add(key.ID, TutorialArchive);
            }
        }
    }

    //================================================签到系统

    /// <summary>
    /// 0.1.3  签到检查
    /// </summary>
    public void UpdateDailyList()
    {
        // Uses the same count shortcut. Missing DailyKey entries are found through the
        // dictionary's DailyKeyComparer.
        var dailyDatas = DataCenter.instance.DailyDatas;
        if (this.DailyDatas.Count == dailyDatas.Count)
        {
            return;
        }
        foreach (var key in dailyDatas.Keys)
        {
            DailyDataArchive dailyArchive = null;
            if (!this.DailyDatas.TryGetValue(key, out dailyArchive))
            {
                dailyArchive = new DailyDataArchive();
                dailyArchive.CreateArchive(dailyDatas[key]);
                this.DailyDatas.Add(key, dailyArchive);
            }
        }
    }

    /// <summary>
    /// 0.1.3  兑换码检查
    /// </summary>
    public void UpdateRedeemList()
    {
        // There is no count shortcut here: every configured code is checked, and codes already in
        // the save keep their existing archive.
        var redeemDatas = DataCenter.instance.RedeemDatas;        
        foreach (var key in redeemDatas.Keys)
        {
            RedeemDataArchive redeemArchive = null;
            if (!this.RedeemDatas.TryGetValue(key, out redeemArchive))
            {
                redeemArchive = new RedeemDataArchive();
                redeemArchive.CreateArchive(redeemDatas[key]);
                this.RedeemDatas.Add(key, redeemArchive);
            }
        }
    }

    //================================================剧情系统

    /// <summary>
    /// 0.1.3  剧情检查
    /// </summary>
    public void UpdateDailogueList()
    {
        // Uses the same count shortcut as the task and level lists.
        var dailogueDatas = DataCenter.instance.DailogueDatas;
        if (this.DailogueDatas.Count == dailogueDatas.Count)
        {
            return;
        }
        foreach (var key in dailogueDatas.Keys)
        {
            DailogueDataArchive dailogueArchive = null;
            if (!this.DailogueDatas.TryGetValue(key, out dailogueArchive))
            {
                dailogueArchive = new DailogueDataArchive();
                dailogueArchive.CreateArchive(dailogueDatas[key]);
                this.DailogueDatas.Add(key, dailogueArchive);
            }
        }
    }

    //================================================副本系统


    public void UpdateDungeonList()
    {
        // Reads DataCenter.DungeonCountDatas and, like UpdateRedeemList, checks every key on each
        // call.
        var dungeonDatas = DataCenter.instance.DungeonCountDatas;
        foreach (var key in dungeonDatas.Keys)
        {
            DungeonDataArchive dungeonArchive = null;
            if (!this.DungeonDatas.TryGetValue(key, out dungeonArchive))
            {
                dungeonArchive = new DungeonDataArchive();
                dungeonArchive.CreateArchive(dungeonDatas[key]);
                this.DungeonDatas.Add(key, dungeonArchive);
            }
        }
    }

    //================================================数据分析埋点

    public bool HasAnalyseEvent(string archiveKey)
    {
        // True once AddAnalyseEvent has recorded the key at least once.
        AnalyseDataArchive achieveArchive = null;
        return this.AnalyseDatas.TryGetValue(archiveKey, out achieveArchive);
    }

    public void AddAnalyseEvent(string archiveKey)
    {
        // An existing entry has its Count incremented, and a new entry starts at 1. The indexer
        // assignment below stores the entry in both cases.
        AnalyseDataArchive achieveArchive = null;
        if (this.AnalyseDatas.TryGetValue(archiveKey, out achieveArchive))
        {
            achieveArchive.Count++;
        }
        else
        {
            achieveArchive = new AnalyseDataArchive();
            achieveArchive.CreateArchive(archiveKey, 1);
        }

        this.AnalyseDatas[archiveKey] = achieveArchive;
    }

    public override string ToString()
    {
        // Includes only the skin and the four weapon slots; merc slots and collections are left
        // out.
        string result = " SkinID=" + this.SkinID + " WeaponID1=" + this.WeaponSeqID1 + " WeaponID2=" + this.WeaponSeqID2 + " WeaponID3=" + this.WeaponSeqID3 + " WeaponID4=" + this.WeaponSeqID4;
        return result;
    }
}
