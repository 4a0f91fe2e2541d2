/*
 * Holds pay-point data. It defines the known pay point IDs as string constants, and IsPayPoint
 * checks an ID against them. The PayCategory enum groups the product types. Each instance parses
 * one pay item from JSON: an ID and a backend ID, a name, description and price, and six reward
 * slots, each a reward ID with an amount.
 */
using UnityEngine;
using System;
using SimpleJSON;

[Serializable]
public class PayData
{
    #region 公开大写

    #region 物品分类
    /// <summary>
    /// Coin is 0 and the rest follow in order up to Prop at 4.
    /// </summary>
    public enum PayCategory
    {
        Coin=0, Diamond, Weapon, Skin, Prop,
    }
    #endregion

    #region 支付点
    /// <summary>
    /// These two constants are not among the IDs IsPayPoint accepts.
    /// </summary>
    public const string PayIDNone_Invalid = "-1";
    public const string PayIDNone_Free = "";

    public const string PayID1_Diamod500_Y500 = "2001";
    public const string PayID2_Diamod1200_Y1000 = "2002";
    public const string PayID3_Diamod2580_Y2000 = "2003";
    public const string PayID4_Diamod4350_Y2900 = "2004";
    public const string PayID5_Coin68888_Y1000 = "2005";
    public const string PayID6_Coin288888_Y2900 = "2006";
    public const string PayID7_MonthCard_Y3000 = "2007";
    public const string PayID8_OneKeyReward_Y2000 = "2008";
    public const string PayID9_Revive_Y500 = "2009";
    public const string PayID10_Newbie_Y10 = "2010";
    public const string PayID11_Super_Y2900 = "2011";
    public const string PayID12_Supply_Y2000 = "2012";
    public const string PayID13_SWeapon_Y1800 = "2013";
    public const string PayID14_SMerc_Y2500 = "2014";
    public const string PayID15_OneKeyMaxLevel_Y1800 = "2015";
    public const string PayID16_PT_Y9900 = "2016";
    public const string PayID17_Deluxe_Y12800 = "2017";
    public const string PayID18_Senior_Y5800 = "2018";

    /// <summary>
    /// Returns true only for the eighteen PayID constants listed. Any other string, including
    /// PayIDNone_Invalid, PayIDNone_Free or null, matches no case and returns false.
    /// </summary>
    public static bool IsPayPoint(string goodsID)
    {
        bool isPointID = false;
        switch (goodsID)
        {
            case PayID1_Diamod500_Y500:
            case PayID2_Diamod1200_Y1000:
            case PayID3_Diamod2580_Y2000:
            case PayID4_Diamod4350_Y2900:
            case PayID5_Coin68888_Y1000:
            case PayID6_Coin288888_Y2900:
            case PayID7_MonthCard_Y3000:
            case PayID8_OneKeyReward_Y2000:
            case PayID9_Revive_Y500:
            case PayID10_Newbie_Y10:
            case PayID11_Super_Y2900:
            case PayID12_Supply_Y2000:
            case PayID13_SWeapon_Y1800:
            case PayID14_SMerc_Y2500:
            case PayID15_OneKeyMaxLevel_Y1800:
            case PayID16_PT_Y9900:
            case PayID17_Deluxe_Y12800:
            case PayID18_Senior_Y5800:
                isPointID = true;
                break;
        }

        return isPointID;
    }
    #endregion

    #endregion

    #region 公开属性

    /// <summary>
    /// These defaults hold only until ParseData, which overwrites every ID, name, price and reward
    /// field.
    /// </summary>
    public string ID = PayID1_Diamod500_Y500;
    public string BackendID = PayID1_Diamod500_Y500;

    public string Name;
    public string Desc;
    public int Price;

    public string RewardID1 = "63002";
    public int Amount1;
    public string RewardID2 = "63002";
    public int Amount2;
    public string RewardID3 = "63002";
    public int Amount3;
    public string RewardID4 = "63002";
    public int Amount4;
    public string RewardID5 = "63002";
    public int Amount5;
    public string RewardID6 = "63002";
    public int Amount6;
    #endregion

    public PayData()
    {

    }

    /// <summary>
    /// Reads the same keys ToString prints. The six reward slots are filled in order from the
    /// RewardID and Amount key pairs.
    /// </summary>
    public void ParseData(JSONNode node)
    {
        ID = node["ID"].Value;
        BackendID = node["BackendID"].Value;
        Name = node["Name"].Value;
        Desc = node["Desc"].Value;
        Price = node["Price"].AsInt;

        RewardID1 = node["RewardID1"].Value;
        Amount1 = node["Amount1"].AsInt;
        RewardID2 = node["RewardID2"].Value;
        Amount2 = node["Amount2"].AsInt;
        RewardID3 = node["RewardID3"].Value;
        Amount3 = node["Amount3"].AsInt;
        RewardID4 = node["RewardID4"].Value;
        Amount4 = node["Amount4"].AsInt;
        RewardID5 = node["RewardID5"].Value;
        Amount5 = node["Amount5"].AsInt;
        RewardID6 = node["RewardID6"].Value;
        Amount6 = node["Amount6"].AsInt;
    }

    public override string ToString()
    {
        string report = "ID=" + ID + " BackendID=" + BackendID + " Name=" + Name + " Desc=" + Desc + " Price=" + Price + " RewardID1=" + RewardID1 + " Amount1=" + Amount1 + " RewardID2=" + RewardID2 + " Amount2=" + Amount2 + " RewardID3=" + RewardID3 + " Amount3=" + Amount3 + " RewardID4=" + RewardID4 + " Amount4=" + Amount4 + " RewardID5=" + RewardID5 + " Amount5=" + Amount5 + " RewardID6=" + RewardID6 + " Amount6=" + Amount6;
        return report;
    }
}
