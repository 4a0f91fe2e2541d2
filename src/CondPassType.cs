/// <summary>
/// 过关条件 / Pass condition of a level; the values are the level table's codes 1..3.
/// </summary>
public enum CondPassType
{
    KillAllEnemy = 1,
    KillAllBoss = 2,
    KillNSpecailEnemy = 3,
}
