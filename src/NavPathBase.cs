using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every path: holds its points (the NavPointBase children, in order), the role that walks
/// it, and the path-wide speed, pose, attack and level settings.
/// </summary>
public class NavPathBase : MonoBehaviour
{
    [Tooltip("路径上敌人的等级")]
    public int level = 1;

    public bool enableNavSpeed = false;
    public NavSpeed navSpeed = new NavSpeed();

    public bool enableNavAttack = false;
    public NavAttackInfo navAttackInfo = new NavAttackInfo();

    public NavPose navPose = new NavPose();

    [System.NonSerialized]
    private List<NavPointBase> navPoints;

    public RoleBase RoleInPath { get; set; }

    public int KilledTimes { get; set; }

    /// <summary>
    /// Read from the children the first time they are needed.
    /// </summary>
    public List<NavPointBase> NavPoints
    {
        get
        {
            if (navPoints == null)
            {
                LoadNavPoints();
            }
            return navPoints;
        }
    }

    public void LoadNavPoints()
    {
        navPoints = new List<NavPointBase>(GetComponentsInChildren<NavPointBase>());
        if (navPoints.Count == 0)
        {
            Debug.LogWarning("路径没有路径点！" + name);
        }
    }

    /// <summary>
    /// An index past either end gives the first or the last point.
    /// </summary>
    public NavPointBase NavPointAt(int index)
    {
        List<NavPointBase> points = NavPoints;
        if (points.Count == 0)
        {
            return null;
        }
        return points[Mathf.Clamp(index, 0, points.Count - 1)];
    }

    public virtual bool IsPatrolPath()
    {
        return false;
    }

    /// <summary>
    /// Where a patrol role runs when the alarm goes off: the point marked isAlarmPoint, else the
    /// last point of a patrol path. Null for other paths.
    /// </summary>
    public NavPointBase GetAlarmDest()
    {
        List<NavPointBase> points = NavPoints;
        for (int i = 0; i < points.Count; i++)
        {
            if (points[i].isAlarmPoint)
            {
                return points[i];
            }
        }
        if (IsPatrolPath() && points.Count > 0)
        {
            return points[points.Count - 1];
        }
        return null;
    }

    public void CleanPoints()
    {
        List<NavPointBase> points = NavPoints;
        for (int i = 0; i < points.Count; i++)
        {
            points[i].CleanPoint();
        }
    }

    /// <summary>
    /// Told by the role when it dies, before the kill is broadcast.
    /// </summary>
    public virtual void KillRole(DamageInfo damageInfo)
    {
        KilledTimes++;
    }

    public virtual void RoleBirth()
    {
        if (RoleInPath != null)
        {
            RoleInPath.Birth();
        }
    }

    /// <summary>
    /// Builds the enemy or hostage of this path from bin_enemys (Resources/Roles/&lt;Prefab&gt;), binds
    /// it to the path and keeps it hidden under the "PathBattleEnemys" root until its birth.
    /// </summary>
    protected void PreLoadRole(string roleID)
    {
        if (RoleInPath != null)
        {
            RoleInPath.PreLoadObj();
            return;
        }
        EnemySkinData skinData = DataCenter.instance.GetEnemySkinData(roleID);
        if (skinData == null)
        {
            return;
        }
        GameObject prefab = Resources.Load("Roles/" + skinData.Prefab) as GameObject;
        GameObject roleObj = (GameObject)Instantiate(prefab);
        roleObj.name = skinData.Prefab + "_" + name;
        RoleBase role;
        if (skinData.RoleType == RoundRoleType.Hostage)
        {
            role = roleObj.GetComponent<RoleHostage>();
        }
        else
        {
            role = roleObj.GetComponent<RoleEnemy>();
        }
        if (role == null)
        {
            Debug.LogError("角色预设缺少角色组件！" + skinData.Prefab);
            return;
        }
        // Each role gets its own copy, so the level set in its Birth stays its own.
        EnemySkinData roleData = new EnemySkinData();
        roleData.CopyDataFrom(skinData);
        role.SkinData = roleData;
        role.RoleNav.RolePath = this;
        RoleInPath = role;
        roleObj.transform.parent = BattlePoolManager.instance.GetTempGoRoot("PathBattleEnemys").transform;
        role.PreLoadObj();
        roleObj.SetActive(false);
    }
}
