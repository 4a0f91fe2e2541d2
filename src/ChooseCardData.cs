/*
 * Holds one choose-card reward row read from a JSON table. ParseData copies each field from the
 * node key of the same name, taking prop IDs through Value and amounts through AsInt. ToString
 * prints a short summary for logs. The class has no other logic. Each prop ID pairs with the
 * amount field next to it, so change the two together.
 */
using SimpleJSON;

/// <summary>
/// 过关抽卡设定
/// One choose-card row: the reward of the picked card (Draw, or Vip for the VIP card), the reward
/// shown on the VIP card when a normal card is picked (NoVip), and six fill rewards for the rest.
/// </summary>
[System.Serializable]
public class ChooseCardData
{
    public string ID = string.Empty;

    public string DrawPropID = string.Empty;
    public int DrawAmount;
    public string VipPropID = string.Empty;
    public int VipAmount;
    public string NoVipPropID = string.Empty;
    public int NoVipAmount;

    public string FillPropID1 = string.Empty;
    public int FillAmount1;
    public string FillPropID2 = string.Empty;
    public int FillAmount2;
    public string FillPropID3 = string.Empty;
    public int FillAmount3;
    public string FillPropID4 = string.Empty;
    public int FillAmount4;
    public string FillPropID5 = string.Empty;
    public int FillAmount5;
    public string FillPropID6 = string.Empty;
    public int FillAmount6;

    public ChooseCardData()
    {
    }

    /// <summary>
    /// Overwrites every field on each call, so reusing an instance for a new row keeps nothing of
    /// the old one. No field is checked for a missing or malformed entry.
    /// </summary>
    public void ParseData(JSONNode node)
    {
        ID = node["ID"].Value;

        DrawPropID = node["DrawPropID"].Value;
        DrawAmount = node["DrawAmount"].AsInt;
        VipPropID = node["VipPropID"].Value;
        VipAmount = node["VipAmount"].AsInt;
        NoVipPropID = node["NoVipPropID"].Value;
        NoVipAmount = node["NoVipAmount"].AsInt;

        FillPropID1 = node["FillPropID1"].Value;
        FillAmount1 = node["FillAmount1"].AsInt;
        FillPropID2 = node["FillPropID2"].Value;
        FillAmount2 = node["FillAmount2"].AsInt;
        FillPropID3 = node["FillPropID3"].Value;
        FillAmount3 = node["FillAmount3"].AsInt;
        FillPropID4 = node["FillPropID4"].Value;
        FillAmount4 = node["FillAmount4"].AsInt;
        FillPropID5 = node["FillPropID5"].Value;
        FillAmount5 = node["FillAmount5"].AsInt;
        FillPropID6 = node["FillPropID6"].Value;
        FillAmount6 = node["FillAmount6"].AsInt;
    }

    /// <summary>
    /// Prints only the ID and the draw, VIP and no-VIP pairs; the six fill rewards are left out.
    /// </summary>
    public override string ToString()
    {
        return "ID=" + ID + " DrawPropID=" + DrawPropID + " DrawAmount=" + DrawAmount +
            " VipPropID=" + VipPropID + " VipAmount=" + VipAmount +
            " NoVipPropID=" + NoVipPropID + " NoVipAmount=" + NoVipAmount;
    }
}
