/// <summary>
/// 关卡角色类型 / Role type of everything that can be hit in a round. Identity and None are one value,
/// the default: a zero field means "no type" (LevelData's kill conditions and PanelBattleControl's
/// combo check both rely on it). Hostage..EnemyBox follow the RoleType codes of the enemy skin table.
/// </summary>
public enum RoundRoleType
{
    Identity = 0,   // 未定义
    None = Identity,
    Hostage = 1,    // 人质
    EnemyVip,       // 大哥
    EnemyBoss,      // 最终大boss
    EnemyRifle,     // 步枪
    EnemySnipe,     // 狙击手
    EnemyGrenade,   // 手雷
    EnemyRpg,       // 火箭兵
    EnemyTank,      // 坦克
    EnemyHelicopter,// 飞机
    EnemyBox,       // 集装箱
    Player,         // 主角
    Merc,           // 佣兵
    ExplodeBody,    // 可爆炸身体
    FixedBlock,     // 通用固定物品
    OilDrum,        // 油桶
    RoadBlock,      // 路障
}
