/*
 * Static month-card configuration parsed from JSON: how many days one purchase lasts and up to
 * four gift IDs with amounts. MonthCardDataArchive reads DurationDays through
 * DataCenter.MonthCard.
 */
using UnityEngine;
using System;
using SimpleJSON;

[Serializable]
public class MonthCardData
{
    #region 公开属性
    public int DurationDays;
    public string GiftID1;
    public int GiftAmount1;
    public string GiftID2;
    public int GiftAmount2;
    public string GiftID3;
    public int GiftAmount3;
    public string GiftID4;
    public int GiftAmount4;
    #endregion

    public MonthCardData()
    {
    }

    public void ParseData(JSONNode node)
    {
        DurationDays = node["DurationDays"].AsInt;
        GiftID1 = node["GiftID1"].Value;
        GiftAmount1 = node["GiftAmount1"].AsInt;
        GiftID2 = node["GiftID2"].Value;
        GiftAmount2 = node["GiftAmount2"].AsInt;
        GiftID3 = node["GiftID3"].Value;
        GiftAmount3 = node["GiftAmount3"].AsInt;
        GiftID4 = node["GiftID4"].Value;
        GiftAmount4 = node["GiftAmount4"].AsInt;
    }

    public override string ToString()
    {
        string report = "DurationDays=" + DurationDays + " GiftID1=" + GiftID1 + " GiftAmount1=" + GiftAmount1 + " GiftID2=" + GiftID2 + " GiftAmount2=" + GiftAmount2 + " GiftID3=" + GiftID3 + " GiftAmount3=" + GiftAmount3 + " GiftID4=" + GiftID4 + " GiftAmount4=" + GiftAmount4;
        return report;
    }
}
