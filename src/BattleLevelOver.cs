/// <summary>
/// 战斗结束方式 / How a battle ended (BattleUIController.BattleExit).
/// </summary>
public enum BattleLevelOver
{
    Pass,
    Fail,
    Exit,
}
