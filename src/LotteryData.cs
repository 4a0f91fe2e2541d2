/*
 * Holds the configuration for one lottery type, loaded from a SimpleJSON node: price and discount,
 * the item granted on purchase, a first gift item and a pool rate. ParseData converts the numeric
 * LotteryType code into the LotteryTypes enum. IsSingle and IsAdv let callers branch on that enum
 * without comparing it themselves.
 */
using System;
using SimpleJSON;

[Serializable]
public class LotteryData
{
    public string ID;

    public LotteryTypes LotteryType;

    //抽奖
    public string Name;

    // 时限
    public int Time;

    // 价格类型
    public string PriceType;
    // 价格数量
    public int Price;
    // 折扣信息
    public float Discount;

    // 购买获得的道具ID
    public string BuyPropsID;
    // 购买获得的道具数量
    public int BuyPropsAmount;

    public string FirstGiftID;
    public int FirstGiftAmount;

    //第一个奖池精英概率
    public int PotRate1;

    public LotteryData()
    {
    }

    public void ParseData(SimpleJSON.JSONNode node)
    {
        ID = node["ID"].Value;
        // Only code 1 yields Single. Code 2, any other number and a missing key (read as 0) all
        // yield Advanced.
        switch(node["LotteryType"].AsInt)
        {
            case 1:
                LotteryType = LotteryTypes.Single;
                break;
            case 2:
            default:
                LotteryType = LotteryTypes.Advanced;
                break;
        }
        Name = node["Name"].Value;
        Time = node["Time"].AsInt;

        PriceType = node["PriceType"].Value;
        Price = node["Price"].AsInt;
        // Discount is read as a float, so a missing key gives 0.
        Discount = node["Discount"].AsFloat; 

        BuyPropsID = node["BuyPropsID"].Value;
        BuyPropsAmount = node["BuyPropsAmount"].AsInt;

        FirstGiftID = node["FirstGiftID"].Value;
        FirstGiftAmount = node["FirstGiftAmount"].AsInt;

        PotRate1 = node["PotRate1"].AsInt;

    }

    public override string ToString()
    {
        string result = "ID=" + ID +
            " LotteryType=" + LotteryType +
            " Name=" + Name +
            " Time=" + Time +
            " PriceType=" + PriceType + 
            " Price=" + Price +
            " Discount=" + Discount +
            " BuyPropsID=" + BuyPropsID +
            " BuyPropsAmount=" + BuyPropsAmount +
            " FirstGiftID=" + FirstGiftID +
            " FirstGiftAmount=" + FirstGiftAmount +
            " PotRate1=" + PotRate1;
		return result;
    }

    /// <summary>
    /// Both checks compare against the enum set in ParseData, and after ParseData exactly one of
    /// IsSingle and IsAdv is true.
    /// </summary>
    public bool IsSingle()
    {
        if (LotteryType == LotteryTypes.Single)
            return true;
        return false;
    }

    public bool IsAdv()
    {
        if (LotteryType == LotteryTypes.Advanced)
            return true;
        return false;
    }
}
