/// <summary>
/// 主角状态 / Animation state of the player's role; Identity means no state (no change).
/// </summary>
public enum PlayerStates
{
    Identity,
    Death,
    Run,
    StandIdle0,
    StandIdle,
    StandChangeWeapon,
    CrouchIdle,
    CrouchChangeMag,
    CrouchChangeWeapon,
    AttackIdle1,
    Attack1,
    AttackIdle2,
    Attack2,
    AttackIdle3,
    Attack3,
    AttackIdle4,
    Attack4,
}
