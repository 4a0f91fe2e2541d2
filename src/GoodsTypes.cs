/// <summary>
/// 物品种类 / Kind of goods an ID stands for (DataCenter.QueryGoodsInfo).
/// </summary>
public enum GoodsTypes
{
    Unknown,
    Prop,
    Weapon,
    WeaponFragment,
    Skin,
    Merc,
    RandomBox,
}
