/// <summary>
/// 攻击姿势 / Attack pose of an enemy at a nav point; Stand is the default.
/// </summary>
public enum RolePoseAttack
{
    Stand,
    Crouch,
}
