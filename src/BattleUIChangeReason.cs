/// <summary>
/// 战斗界面变化原因 / Why the battle UI changed.
/// </summary>
public enum BattleUIChangeReason
{
    Refresh,
    Add,
    Cost,
}
