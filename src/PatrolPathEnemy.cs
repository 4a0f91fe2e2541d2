using UnityEngine;

/// <summary>
/// Patrol path of one enemy (or hostage). The role appears once at comeStageTime, walks its points
/// in a loop while no alarm is raised, and runs to the alarm point when it is.
/// </summary>
public class PatrolPathEnemy : NavPathBase
{
    [Tooltip("角色ID（bin_enemys）")]
    public string roleID = string.Empty;
    [Tooltip("战斗开始后出场时间（秒）")]
    public float comeStageTime = 0.0f;

    [HideInInspector]
    public bool isFirstShow = true;

    public void PreLoadObj()
    {
        PreLoadRole(roleID);
    }

    public override bool IsPatrolPath()
    {
        return true;
    }

    public override void RoleBirth()
    {
        isFirstShow = false;
        base.RoleBirth();
    }
}
