/// <summary>
/// 战斗失败原因 / Why a battle was lost.
/// </summary>
public enum BattleFailTypes
{
    PlayerDeath,
    KillHostage,
    VipGone,
    TimeOut,
}
