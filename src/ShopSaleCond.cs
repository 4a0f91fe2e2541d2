/// <summary>
/// 商店出售条件 / When a shop weapon is on sale; the shop table codes 0 None, 1 SaleOwner, 2 SaleLevel.
/// </summary>
public enum ShopSaleCond
{
    None = 0,       // 一直出售
    SaleOwner = 1,  // 拥有后出售
    SaleLevel = 2,  // 角色等级达到后出售
}
