/// <summary>
/// 待机姿势 / Idle pose of an enemy at a nav point; Stand is the default.
/// </summary>
public enum RolePoseIdle
{
    Stand,
    Crouch,
    PatrolLook,
}
