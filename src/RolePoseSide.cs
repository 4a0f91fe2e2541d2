/// <summary>
/// 角色在屏幕的位置 / Side of the screen the player's role stands on.
/// </summary>
public enum RolePoseSide
{
    Left,
    Right,
}
