/*
 * Stores the player's month-card progress: purchases, total draws and draws today. It round-trips
 * through JSON, and ResetDaily clears the daily count. Remaining days and the progress text are
 * derived from DurationDays in DataCenter.MonthCard.
 */
using UnityEngine;
using System;
using SimpleJSON;

[Serializable]
public class MonthCardDataArchive
{
    #region 公开属性
    public int RechargeCount;
    public int DrawCount;
    public int TodayDrawCount;
    #endregion

    public MonthCardDataArchive()
    {
    }

    public JSONNode JsonNode()
    {
        JSONClass node = new JSONClass();

        node["RechargeCount"] = RechargeCount.ToString();
        node["DrawCount"] = DrawCount.ToString();
        node["TodayDrawCount"] = TodayDrawCount.ToString();

        return node;
    }

    public void ParseData(JSONNode node)
    {
        RechargeCount = node["RechargeCount"].AsInt;
        DrawCount = node["DrawCount"].AsInt;
        TodayDrawCount = node["TodayDrawCount"].AsInt;
    }

    // 每日清理状态
    public void ResetDaily()
    {
        TodayDrawCount = 0;
    }

    // 是否有月卡花钻
    public bool HasMonthReward()
    {
        return TodayDrawCount == 0 && MonthDayLeft() > 0;
    }

    // 剩余天数
    public int MonthDayLeft()
    {
        MonthCardData data = DataCenter.instance.MonthCard;
        // Each purchase adds DurationDays, and each draw uses one. Example: 30 days, 2 purchases
        // and 45 draws leave 60 - 45 = 15. A negative result is clamped to 0.
        int totalLeft = data.DurationDays * RechargeCount - DrawCount;
        if (totalLeft <= 0)
        {
            totalLeft = 0;
        }

        return totalLeft;
    }

    // 今日领取进度 返回(1/2)
    public string DrawProgressString()
    {
        MonthCardData data = DataCenter.instance.MonthCard;
        // Example with 30 days, 2 purchases and 45 draws: 45 % 30 + 1 = 16, 45 / 30 = 1, and (30 -
        // 1) * 2 = 58, giving "(16/58)".
        int drawCount = (DrawCount % data.DurationDays) + 1;
        int currentMonth = DrawCount / data.DurationDays;

        int totalAmount = (data.DurationDays - currentMonth) * RechargeCount;

        return "("+drawCount+"/"+totalAmount+")";
    }

    public override string ToString()
    {
        string report = "RechargeCount=" + RechargeCount + " DrawCount=" + DrawCount + " TodayDrawCount=" + TodayDrawCount;
        return report;
    }
}
