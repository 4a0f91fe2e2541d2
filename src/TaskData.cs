/*
 * Holds one task definition read from a JSON config node, together with the fixed sub-ID codes
 * that classify tasks. ParseData fills every field from the node. The Is... predicates then
 * classify the task by comparing SubID alone against those codes and never look at ID.
 * TaskDataArchive copies ID and SubID from an instance to start tracking progress on that task.
 */
using System;
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class TaskData
{
    /// <summary>
    /// Sub-ID codes are matched against SubID as exact strings, so any extra characters in the
    /// config text, such as leading zeros or spaces, would not match.
    /// </summary>
    public const string SubIDLevelNormal = "1000";
    public const string SubIDLevelHard = "1100";
    public const string SubIDLevelHell = "1200";
    public const string SubIDComboKill = "1001";

    public const string SubIDKill = "1002";
    public const string SubIDShare = "1003";
    public const string SubIDRecharge = "1004";
    public const string SubIDWeaponUp = "1005";
    public const string SubIDGateSucc = "1006";
    public const string SubIDCostDiamond = "1007";
    public const string SubIDCostCoin = "1008";

    /// <summary>
    /// The month-card and VIP entries pair a fixed task ID with a sub-ID, but the predicates below
    /// test only the sub-ID.
    /// </summary>
    public const string IDMonthCard = "92022";  // 月卡任务ID 固定
    public const string SubIDMonthCard = "1009";    // 月卡任务子ID

    public const string IDVip = "92023";    // VIP任务ID 固定
    public const string SubIDVip = "1010";  // vip任务子ID 

    public string ID;
    public string SubID;
    public string Name;
    public string Dsc;
    /// <summary>
    /// The initial value of 1 holds only for instances that never pass through ParseData, which
    /// overwrites both fields unconditionally.
    /// </summary>
    public int TaskType = 1;
    public int ExpireDay = 1;
    public int Ar;

    public string Reward1;
    public int Reward1Amount;
    public string Reward2;
    public int Reward2Amount;
    public string Reward3;
    public int Reward3Amount;
    public string Reward4;
    public int Reward4Amount;

    /// <summary>
    /// Reads each field by key name. Text fields take the node's Value, and numeric fields go
    /// through AsInt, so a missing or non-numeric entry ends up as 0 instead of keeping the field's
    /// initial value.
    /// </summary>
    public void ParseData(JSONNode node)
    {
        ID = node["ID"].Value;
        SubID = node["SubID"].Value;
        Name = node["Name"].Value;
        Dsc = node["Dsc"].Value;
        TaskType = node["TaskType"].AsInt;
        ExpireDay = node["ExpireDay"].AsInt;
        Ar = node["Ar"].AsInt;

        Reward1 = node["Reward1"].Value;
        Reward1Amount = node["Reward1Amount"].AsInt;
        Reward2 = node["Reward2"].Value;
        Reward2Amount = node["Reward2Amount"].AsInt;
        Reward3 = node["Reward3"].Value;
        Reward3Amount = node["Reward3Amount"].AsInt;
        Reward4 = node["Reward4"].Value;
        Reward4Amount = node["Reward4Amount"].AsInt;
    }

    /// <summary>
    /// True only when SubID equals SubIDMonthCard. Any other value, including null, falls through
    /// to false without throwing.
    /// </summary>
    public bool IsMonthCardTask()
    {
        var flag = false;
        switch(SubID)
        {
            case SubIDMonthCard:
                flag = true;
                break;
        }

        return flag;
    }

    public bool IsVipTask()
    {
        var flag = false;
        switch(SubID)
        {
            case SubIDVip:
                flag = true;
                break;
        }

        return flag;
    }

    /// <summary>
    /// Matches either the month-card or the VIP sub-ID, so it is true exactly when IsMonthCardTask
    /// or IsVipTask is true.
    /// </summary>
    public bool IsCompletedShowTask()
    {
        var flag = false;
        switch(SubID)
        {
            case SubIDMonthCard:
            case SubIDVip:
                flag = true;
                break;
        }

        return flag;
    }

    //logging helper function
    public override string ToString()
    {
        // Concatenates every field in declaration order, and null strings appear as empty text.
        var str = "ID=" + ID +
               " SubID=" + SubID +
               " Name=" + Name +
               " Dsc=" + Dsc +
               " TaskType=" + TaskType +
               " ExpireDay=" + ExpireDay +
               " Ar=" + Ar +
               " Reward1=" + Reward1 +
               " Reward1Amount=" + Reward1Amount +
               
               " Reward2=" + Reward2 +
               " Reward2Amount=" + Reward2Amount +

               " Reward3=" + Reward3 +
               " Reward3Amount=" + Reward3Amount +

               " Reward4=" + Reward4 +
               " Reward4Amount=" + Reward4Amount;

        return str;
    }
}
