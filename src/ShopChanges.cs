/// <summary>
/// 商店变化 / What was bought in the shop (DataCenter.ChangeShop).
/// </summary>
public enum ShopChanges
{
    All,
    WeaponBuy,
    SkinBuy,
    MercBuy,
}
