/*
 * Describes one optional star objective for a level, configured in the Inspector, and tracks
 * progress toward it through four counters that callers fill in. Reset zeroes the counters and the
 * completion flag; DetermineCond then compares the counter that matches condStarType against its
 * configured threshold and stores the result in IsCompleted. The three kill types share one
 * comparison and differ only in their text and in what the caller counts. ToString produces the
 * Chinese objective line, picking a destroy verb instead of a kill verb for machine-type targets.
 */
using UnityEngine;
using System;

[Serializable]
public class CondStar
{
    [Tooltip("通关条件")]
    public CondStarType condStarType = CondStarType.ComboKill;
    [Tooltip("连杀指定敌人类型")]
    public RoundRoleType killType;
    /// <summary>
    /// Only affects the text; DetermineCond compares KilledCount whether or not a type filter is
    /// set.
    /// </summary>
    [Tooltip("是否指定击杀敌人类型")]
    public bool isKillSpecial;
    [Tooltip("需要杀敌人数量")]
    public int killCount;
    [Tooltip("N秒内过关")]
    public float timeCount;
    /// <summary>
    /// Threshold in percent, compared against HpPercentedCount and printed followed by %.
    /// </summary>
    [Tooltip("血量在百分之N过关")]
    public float hpPercentCount;
    /// <summary>
    /// ID passed to DataCenter to get the item's display name for ToString.
    /// </summary>
    [Tooltip("需要使用道具ID")]
    public string propID = string.Empty;
    [Tooltip("需要使用道具数量")]
    public int propCount;

    public int KilledCount
    {
        get;
        set;
    }

    public float TimedCount
    {
        get;
        set;
    }

    public float HpPercentedCount
    {
        get;
        set;
    }

    public int PropUsedCount
    {
        get;
        set;
    }

    public bool IsCompleted
    {
        get;
        set;
    }

    /// <summary>
    /// Zeroing TimedCount means a Timer objective reads as complete right after a reset until
    /// elapsed time is reported.
    /// </summary>
    public void Reset()
    {
        this.KilledCount = 0;
        this.TimedCount = 0;
        this.HpPercentedCount = 0;
        this.PropUsedCount = 0;
        this.IsCompleted = false;
    }

    public bool DetermineCond()
    {
        switch (this.condStarType)
        {
            case CondStarType.ComboKill:
            case CondStarType.NormalKill:
            case CondStarType.HeadKill:
                // With killCount 3, KilledCount 2 gives false and 3 or more gives true.
                if (this.KilledCount >= this.killCount)
                {
                    this.IsCompleted = true;
                }
                else
                {
                    this.IsCompleted = false;
                }
                break;
            case CondStarType.Timer:
                // Passes at or under the limit: timeCount 60 with 45 elapsed is complete, 60.5 is
                // not.
                if (this.TimedCount <= this.timeCount)
                {
                    this.IsCompleted = true;
                }
                else
                {
                    this.IsCompleted = false;
                }
                break;
            case CondStarType.HpPercent:
                // For example hpPercentCount 50 is met by 72 or 50, not by 49.9.
                if (this.HpPercentedCount >= this.hpPercentCount)
                {
                    this.IsCompleted = true;
                }
                else
                {
                    this.IsCompleted = false;
                }
                break;
            case CondStarType.PropUse:
                // For example propCount 2 is met once PropUsedCount reaches 2.
                if (this.PropUsedCount >= this.propCount)
                {
                    this.IsCompleted = true;
                }
                else
                {
                    this.IsCompleted = false;
                }
                break;
        }
        // A type with no case leaves the previous IsCompleted.
        return this.IsCompleted;
    }

    public override string ToString()
    {
        string str = string.Empty;
        switch (condStarType)
        {
            case CondStarType.ComboKill:
                // Machine wording is used only when a specific type is set and RoleData classifies
                // it as a machine; otherwise the plain kill verb is used.
                if (this.isKillSpecial && RoleData.IsMachine(this.killType))
                {
                    str = "连续摧毁" + KillString();
                }
                else
                {
                    str = "连杀" + KillString();
                }
                break;
            case CondStarType.NormalKill:
                if (this.isKillSpecial && RoleData.IsMachine(this.killType))
                {
                    str = "摧毁" + KillString();
                }
                else
                {
                    str = "击杀" + KillString();
                }
                break;
            case CondStarType.HeadKill:
                if (this.isKillSpecial && RoleData.IsMachine(this.killType))
                {
                    str = "爆头摧毁" + KillString();
                }
                else
                {
                    str = "爆头" + KillString();
                }
                break;
            case CondStarType.Timer:
                str = this.timeCount + "秒内过关";
                break;
            case CondStarType.HpPercent:
                str = "血量在" + this.hpPercentCount + "%以上过关";
                break;
            case CondStarType.PropUse:
                // Queries DataCenter each time the text is built.
                str = "使用" + this.propCount + "个" + DataCenter.instance.QueryNameByID(this.propID);
                break;
        }
        return str;
    }

    string KillString()
    {
        string str = string.Empty;
        // Example: isKillSpecial true, killType EnemyTank, killCount 2 gives "2辆坦克", which a
        // NormalKill objective prefixes with the destroy verb if RoleData counts tanks as
        // machines.
        if (this.isKillSpecial)
        {
            switch (this.killType)
            {
                case RoundRoleType.Identity:
                    str = "未定义";
                    break;
                case RoundRoleType.ExplodeBody:
                    str = this.killCount + "个可爆炸身体";
                    break;
                case RoundRoleType.FixedBlock:
                    str = this.killCount + "个通用固定物品";
                    break;
                case RoundRoleType.RoadBlock:
                    str = this.killCount + "个路障";
                    break;
                case RoundRoleType.OilDrum:
                    str = this.killCount + "个油桶";
                    break;
                case RoundRoleType.Player:
                    str = this.killCount + "个玩家";
                    break;
                case RoundRoleType.Hostage:
                    str = this.killCount + "个人质";
                    break;
                case RoundRoleType.EnemyVip:
                    str = this.killCount + "个VIP敌人";
                    break;
                case RoundRoleType.EnemyBoss:
                    str = this.killCount + "个BOSS(首领)";
                    break;
                case RoundRoleType.EnemyRifle:
                    str = this.killCount + "个步枪兵";
                    break;
                case RoundRoleType.EnemySnipe:
                    str = this.killCount + "个狙击手";
                    break;
                case RoundRoleType.EnemyGrenade:
                    str = this.killCount + "个手雷兵";
                    break;
                case RoundRoleType.EnemyRpg:
                    str = this.killCount + "个导弹兵";
                    break;
                case RoundRoleType.EnemyTank:
                    str = this.killCount + "辆坦克";
                    break;
                case RoundRoleType.EnemyHelicopter:
                    str = this.killCount + "架直升机";
                    break;
                case RoundRoleType.EnemyBox:
                    str = this.killCount + "个宝箱";
                    break;
            }
		}
        else
        {
            // Without a specific type the text always counts generic enemies.
            str = this.killCount + "个敌人";
        }
        return str;
    }
}
