/*
 * Shop pack definition parsed from JSON: a name, sprite, price type, pay point ID, price, and six
 * item slots, each an item ID with an amount. IsCashPay reads the price type.
 */
using UnityEngine;
using System;
using SimpleJSON;

[Serializable]
public class PackData
{
    public string ID;
    public string Name;
    public string NamePlain;
    public string Sprite;
    public int PriceType;
    public string PayID;
    public int Price;
    public string Item1;
    public int Item1Amount;
    public string Item2;
    public int Item2Amount;
    public string Item3;
    public int Item3Amount;
    public string Item4;
    public int Item4Amount;
    public string Item5;
    public int Item5Amount;
    public string Item6;
    public int Item6Amount;

    public PackData()
    {
    }

    public void ParseData(JSONNode node)
    {
        ID = node["ID"].Value;
        Name = node["Name"].Value;
        NamePlain = node["NamePlain"].Value;
        Sprite = node["Sprite"].Value;
        PriceType = node["PriceType"].AsInt;
        PayID = node["PayID"].Value;
        Price = node["Price"].AsInt;
        Item1 = node["Item1"].Value;
        Item1Amount = node["Item1Amount"].AsInt;
        Item2 = node["Item2"].Value;
        Item2Amount = node["Item2Amount"].AsInt;
        Item3 = node["Item3"].Value;
        Item3Amount = node["Item3Amount"].AsInt;
        Item4 = node["Item4"].Value;
        Item4Amount = node["Item4Amount"].AsInt;
        Item5 = node["Item5"].Value;
        Item5Amount = node["Item5Amount"].AsInt;
        Item6 = node["Item6"].Value;
        Item6Amount = node["Item6Amount"].AsInt;
    }

    // 商城支付类型
    public bool IsCashPay()
    {
        if (PriceType == 0)
        {
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        string report = "ID=" + ID + " Name=" + Name + " NamePlain=" + NamePlain + " Sprite=" + Sprite + " PriceType=" + PriceType + " PayID=" + PayID + " Price=" + Price + " Item1=" + Item1 + " Item1Amount=" + Item1Amount + " Item2=" + Item2 + " Item2Amount=" + Item2Amount + " Item3=" + Item3 + " Item3Amount=" + Item3Amount + " Item4=" + Item4 + " Item4Amount=" + Item4Amount + " Item5=" + Item5 + " Item5Amount=" + Item5Amount + " Item6=" + Item6 + " Item6Amount=" + Item6Amount;
        return report;
    }
}
