/// <summary>
/// 战斗状态 / State of BattleUIController's game-state machine.
/// </summary>
public enum BattleGameStates
{
    Identity,
    Loading,
    Normal,
    Pause,
    BulletTime,
    EnemyPose,
    Revive,
    Win,
    Fail,
    Exit,
}
