/// <summary>
/// 武器射击方式
/// How a weapon fires; WeaponControlEnemy/Merc/Player each give their WeaponArmPlayer one of these.
/// </summary>
public interface WeaponFireBase
{
    WeaponArmPlayer Weapon { get; set; }

    // 持续枪口焰
    void MakeMuzzleFire();

    // 停止持续枪口焰
    void StopMuzzleFire();

    // 开火，返回是否射出
    bool Fire();
}
