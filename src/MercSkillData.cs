/*
 * Parses one mercenary skill row from JSON: its ID, whether it is passive or active, its target
 * group, cooldown, a trigger condition with one parameter, an effect with three parameters, and
 * description and icon strings.
 */
using UnityEngine;
using System;
using SimpleJSON;

[Serializable]
public class MercSkillData
{
    #region 公开属性
    /// <summary>
    /// The explicit values 0 and 1 are the integers ParseData expects in the "Type" field.
    /// </summary>
    public enum SkillAttackType
    {
        Passive=0, // 被动
        Driving=1, // 主动
    }

    public enum SkillTargetType
    {
        /// <summary>
        /// All is 0 and the rest follow in order up to FriendShip at 4, matching the "Target"
        /// integers in ParseData.
        /// </summary>
        All = 0, Enemy, Merc, Player, FriendShip,
    }

    public string ID = string.Empty;
    public SkillAttackType Type;
    public SkillTargetType Target;
    public string SkillDes = string.Empty;
    public string Icon = string.Empty;
    public int CD;

    public int CondID;
    public int CondParam;

    public int EffectID;
    public int EffectParam1;
    public int EffectParam2;
    public int EffectParam3;
    #endregion

    public MercSkillData()
    {
    }

    public void ParseData(JSONNode node)
    {
        ID = node["ID"].Value;

        int type = node["Type"].AsInt;
        // Any value other than 0 or 1 falls back to Passive.
        switch (type)
        {
            case 0: Type = SkillAttackType.Passive; break;
            case 1: Type = SkillAttackType.Driving; break;

            default:
                Type = SkillAttackType.Passive; break;
        }

        int target = node["Target"].AsInt;
        // Any value outside 0 to 4 falls back to All.
        switch (target)
        {
            case 0: Target = SkillTargetType.All; break;
            case 1: Target = SkillTargetType.Enemy; break;
            case 2: Target = SkillTargetType.Merc; break;
            case 3: Target = SkillTargetType.Player; break;
            case 4: Target = SkillTargetType.FriendShip; break;

            default:
                Target = SkillTargetType.All; break;
        }

        CD = node["CD"].AsInt;
        CondID = node["CondID"].AsInt;
        CondParam = node["CondParam"].AsInt;
        EffectID = node["EffectID"].AsInt;
        EffectParam1 = node["EffectParam1"].AsInt;
        EffectParam2 = node["EffectParam2"].AsInt;
        EffectParam3 = node["EffectParam3"].AsInt;

        SkillDes = node["SkillDes"].Value;
        Icon = node["Icon"].Value;
    }

    public override string ToString()
    {
        string report = " ID=" + ID + " Type=" + Type + " Target=" + Target + " CD=" + CD + " CondID=" + CondID + " CondParam=" + CondParam + " EffectID=" + EffectID + " EffectParam1=" + EffectParam1 + " EffectParam2=" + EffectParam2 + " EffectParam3=" + EffectParam3 + " SkillDes=" + SkillDes + " Icon=" + Icon;
        return report;
    }
}
