/*
 * Holds the saved lottery counters: the single and advanced draw counts, a SingleTime integer and
 * the AdvCountPotS tally. JsonNode writes all four as strings, and ParseData reads them back with
 * AsInt under the same keys. The values therefore round-trip, and a missing key restores as 0.
 */
using System;
using SimpleJSON;

[Serializable]
public class LotteryDataArchive
{
    // 每日一次免费 / 每日一次普通

    // 免费的次数
    public int SingleCount;
    public int SingleTime;
    
    // 高级的次数
    public int AdvCount;

    // 高级从开始计数以来抽到精英的次数
    public int AdvCountPotS;

    public LotteryDataArchive()
    {
    }

    public SimpleJSON.JSONNode JsonNode()
    {
        JSONClass node = new JSONClass();
        node["SingleCount"] = SingleCount.ToString();
        node["SingleTime"] = SingleTime.ToString();
        node["AdvCount"] = AdvCount.ToString();
		node["AdvCountPotS"] = AdvCountPotS.ToString();
		return node;
    }

    public void ParseData(SimpleJSON.JSONNode node)
    {
        SingleCount = node["SingleCount"].AsInt;
        SingleTime = node["SingleTime"].AsInt;
        AdvCount = node["AdvCount"].AsInt;
        AdvCountPotS = node["AdvCountPotS"].AsInt;
    }

    public override string ToString()
    {
        string result = " SingleCount=" + SingleCount + 
            " SingleTime=" + SingleTime + 
            " AdvCount=" + AdvCount + 
            " AdvCountPotS=" + AdvCountPotS;
        return result;
    }
}
