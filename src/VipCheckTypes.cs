/// <summary>
/// VIP特权检查类型 / VIP privilege queried through VipCenter; the names follow the VipData fields.
/// </summary>
public enum VipCheckTypes
{
    CoinPlus1,
    ExpPlus1,
    ExpPlus2,
    FreeRevive1,
    FreeRevive2,
    FreeRevive3,
    DailyBuyEnergy,
    DailyRakeCard,
    RakeInstant,
    RakeOneKey1,
    RakeOneKey2,
    UnchartedCount,
    UnchartedPlus1,
    UnchartedPlus2,
}
