/// <summary>
/// 战斗模式 / Battle mode; Normal (the campaign) is the default.
/// </summary>
public enum BattleGameModes
{
    Normal,
    Dungeon,    // 副本
    Uncharted,  // 神秘之地（限时）
}
