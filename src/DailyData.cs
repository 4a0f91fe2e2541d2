using SimpleJSON;

/// <summary>
/// 每日礼包设定，按周和天索引
/// Daily gift of one day, keyed by Week and Day. Vip is the VIP level that multiplies the reward
/// by Double + 1.
/// </summary>
[System.Serializable]
public class DailyData
{
    public DailyKey dataKey = new DailyKey();

    public string RewardType = string.Empty;
    public int Amount;
    public int Vip;
    public int Double;

    public DailyData()
    {
    }

    public void ParseData(JSONNode node)
    {
        dataKey.Week = node["Week"].AsInt;
        dataKey.Day = node["Day"].AsInt;

        RewardType = node["RewardType"].Value;
        Amount = node["Amount"].AsInt;
        Vip = node["Vip"].AsInt;
        Double = node["Double"].AsInt;
    }

    public override string ToString()
    {
        string str = dataKey.ToString();
        str += " RewardType=" + RewardType + " Amount=" + Amount + " Vip=" + Vip + " Double=" + Double;
        return str;
    }
}
