/// <summary>
/// 路径集合类型 / Kind of path set PathController groups its battle and patrol paths by.
/// </summary>
public enum PathSetType
{
    AllEnemy,
    AllExcludePlayer,
    Hostage,
    EnemyVip,
    EnemyBoss,
    EnemyRifle,
    EnemySnipe,
    EnemyGrenade,
    EnemyRpg,
    EnemyTank,
    EnemyHelicopter,
    EnemyBox,
    Merc,
}
