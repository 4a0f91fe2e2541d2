/// <summary>
/// 武器归属 / Who may use a weapon; the weapon table codes 0 All, 1 Player, 2 Enemy.
/// </summary>
public enum WeaponOwner
{
    All = 0,
    Player = 1,
    Enemy = 2,
}
