/*
 * A single shared entry point for VIP benefits. The query methods scale amounts by percentages, or
 * add flat counts, taken from the VIP data DataCenter returns by default. CheckEnable, CostEnable
 * and QueryLeftAmount compare or update the player's daily usage counters in
 * PlayerArchive.RoleVipData against that same data. Checking and spending are separate calls, and
 * CostEnable itself does not consult the limits.
 */
using UnityEngine;

public class VipCenter {

    /// <summary>
    /// The instance is created on first access and reused afterwards.
    /// </summary>
    public static VipCenter instance {
        get {
            if (_instance == null)
            {
                _instance = new VipCenter();
            }
            return _instance;
        }
    }

    public int QueryEnhanceExpPlus1(int inAmount)
    {
        return QueryEnhanceAmount(VipCheckTypes.ExpPlus1, inAmount);
    }

    public int QueryEnhanceCoinPlus1(int inAmount)
    {
        return QueryEnhanceAmount(VipCheckTypes.CoinPlus1, inAmount);
    }

    public int QueryEnhanceExpPlus2(int inAmount)
    {
        return QueryEnhanceAmount(VipCheckTypes.ExpPlus2, inAmount);
    }

    public int QueryEnhanceUnchartedCount(int inAmount)
    {
        return QueryEnhanceAmount(VipCheckTypes.UnchartedCount, inAmount);
    }

    public int QueryEnhanceUnchartedPlus1(int inAmount)
    {
        return QueryEnhanceAmount(VipCheckTypes.UnchartedPlus1, inAmount);
    }

    public int QueryEnhanceUnchartedPlus2(int inAmount)
    {
        return QueryEnhanceAmount(VipCheckTypes.UnchartedPlus2, inAmount);
    }

    /// <summary>
    /// Percentage types add floor(inAmount * percent / 100) to the input. For example, 250 with
    /// ExpPlus1 of 15 gives 37.5, floored to 37, so the result is 287. UnchartedCount adds a flat
    /// count, and any other type returns the input unchanged.
    /// </summary>
    int QueryEnhanceAmount(VipCheckTypes checkType, int inAmount)
    {
        int outAmount = inAmount;
        VipData vipData = DataCenter.instance.GetDefaultVipData();

        switch (checkType)
        {
            case VipCheckTypes.ExpPlus1:
                outAmount = inAmount + Mathf.FloorToInt(inAmount * vipData.ExpPlus1 / 100f);
                break;
            case VipCheckTypes.CoinPlus1:
                outAmount = inAmount + Mathf.FloorToInt(inAmount * vipData.CoinPlus1 / 100f);
                break;
            case VipCheckTypes.ExpPlus2:
                outAmount = inAmount + Mathf.FloorToInt(inAmount * vipData.ExpPlus2 / 100f);
                break;
            case VipCheckTypes.UnchartedCount:
                outAmount = inAmount + vipData.UnchartedCount;
                break;
            case VipCheckTypes.UnchartedPlus1:
                outAmount = inAmount + Mathf.FloorToInt(inAmount * vipData.UnchartedPlus1 / 100f);
                break;
            case VipCheckTypes.UnchartedPlus2:
                outAmount = inAmount + Mathf.FloorToInt(inAmount * vipData.UnchartedPlus2 / 100f);
                break;
            default:
                break;
        }

        return outAmount;
    }

    /// <summary>
    /// Counter types are enabled while today's usage is below the daily limit; for example, a limit
    /// of 3 with 3 used gives false. Flag types return the flag directly, and every other type
    /// gives false.
    /// </summary>
    public bool CheckEnable(VipCheckTypes checkType)
    {
        VipDataArchive vipDataArchive = DataCenter.instance.PlayerArchive.RoleVipData;
        VipData vipData = DataCenter.instance.GetDefaultVipData();

        switch (checkType)
        {
            case VipCheckTypes.DailyBuyEnergy:
                return vipData.DailyBuyEnergy > vipDataArchive.TodayBuyEnergy;
            case VipCheckTypes.DailyRakeCard:
                return vipData.DailyRakeCard > vipDataArchive.TodayRakeCard;
            case VipCheckTypes.RakeOneKey1:
                return vipData.RakeOneKey1;
            case VipCheckTypes.RakeOneKey2:
                return vipData.RakeOneKey2;
            case VipCheckTypes.RakeInstant:
                return vipData.RakeInstant;
            case VipCheckTypes.FreeRevive1:
                return vipData.ReviveCount1 > vipDataArchive.TodayRevive1;
            case VipCheckTypes.FreeRevive2:
                return vipData.ReviveCount2 > vipDataArchive.TodayRevive2;
            default:
                break;
        }

        return false;
    }

    public void CostEnable(VipCheckTypes checkType)
    {
        CostEnable(checkType, 1);
    }

    /// <summary>
    /// Increments today's counter for the four counter types only, without comparing against the
    /// limit; other types are ignored.
    /// </summary>
    public void CostEnable(VipCheckTypes checkType, int amount)
    {
        VipDataArchive vipDataArchive = DataCenter.instance.PlayerArchive.RoleVipData;
        switch (checkType)
        {
            case VipCheckTypes.DailyBuyEnergy:
                vipDataArchive.TodayBuyEnergy += amount;
                break;
            case VipCheckTypes.DailyRakeCard:
                vipDataArchive.TodayRakeCard += amount;
                break;
            case VipCheckTypes.FreeRevive1:
                vipDataArchive.TodayRevive1 += amount;
                break;
            case VipCheckTypes.FreeRevive2:
                vipDataArchive.TodayRevive2 += amount;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the limit minus today's usage; for example, ReviveCount1 of 2 with 1 used leaves 1.
    /// Types without a counter report 0.
    /// </summary>
    public int QueryLeftAmount(VipCheckTypes checkType)
    {
        int leftAmount = 0;
        VipDataArchive vipDataArchive = DataCenter.instance.PlayerArchive.RoleVipData;
        VipData vipData = DataCenter.instance.GetDefaultVipData();
        switch (checkType)
        {
            case VipCheckTypes.DailyBuyEnergy:
                leftAmount = vipData.DailyBuyEnergy - vipDataArchive.TodayBuyEnergy;
                break;
            case VipCheckTypes.DailyRakeCard:
                leftAmount = vipData.DailyRakeCard - vipDataArchive.TodayRakeCard;
                break;
            case VipCheckTypes.FreeRevive1:
                leftAmount = vipData.ReviveCount1 - vipDataArchive.TodayRevive1;
                break;
            case VipCheckTypes.FreeRevive2:
                leftAmount = vipData.ReviveCount2 - vipDataArchive.TodayRevive2;
                break;
            default:
                break;
        }

        return leftAmount;
    }

    static VipCenter _instance = null;
}
