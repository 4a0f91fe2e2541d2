/// <summary>
/// 战斗界面变化 / What changed on the battle UI (DataCenter.ChangeBattleUI).
/// </summary>
public enum BattleUIChanges
{
    All,
    GrenadeChange,
    RpgChange,
    AidChange,
    ReviveChange,
}
