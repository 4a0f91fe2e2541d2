/// <summary>
/// 星级条件 / Star condition of a level; the values are the level table's codes 1..6.
/// </summary>
public enum CondStarType
{
    ComboKill = 1,  // 连杀
    NormalKill = 2, // 击杀
    HeadKill = 3,   // 爆头
    Timer = 4,      // 限时
    HpPercent = 5,  // 血量
    PropUse = 6,    // 使用道具
}
