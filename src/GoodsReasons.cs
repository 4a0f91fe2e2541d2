/// <summary>
/// 获得物品原因 / Why goods were added (DataCenter.AddGoods), reported to analytics.
/// </summary>
public enum GoodsReasons
{
    /// <summary>
    /// Members take implicit values from zero in the order listed, so adding, removing or moving
    /// one shifts the number of every member after it.
    /// </summary>
    BattleKillReward,
    ChooseCardReward,
    CostCashBuyDiamond,
    CostCashBuyMagic,
    CostCashBuyPack,
    CostCashBuyPoster,
    CostCashOneKeyMax,
    CostCashRevive,
    CostCoinBuy,
    CostDiamondBuy,
    CostDiamondBuyPack,
    DailyRewardFree,
    DailyRewardMonthCard,
    DailyRewardVip,
    DungeonReward,
    FragmentExchange,
    GateReward,
    GateRewardRake,
    LotteryRewardAdv,
    LotteryRewardSingle,
    OneTimeRewardVip,
    RedeemReward,
    SellWeapon,
    TaskReward,
    UnchartedReward,
}
