/// <summary>
/// One row of VIP level configuration: price, daily limits, percentage bonuses, feature flags and
/// up to four gifts. ParseData fills it from JSON, and DataCenter looks it up by level.
/// </summary>
[System.Serializable]
public class VipData {

    public int Level;
    public int Price;
    public int DailyBuyEnergy;
    public int DailyRakeCard;
    /// <summary>
    /// ExpPlus1 and CoinPlus1 are percentages; VipCenter adds inAmount * value / 100, floored, to
    /// the base amount.
    /// </summary>
    public int ExpPlus1;
    public int CoinPlus1;
    /// <summary>
    /// UnchartedCount is a flat amount added by VipCenter, not a percentage.
    /// </summary>
    public int UnchartedCount;
    public int UnchartedPlus1;
    public int UnchartedPlus2;
    public bool RakeOneKey1;
    public int ExpPlus2;
    public bool RakeInstant;
    public int ReviveCount1;
    public bool RakeOneKey2;
    public int ReviveCount2;
    /// <summary>
    /// Each gift ID pairs with the GiftAmount field of the same number.
    /// </summary>
    public string GiftID1;
    public int GiftAmount1;
    public string GiftID2;
    public int GiftAmount2;
    public string GiftID3;
    public int GiftAmount3;
    public string GiftID4;
    public int GiftAmount4;

    public VipData()
    {

    }

    public void ParseData(SimpleJSON.JSONNode node)
    {
        Level = node["Level"].AsInt;
        Price = node["Price"].AsInt;
        DailyBuyEnergy = node["DailyBuyEnergy"].AsInt;
        DailyRakeCard = node["DailyRakeCard"].AsInt;
        ExpPlus1 = node["ExpPlus1"].AsInt;
        CoinPlus1 = node["CoinPlus1"].AsInt;
        UnchartedCount = node["UnchartedCount"].AsInt;
        UnchartedPlus1 = node["UnchartedPlus1"].AsInt;
        UnchartedPlus2 = node["UnchartedPlus2"].AsInt;
        RakeOneKey1 = node["RakeOneKey1"].AsBool;
        ExpPlus2 = node["ExpPlus2"].AsInt;
        RakeInstant = node["RakeInstant"].AsBool;
        ReviveCount1 = node["ReviveCount1"].AsInt;
        RakeOneKey2 = node["RakeOneKey2"].AsBool;
        ReviveCount2 = node["ReviveCount2"].AsInt;
        GiftID1 = node["GiftID1"].Value;
        GiftAmount1 = node["GiftAmount1"].AsInt;
        GiftID2 = node["GiftID2"].Value;
        GiftAmount2 = node["GiftAmount2"].AsInt;
        GiftID3 = node["GiftID3"].Value;
        GiftAmount3 = node["GiftAmount3"].AsInt;
        GiftID4 = node["GiftID4"].Value;
        GiftAmount4 = node["GiftAmount4"].AsInt;
    }

    /// <summary>
    /// Checks exactly the level passed, not the one after it, so a caller wanting the next level
    /// passes the current level + 1.
    /// </summary>
    public static bool HasNextLevel(int level)
    {
        VipData nextVipData = DataCenter.instance.GetVipData(level);
        if(nextVipData == null)
        {
            return false;
        }

        return true;
    }

    public override string ToString()
    {
        string str = "Level=" + Level + " Price=" + Price + " DailyBuyEnergy=" + DailyBuyEnergy + " DailyRakeCard=" + DailyRakeCard + " ExpPlus1=" + ExpPlus1 + " CoinPlus1=" + CoinPlus1 + " UnchartedCount=" + UnchartedCount + " UnchartedPlus1=" + UnchartedPlus1 + " UnchartedPlus2=" + UnchartedPlus2 + " RakeOneKey1=" + RakeOneKey1 + " ExpPlus2=" + ExpPlus2 + " RakeInstant=" + RakeInstant + " ReviveCount1=" + ReviveCount1 + " RakeOneKey2=" + RakeOneKey2 + " ReviveCount2=" + ReviveCount2 + " GiftID1=" + GiftID1 + " GiftAmount1=" + GiftAmount1 + " GiftID2=" + GiftID2 + " GiftAmount2=" + GiftAmount2 + " GiftID3=" + GiftID3 + " GiftAmount3=" + GiftAmount3 + " GiftID4=" + GiftID4 + " GiftAmount4=" + GiftAmount4;
        return str;
    }
}
