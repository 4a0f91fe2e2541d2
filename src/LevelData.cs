/*
 * Holds the static configuration for one level, loaded field by field from a SimpleJSON node in
 * ParseData and turned into gameplay objects on demand. The pass condition and the second and
 * third star conditions are each stored as a type code plus two integer arguments. ParseCondPass
 * and ParseCondStar2/3 decode these into CondPass and CondStar objects, mapping role codes through
 * GetRoleTypeByDB. QueryDropDatas builds the reward list from the three fixed drops, two
 * randomised drop pools and the coin and experience amounts. None of these helpers change the
 * parsed fields, but each call to QueryDropDatas rolls new random amounts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

// 某个关卡的原始数据 (入口, 包括了HardLevel)
[Serializable]
public class LevelData
{
    public string ID;

    //普通、精英 剥皮与潜入
    public int Mode;
    //硬度等级
    public int HardLevel;

    //章节
    public int Chapter;

    //关卡
    public int Level;

    //关卡名称
    public string Name;
    //章节图片
    public string ChapterPrefab;
    public string LevelPrefab;
    public int RecommandPower;    //默认的推荐战力
    /// <summary>
    /// There are three unlock slots, and WaitUnlock treats any non-zero UnlockConditionN as a
    /// pending requirement.
    /// </summary>
    public int UnlockCondition1;
    public int UnlockCondition1Ar;
    public int UnlockCondition2;
    public int UnlockCondition2Ar;
    public int UnlockCondition3;
    public int UnlockCondition3Ar;
    /// <summary>
    /// StarCondition1 and its two arguments feed ParseCondPass, while slots 2 and 3 feed
    /// ParseCondStar2 and ParseCondStar3. Each triple is a type code followed by two arguments
    /// whose meaning depends on that code.
    /// </summary>
    public int StarCondition1;
    public int StarCondition1Ar1;
    public int StarCondition1Ar2;
    public int StarCondition2;
    public int StarCondition2Ar1;
    public int StarCondition2Ar2;
    public int StarCondition3;
    public int StarCondition3Ar1;
    public int StarCondition3Ar2;

    // 总时长
    public float Time;

    // 章节已开启 或 当前正在开启的章节Title
    public string Sprite;

    // 描述文本
    public string Dsc;

    //最大的扫荡次数
    public int RakeCount;
    //扫荡代金券的花费
    public int RakeCost;
    //每次扫荡消耗的体力
    public int RakeEnergy;
    //进入支持花费  体力
    public int Energy;

    public int Exp;
    public int Coin;

    /// <summary>
    /// Drop group 1 has a fixed drop (MustDrop1 x MustDropSum1) plus a random pool. RandomDrop1 is
    /// a '-'-separated list of item IDs, RandomDropSum1 is the total amount to share out, and
    /// RandomDropMaxSpecies1 is the number of picks.
    /// </summary>
    public string MustDrop1;
    public int MustDropSum1;
    public string RandomDrop1;
    public int RandomDropSum1;
    //最多几种掉落
    public int RandomDropMaxSpecies1;

    //掉落的星级  |星级|数量
	public int RandomDropStar1;

    /// <summary>
    /// The second drop group uses the same layout as group 1.
    /// </summary>
    public string MustDrop2;
    public int MustDropSum2;
    public string RandomDrop2;
    public int RandomDropSum2;
    //最多几种掉落
    public int RandomDropMaxSpecies2;
    //掉落的星级  |星级|数量
    public int RandomDropStar2;

    /// <summary>
    /// The third group has only a fixed drop and no random pool.
    /// </summary>
    public string MustDrop3;
    public int MustDropSum3;

    public int HpOilDrum;
    public int HpRoadBlock;
    public int ExplodeOilDrum;
    public int EnemyExplodeGrenade;
    public int PlayerExplodeGrenade;
    public int EnemyExplodeRpg;
    public int PlayerExplodeRpg;

    //体验武器类型
    public string TryWeaponID;
    //体验武器的等级
    public int TryWeaponLevel;
    //体验从第几个连击开始
    public int TryWeaponAfterCombo;
    //体验持续时间
    public int TryWeaponLastSec;

    public LevelData()
    {
    }

    /// <summary>
    /// Every key is read unconditionally, and absent keys leave strings empty and numbers at 0. For
    /// the unlock fields that means no requirement, and for RandomDropMaxSpecies it means the
    /// random pool is skipped.
    /// </summary>
    public void ParseData(SimpleJSON.JSONNode node)
    {
        ID = node["ID"].Value;
        Mode = node["Mode"].AsInt;
        HardLevel = node["HardLevel"].AsInt;
        Chapter = node["Chapter"].AsInt;
		Level = node["Level"].AsInt;
        Name = node["Name"].Value;
        ChapterPrefab = node["ChapterPrefab"].Value;
        LevelPrefab = node["LevelPrefab"].Value;
        RecommandPower = node["RecommandPower"].AsInt;
        UnlockCondition1 = node["UnlockCondition1"].AsInt;
        UnlockCondition1Ar = node["UnlockCondition1Ar"].AsInt;
        UnlockCondition2 = node["UnlockCondition2"].AsInt;
        UnlockCondition2Ar = node["UnlockCondition2Ar"].AsInt;
        UnlockCondition3 = node["UnlockCondition3"].AsInt;
        UnlockCondition3Ar = node["UnlockCondition3Ar"].AsInt;
        StarCondition1 = node["StarCondition1"].AsInt;
        StarCondition1Ar1 = node["StarCondition1Ar1"].AsInt;
        StarCondition1Ar2 = node["StarCondition1Ar2"].AsInt;
        StarCondition2 = node["StarCondition2"].AsInt;
        StarCondition2Ar1 = node["StarCondition2Ar1"].AsInt;
        StarCondition2Ar2 = node["StarCondition2Ar2"].AsInt;
        StarCondition3 = node["StarCondition3"].AsInt;
        StarCondition3Ar1 = node["StarCondition3Ar1"].AsInt;
        StarCondition3Ar2 = node["StarCondition3Ar2"].AsInt;


        Time = node["Time"].AsFloat;
        Sprite = node["Sprite"].Value;
		Dsc = node["Dsc"].Value;

		RakeCount = node["RakeCount"].AsInt;
        RakeCost = node["RakeCost"].AsInt;
        RakeEnergy = node["RakeEnergy"].AsInt;
        Energy = node["Energy"].AsInt;
        Exp = node["Exp"].AsInt;
        Coin = node["Coin"].AsInt;

        MustDrop1 = node["MustDrop1"].Value;
        MustDropSum1 = node["MustDropSum1"].AsInt;
        RandomDrop1 = node["RandomDrop1"].Value;
        RandomDropSum1 = node["RandomDropSum1"].AsInt;
        RandomDropMaxSpecies1 = node["RandomDropMaxSpecies1"].AsInt;
        RandomDropStar1 = node["RandomDropStar1"].AsInt;

        MustDrop2 = node["MustDrop2"].Value;
        MustDropSum2 = node["MustDropSum2"].AsInt;
        RandomDrop2 = node["RandomDrop2"].Value;
        RandomDropSum2 = node["RandomDropSum2"].AsInt;
        RandomDropMaxSpecies2 = node["RandomDropMaxSpecies2"].AsInt;
        RandomDropStar2 = node["RandomDropStar2"].AsInt;

        MustDrop3 = node["MustDrop3"].Value;
        MustDropSum3 = node["MustDropSum3"].AsInt;

        HpOilDrum = node["HpOilDrum"].AsInt;
        HpRoadBlock = node["HpRoadBlock"].AsInt;
        ExplodeOilDrum = node["ExplodeOilDrum"].AsInt;
        EnemyExplodeGrenade = node["EnemyExplodeGrenade"].AsInt;
        PlayerExplodeGrenade = node["PlayerExplodeGrenade"].AsInt;
        EnemyExplodeRpg = node["EnemyExplodeRpg"].AsInt;
        PlayerExplodeRpg = node["PlayerExplodeRpg"].AsInt;

        TryWeaponID = node["TryWeaponID"].Value;
        TryWeaponLevel = node["TryWeaponLevel"].AsInt;
        TryWeaponAfterCombo = node["TryWeaponAfterCombo"].AsInt;
        TryWeaponLastSec = node["TryWeaponLastSec"].AsInt;
    }

    public override string ToString()
    {
        string result = "ID=" + ID +
            " Mode=" + Mode +
            " Chapter=" + Chapter +
            " Level=" + Level +
            " Name=" + Name +
            " ChapterPrefab=" + ChapterPrefab +
            " LevelPrefab=" + LevelPrefab +
            " RecommandPower=" + RecommandPower +
            " UnlockCondition1=" + UnlockCondition1 + " UnlockCondition1Ar=" + UnlockCondition1Ar +
            " Time=" + Time + " Sprite=" + Sprite +
            " RakeCount=" + RakeCount +
            " RakeCost=" + RakeCost +
            " RakeEnergy=" + RakeEnergy +
            " Energy=" + Energy +
            " Exp=" + Exp +
            " Coin=" + Coin +
            " MustDrop1=" + MustDrop1 + " MustDropSum1=" + MustDropSum1 + " RandomDrop1=" + RandomDrop1 + " RandomDropSum1=" + RandomDropSum1 + " RandomDropMaxSpecies1=" + RandomDropMaxSpecies1 + " RandomDropStar1=" + RandomDropStar1 +
            " MustDrop2=" + MustDrop2 + " MustDropSum2=" + MustDropSum2 + " RandomDrop2=" + RandomDrop2 + " RandomDropSum2=" + RandomDropSum2 + " RandomDropMaxSpecies2=" + RandomDropMaxSpecies2 + " RandomDropStar2=" + RandomDropStar2 +
            " MustDrop3=" + MustDrop3 + " MustDropSum3=" + MustDropSum3 +
            " HpOilDrum=" + HpOilDrum + " HpRoadBlock=" + HpRoadBlock + " ExplodeOilDrum=" + ExplodeOilDrum + " EnemyExplodeGrenade=" + EnemyExplodeGrenade + " PlayerExplodeGrenade=" + PlayerExplodeGrenade + " EnemyExplodeRpg=" + EnemyExplodeRpg + " PlayerExplodeRpg=" + PlayerExplodeRpg + 
            " TryWeaponID=" + TryWeaponID + " TryWeaponLevel=" + TryWeaponLevel + " TryWeaponAfterCombo=" + TryWeaponAfterCombo + " TryWeaponLastSec=" + TryWeaponLastSec;
		return result;
    }

    /// <summary>
    /// Mode 1 is the only value treated as gate mode, and every other Mode, including 0, returns
    /// false.
    /// </summary>
    public bool IsGateMode()
    {
        return Mode == 1;
    }

    /// <summary>
    /// HardLevel 0 and 1 share the first label, while 2 and 3 get their own. Any value outside 0–3
    /// keeps the initial label.
    /// </summary>
    public string GetHardDsp()
    {
		string hardname = "新兵";
		switch(HardLevel)
		{
		case 0:
			hardname = "新兵";
			break;
		case 1:
			hardname = "新兵";
			break;
		case 2:
			hardname = "精英";
			break;
		case 3:
			hardname = "传奇";
			break;
		}
		return hardname;
    }

    /// <summary>
    /// Returns true when at least one of the three unlock condition codes is set, and their Ar
    /// arguments are not consulted.
    /// </summary>
    public bool WaitUnlock()
    {
        if (UnlockCondition1 != 0 || UnlockCondition2 != 0 || UnlockCondition3 != 0)
            return true;
        return false;
    }

    /// <summary>
    /// Star slot 1 is decoded as a CondPass rather than a CondStar.
    /// </summary>
    public CondPass ParseCondPass()
    {
        return ParseCondPass(StarCondition1, StarCondition1Ar1, StarCondition1Ar2);
    }


    /// <summary>
    /// Types 1 and 2 set only the pass type. Type 3 also takes cond1 as the kill count and cond2 as
    /// a role code, so (3, 5, 4) becomes KillNSpecailEnemy with killCount 5 and killType
    /// EnemySnipe. Any other code leaves the new CondPass with its defaults.
    /// </summary>
    private CondPass ParseCondPass(int condType, int cond1, int cond2)
    {
        CondPass cond = new CondPass();
        switch (condType)
        {
            case 1:
                cond.condPassType = CondPassType.KillAllEnemy;
                break;
            case 2:
                cond.condPassType = CondPassType.KillAllBoss;
                break;
            case 3:
                cond.condPassType = CondPassType.KillNSpecailEnemy;
                cond.killCount = cond1;
                cond.killType = GetRoleTypeByDB(cond2);
                break;
        }

        // IsKillSpecial is true whenever killType is anything but RoundRoleType.None, so for type
        // 3 it depends on the value GetRoleTypeByDB returned.
        if (cond.killType != RoundRoleType.None)
        {
            cond.IsKillSpecial = true;
        }
        else
        {
            cond.IsKillSpecial = false;
        }
        return cond;
    }

    public CondStar ParseCondStar2()
    {
        return ParseCondStar(StarCondition2, StarCondition2Ar1, StarCondition2Ar2);
    }

    public CondStar ParseCondStar3()
    {
        return ParseCondStar(StarCondition3, StarCondition3Ar1, StarCondition3Ar2);
    }

    /// <summary>
    /// Types 1–3 are role-filtered kill counts, with cond1 as the count and cond2 as the role code.
    /// Type 4 reads cond1 as a time and type 5 as an HP percentage. Type 6 reads cond1 as a prop
    /// count and turns cond2 into a prop ID string, so (6, 2, 1001) gives propCount 2 and propID
    /// "1001". Unknown codes return a CondStar whose type is left as constructed.
    /// </summary>
    private CondStar ParseCondStar(int condType, int cond1, int cond2)
    {
        CondStar cond = new CondStar();
        switch (condType)
        {
            case 1:
                cond.condStarType = CondStarType.ComboKill;
                cond.killCount = cond1;
                cond.killType = GetRoleTypeByDB(cond2);
                break;
            case 2:
                cond.condStarType = CondStarType.NormalKill;
                cond.killCount = cond1;
                cond.killType = GetRoleTypeByDB(cond2);
                break;
            case 3:
                cond.condStarType = CondStarType.HeadKill;
                cond.killCount = cond1;
                cond.killType = GetRoleTypeByDB(cond2);
                break;
            case 4:
                cond.condStarType = CondStarType.Timer;
                cond.timeCount = cond1;
                break;
            case 5:
                cond.condStarType = CondStarType.HpPercent;
                cond.hpPercentCount = cond1;
                break;
            case 6:
                cond.condStarType = CondStarType.PropUse;
                cond.propCount = cond1;
                cond.propID = cond2.ToString();
                break;
        }

        // The same rule applies as for CondPass: the flag follows killType. Types 4–6 never set
        // killType, so they keep whatever killType CondStar starts with.
        if (cond.killType != RoundRoleType.None)
        {
            cond.isKillSpecial = true;
        }
        else
        {
            cond.isKillSpecial = false;
        }
        return cond;
    }

    /// <summary>
    /// Codes 0–9 map to one role each. Code 10 and any unlisted code fall through with Identity,
    /// the same result as code 0.
    /// </summary>
    private RoundRoleType GetRoleTypeByDB(int roleInt)
    {
        RoundRoleType roleType = RoundRoleType.Identity;
        switch (roleInt)
        {
            case 0: //主角
                roleType = RoundRoleType.Identity;
                break;
            case 1: //大哥
                roleType = RoundRoleType.EnemyVip;
                break;
            case 2: //最终大boss
                roleType = RoundRoleType.EnemyBoss;
                break;
            case 3: //步枪
                roleType = RoundRoleType.EnemyRifle;
                break;
            case 4: //狙击手
                roleType = RoundRoleType.EnemySnipe;
                break;
            case 5: //手雷
                roleType = RoundRoleType.EnemyGrenade;
                break;
            case 6: //火箭兵
                roleType = RoundRoleType.EnemyRpg;
                break;
            case 7: //坦克
                roleType = RoundRoleType.EnemyTank;
                break;
            case 8: //飞机
                roleType = RoundRoleType.EnemyHelicopter;
                break;
            case 9: //集装箱
                roleType = RoundRoleType.EnemyBox;
                break;
            case 10: //幼儿敌人
                break;
        }
        return roleType;
    }


    //------构建逻辑数据区
    // 构造当前关卡的掉落列表
    public List<RewardData> QueryDropDatas()
    {
        // The list order is fixed: fixed drop 1, the random picks of pool 1, fixed drop 2, the
        // random picks of pool 2, fixed drop 3, then the coin and experience entries. Each fixed
        // entry is added even when its ID is empty or its amount is 0.
        List<RewardData> dropInfos = new List<RewardData>();

        RewardData rewardData = new RewardData();
        rewardData.CreateData(MustDrop1, MustDropSum1);
        dropInfos.Add(rewardData);

        int total = RandomDropSum1;
        int propTypeCount = RandomDropMaxSpecies1;
        string dropList = RandomDrop1;
        ParseRandomDropInfo(dropInfos, total, propTypeCount, dropList);

        rewardData = new RewardData();
        rewardData.CreateData(MustDrop2, MustDropSum2);
        dropInfos.Add(rewardData);

        total = RandomDropSum2;
        propTypeCount = RandomDropMaxSpecies2;
        dropList = RandomDrop2;
        ParseRandomDropInfo(dropInfos, total, propTypeCount, dropList);

        rewardData = new RewardData();
        rewardData.CreateData(MustDrop3, MustDropSum3);
        dropInfos.Add(rewardData);

        rewardData = new RewardData();
        // Coin and Exp are emitted as ordinary rewards under the literal IDs passed here, so they
        // appear in the list like any other item.
        rewardData.CreateData("63002", Coin);
        dropInfos.Add(rewardData);

        rewardData = new RewardData();
        rewardData.CreateData("63004", Exp);
        dropInfos.Add(rewardData);

        return dropInfos;
    }

    /// <summary>
    /// Splits the pool into propTypeCount picks whose amounts sum to at most propTotal and appends
    /// them to dropInfos. For total 10 and 3 picks, idVol = (10 - 1) / 3 = 3, and the first loop
    /// rolls 1–3 for each pick, say 2, 3 and 1, leaving 4. The second loop then adds 1–4 to the
    /// first entry, say 3, and then 1 to the second, leaving 0.
    /// </summary>
    private void ParseRandomDropInfo(List<RewardData> dropInfos, int propTotal, int propTypeCount, string propList)
    {
        string[] idList = propList.Split('-');
        if (idList.Length == 0)
        {
            Debug.Log("随机掉落道具为空错误！" + propList);
            return;
        }
        // More picks than units cannot give each pick at least 1, so the pool is logged and
        // skipped. With 0 picks nothing is added.
        if (propTotal < propTypeCount)
        {
            Debug.Log("随机掉落道具数量设置错误！掉落总数=" + propTotal + " 需要掉落类型数量=" + propTypeCount);
            return;
        }
        if (propTypeCount <= 0)
        {
            return;
        }

        int idRemain = propTotal;
        // This is the integer share per pick, rounded down. Because each pick takes at most idVol,
        // the first loop can never overdraw propTotal.
        int idVol = (propTotal - propTotal % propTypeCount) / propTypeCount;

        List<RewardData> ret = new List<RewardData>();
        for (int i = 0; i < propTypeCount; i++)
        {
            // Unity's int Random.Range excludes the upper bound, so count is 1..idVol and idIndex
            // is any valid index. IDs are drawn with replacement, so one ID can appear in several
            // entries.
            int count = UnityEngine.Random.Range(1, idVol + 1);

            int idIndex = UnityEngine.Random.Range(0, idList.Length);

            RewardData rewardData = new RewardData();
            rewardData.CreateData(idList[idIndex], count);

            ret.Add(rewardData);
            idRemain -= count;
        }
        // Hands the leftover to the entries in order, each taking a random slice of what remains.
        // The loop stops once nothing is left, and any remainder after the last entry is not
        // added.
        for (int i = 0; i < ret.Count; i++)
        {
            if (idRemain > 0)
            {
                int randAmount = UnityEngine.Random.Range(1, idRemain + 1);

                ret[i].amount += randAmount;
                idRemain -= randAmount;
            }
            else
            {
                break;
            }
        }

        dropInfos.AddRange(ret);
    }
}
