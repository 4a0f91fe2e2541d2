/// <summary>
/// 移动姿势 / Move pose of an enemy on a path; Run is the default.
/// </summary>
public enum RolePoseMove
{
    Run,
    Walk,
}
