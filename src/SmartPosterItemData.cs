/*
 * Describes one main-screen promotional poster: which poster it is, its payment ID, whether it is
 * free, its skin index and the IsExtPay flag. QueryPosterID turns one cloud order string into a
 * poster ID. CreateData turns a poster ID plus skin into a filled item through UpdatePosterData,
 * whose switch sets PayID and both flags from the poster ID alone.
 */
using UnityEngine;
using System;

/// <summary>
/// 主界面海报活动项目数据
/// </summary>
[System.Serializable]
public class SmartPosterItemData
{
    /// <summary>
    /// 海报内部ID
    /// 决定标题和内容
    /// </summary>
    public SmartPosterItemIDs PosterID;

    /// <summary>
    /// 海报支付ID
    /// 通信时需要
    /// </summary>
    public string PayID { get; set; }

    /// <summary>
    /// 金额确认按钮是否可见
    /// True-可点击关闭
    /// 主要用于一般促销方案
    /// </summary>
    public bool IsFree { get; set; }

    /// <summary>
    /// 使用国内外皮肤
    /// 0-国内皮肤
    /// 1-国外皮肤
    /// </summary>
    public int Skin { get; set; }

    /// <summary>
    /// Set to true only for PayID16_PT, PayID17_Deluxe and PayID18_Senior; every other poster
    /// leaves it false.
    /// </summary>
    public bool IsExtPay { get; set; }

    /// <summary>
    /// 生成海报项目数据
    /// </summary>
    /// <param name="pid">Pid.</param>
    public static SmartPosterItemData CreateData(SmartPosterItemIDs pid, int skin)
    {
        // Wraps the private UpdatePosterData so callers get a fully set item in one call.
        SmartPosterItemData localData = new SmartPosterItemData();
        localData.UpdatePosterData(pid, skin);
        return localData;
    }

    /// <summary>
    /// 记录
    /// </summary>
    /// <param name="pid">Pid.</param>
    /// <param name="skin">Skin.</param>
    private void UpdatePosterData(SmartPosterItemIDs pid, int skin)
    {
        PosterID = pid;
        Skin = skin;

        // Both flags are reset first, so every call derives them from the poster ID alone and only
        // the matching cases turn them on.
        IsFree = false;
        IsExtPay = false;
        switch (PosterID)
        {
            case SmartPosterItemIDs.PayID3_Diamod2580:
                PayID = "2003";
                break;
            case SmartPosterItemIDs.PayID4_Diamod4350:
                PayID = "2004";
                break;
            case SmartPosterItemIDs.PayID6_Coin288888:
                PayID = "2006";
                break;
            case SmartPosterItemIDs.PayID7_MonthCard:
                PayID = "2007";
                break;
            case SmartPosterItemIDs.PayID10_Newbie:
                PayID = "2010";
                break;
            case SmartPosterItemIDs.PayID11_Super:
                PayID = "2011";
                break;
            case SmartPosterItemIDs.PayID12_Supply:
                PayID = "2012";
                break;
            case SmartPosterItemIDs.PayID13_SWeapon:
                PayID = "2013";
                break;
            case SmartPosterItemIDs.PayID14_SMerc:
                PayID = "2014";
                break;
            case SmartPosterItemIDs.PayID16_PT:
                PayID = "2016";
                IsExtPay = true;
                break;
            case SmartPosterItemIDs.PayID17_Deluxe:
                PayID = "2017";
                IsExtPay = true;
                break;
            case SmartPosterItemIDs.PayID18_Senior:
                PayID = "2018";
                IsExtPay = true;
                break;
            case SmartPosterItemIDs.PayIDNone_Free:
                // The free poster gets an empty PayID and is the only case that sets IsFree.
                PayID = string.Empty;
                IsFree = true;
                break;
            default:
                // Any poster ID without its own case, PayIDNone_Invalid included, gets the PayID
                // "-1".
                PayID = "-1";
                break;
        }
    }

    /// <summary>
    /// 根据云控指令
    /// 识别海报ID
    /// </summary>
    /// <returns>The post er I.</returns>
    /// <param name="cloudOrder">Cloud order.</param>
    public static SmartPosterItemIDs QueryPosterID(string cloudOrder)
    {
        // Order strings "1" to "12" map one-to-one onto the twelve paid posters, in the same order
        // as UpdatePosterData's cases. Anything else, such as "13" or an empty string, yields
        // PayIDNone_Invalid, and no order string produces the free poster.
        SmartPosterItemIDs posterID = SmartPosterItemIDs.PayIDNone_Invalid;
        switch (cloudOrder)
        {
            case "1":
                posterID = SmartPosterItemIDs.PayID3_Diamod2580;
                break;
            case "2":
                posterID = SmartPosterItemIDs.PayID4_Diamod4350;
                break;
            case "3":
                posterID = SmartPosterItemIDs.PayID6_Coin288888;
                break;
            case "4":
                posterID = SmartPosterItemIDs.PayID7_MonthCard;
                break;
            case "5":
                posterID = SmartPosterItemIDs.PayID10_Newbie;
                break;
            case "6":
                posterID = SmartPosterItemIDs.PayID11_Super;
                break;
            case "7":
                posterID = SmartPosterItemIDs.PayID12_Supply;
                break;
            case "8":
                posterID = SmartPosterItemIDs.PayID13_SWeapon;
                break;
            case "9":
                posterID = SmartPosterItemIDs.PayID14_SMerc;
                break;
            case "10":
                posterID = SmartPosterItemIDs.PayID16_PT;
                break;
            case "11":
                posterID = SmartPosterItemIDs.PayID17_Deluxe;
                break;
            case "12":
                posterID = SmartPosterItemIDs.PayID18_Senior;
                break;
            default:
                posterID = SmartPosterItemIDs.PayIDNone_Invalid;
                break;
        }
        return posterID;
    }

    public override string ToString()
    {
        // IsFree is logged under the label BtnCloseEnable, and IsExtPay is left out.
        string strLog = "PosterID="+PosterID +
            " PayID=" + PayID + 
            " BtnCloseEnable=" + IsFree +
            " Skin=" + Skin;

        return strLog;
    }
}
