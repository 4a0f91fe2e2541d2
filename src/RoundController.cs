/*
 * Runs the round clock and spawns roles each frame from the paths PathController gathered under
 * AllExcludePlayer. Alarm mode drives battle paths and patrol mode drives patrol paths. Battle
 * paths appear first at comeStageTime, then respawn after killBackTime once the body has rotted
 * and any batch they belong to is fully killed. Patrol paths only get their first appearance. Kill
 * events are passed on to the PassController.
 */
using UnityEngine;

/// <summary>
/// 回合控制器
/// 管理角色是否根据战斗时间出来
/// 管理角色是否死亡相关接口
/// </summary>
public class RoundController : MonoBehaviour
{
    public LevelData levelData;

    public float AllRoundTime
    {
        get;
        set;
    }

    public bool IsPatrolAlarm
    {
        get;
        set;
    }

    private PathController pathController;

    void Awake()
    {
        // PathController must sit on the same GameObject.
        pathController = GetComponent<PathController>();

        // Starts in patrol mode. PathController.CheckAlarm sets the real value in its own Start.
        IsPatrolAlarm = false;
    }

    /// <summary>
    /// 开始控制角色逻辑
    /// </summary>
    // Use this for initialization
    void Start ()
    {

    }

    void OnDestroy()
    {

    }

    // Update is called once per frame
    void Update ()
    {
        //根据警报状态检测战斗或巡逻角色出生
        AllRoundTime += Time.deltaTime;
        // The set is fetched again every frame, so a change to IsPatrolAlarm takes effect on the
        // next frame.
        if (IsPatrolAlarm)
        {
            BattlePathSet battlePathSet = pathController.GetBattlePathSet(PathSetType.AllExcludePlayer);
            CheckRoleBirth(battlePathSet);
        }
        else
        {
            PatrolPathSet patrolPathSet = pathController.GetPatrolPathSet(PathSetType.AllExcludePlayer);
            CheckRoleBirth(patrolPathSet);
        }          
    }

    public void Clean()
    {
        Debug.Log("清空回合中数据+");

        Debug.Log("清空回合中数据-");
    }

    public void Reset()
    {
        Debug.Log("重置回合控制数据+");

        // Zeroing the clock makes comeStageTime count from this reset again.
        AllRoundTime = 0f;

        Debug.Log("重置回合控制数据-");
    }

    //角色在战斗状态
    private void CheckRoleBirth(BattlePathSet pathSet)
    {
        if (pathSet == null)
        {
            return;
        }

        for (int i = 0; i < pathSet.Paths.Count; i++)
        {
            BattlePathEnemy navPath = pathSet.Paths[i] as BattlePathEnemy;
            CheckRoleBirth(navPath);
        }
    }

    private void CheckRoleBirth(BattlePathEnemy navPath)
    {
        // Paths that have used up their births are never touched again.
        if (navPath.IsMaxBirth())
        {
            return;
        }

        if (navPath.isFirstShow)
        {
            // First appearance happens once the round clock reaches comeStageTime. With
            // comeStageTime 10, the role appears on the first frame at or after 10 seconds.
            if (navPath.comeStageTime <= AllRoundTime)//per second
            {
                navPath.RoleBirth();
            }
        }
        else
        {
            // Respawn waits while the role is alive or its body has not yet rotted.
            if (!navPath.RoleInPath.RoleHp.IsDeath || navPath.RoleInPath.RoleHp.IsBodyRot)
            {
                return;
            }

            // Batch-born paths also wait until AllKilled reports every role in their batch dead.
            if (navPath.navBatch != null && navPath.bronInBatch)
            {
                if (!navPath.navBatch.AllKilled())
                {
                    return;
                }
            }

            // The wait time builds up frame by frame once the other conditions hold. With
            // killBackTime 5, the role is reborn on the first frame after about 5 seconds.
            navPath.lastKilledTime += Time.deltaTime;
            if (navPath.lastKilledTime > navPath.killBackTime)
            {
                navPath.RoleBirth();
            }
        }
    }

    private void CheckRoleBirth(PatrolPathSet pathSet)
    {
        if (pathSet == null)
        {
            return;
        }

        for (int i = 0; i < pathSet.Paths.Count; i++)
        {
            PatrolPathEnemy navPath = pathSet.Paths[i] as PatrolPathEnemy;
            CheckRoleBirth(navPath);
        }
    }

    private void CheckRoleBirth(PatrolPathEnemy navPath)
    {
        // Patrol roles get only this timed first appearance. This method never respawns them.
        if (navPath.isFirstShow && navPath.comeStageTime <= AllRoundTime)//per second
        {
            navPath.RoleBirth();
        }
    }

    /// <summary>
    /// 实现角色死亡回调
    /// </summary>
	public void OnRoleKilled(RoleKillInfo roleKillInfo)
    {
        // Forwards the kill that PathController received to the PassController.
        PassController passController = BattleUIController.instance.GetPassController();
        passController.OnRoleKilled(roleKillInfo);
    }
}
