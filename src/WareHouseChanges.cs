/// <summary>
/// 仓库变化 / What changed in the warehouse (DataCenter.ChangeWareHouse).
/// </summary>
public enum WareHouseChanges
{
    All,
    WeaponAddRemove,
    WeaponEquip,
    SkinAddRemove,
    SkinEquip,
    MercAddRemove,
    MercEquip,
    PropAddRemove,
    PropAmountChange,
    FragmentAddRemove,
    FragmentAmountChange,
    PartAddRemove,
    PartAmountChange,
}
