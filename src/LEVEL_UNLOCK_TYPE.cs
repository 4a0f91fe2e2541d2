/// <summary>
/// 关卡解锁条件 / Level unlock condition; the same codes as DataCenter.LevelCanUnlock (0 means none).
/// </summary>
public enum LEVEL_UNLOCK_TYPE
{
    NUM_STAR = 1,           // 星星数量
    CHARACTOR_LEVEL = 2,    // 角色等级
    LEVEL_UNLOCK = 3,       // 关卡已解锁
    LEVEL_PASS = 4,         // 关卡已通过
}
