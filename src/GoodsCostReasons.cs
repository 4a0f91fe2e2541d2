/// <summary>
/// 消耗物品原因 / Why goods were spent (DataCenter.CostGoods), reported to analytics.
/// </summary>
public enum GoodsCostReasons
{
    Battle,
    StartBattle,
    ContinueDungeon,
    CoinBuy,
    EnergyBuy,
    PropBuy,
    PackBuy,
    ShopBuy,
    EquipLevelUp,
    WeaponLevelUp,
    WeaponStarUp,
    MercLevelUp,
    FragmentExchange,
    LotterySingle,
    LotteryAdv,
    RakeLevel,
}
