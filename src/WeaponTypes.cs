/// <summary>
/// 武器种类 / Weapon kind. Rifle..Empty follow the WeaponType codes of the weapon table (1..8).
/// Identity and None are one value, the default: "no kind" (ShopWeapon resets its pending toggle to
/// Identity and tests it against None). All is the show-everything filter of the shop lists.
/// </summary>
public enum WeaponTypes
{
    Identity = 0,
    None = Identity,
    Rifle = 1,  // 步枪
    Snipe,      // 狙击枪
    Grenade,    // 手雷
    Rpg,        // 火箭筒
    Knife,      // 刀
    Gatling,    // 加特林
    Scatter,    // 霰弹枪
    Empty,      // 空手
    All,        // 全部
}
