/*
 * Moves a character's NavMeshAgent along the points of a NavPathBase, with NavPointIndex tracking
 * progress. Birth resets the index and the alarm flags. GoNextPoint and GoPrevPoint shift the
 * index, then SetNavDest enables the agent, applies speed settings and sets the destination. On a
 * patrol path, while the round's global patrol alarm is raised, the path's alarm destination takes
 * the place of the indexed point in the target, arrival and stay checks. Callers poll CheckNavDone
 * and CheckStayDone.
 */
using UnityEngine;
using DG.Tweening;

//Big Base for all Character Role
public class RoleNavBase : MonoBehaviour
{
    [Tooltip("禁止外部设定和直接调用，仅用于editor显示")]
    public NavPathBase rolePath;
    [Tooltip("角色默认导航配置属性")]
    public NavSpeed navSpeed; //默认配置，RenderPoint可设定相同配置
    public float NavDistanceMin { set; get; }
    public int NavPointIndex { set; get; }
    public bool IsMovingToAlarm { get; set; }
    public bool IsArrivedAlarm { get; set; }

    public UnityEngine.NavMeshAgent NavAgent { get; set; }
    public NavPathBase RolePath
    {
        get
        {
            return rolePath;
        }
        set
        {
            rolePath = value;
        }
    }

    public virtual void Awake()
    {
        NavAgent = GetComponent<UnityEngine.NavMeshAgent>();
        if (NavAgent == null)
        {
            Debug.Log("Missing navAgent!");
        }
        // Arrival needs the remaining distance to fall to this value, so at zero the agent must
        // reach the exact remaining distance of zero.
        NavDistanceMin = 0f;
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    public virtual void Birth()
    {
        IsMovingToAlarm = false;
        IsArrivedAlarm = false;
        NavPointIndex = 0;
        RolePath.CleanPoints();
    }

    public bool HasPrevNavPoint()
    {
        return NavPointIndex > 0;
    }

    public bool HasNextNavPoint()
    {
        // With 3 points, a next point exists only while the index is 0 or 1.
        return NavPointIndex < (RolePath.NavPoints.Count - 1);
    }

    public bool IsNaving()
    {
        return NavAgent.enabled;
    }

    public void StopNav()
    {
        if (NavAgent.enabled)
        {
            // Stop is called only on an agent placed on a NavMesh. Disabling the agent is what
            // IsNaving reports as not navigating.
            if (NavAgent.isOnNavMesh)
            {
                NavAgent.Stop();
            }
            NavAgent.enabled = false;
        }
    }

    public NavPointBase CurrentNavPoint()
    {
        if (IsPatrolPathAlarm())
        {
            NavPointBase alarmDestPoint = RolePath.GetAlarmDest();
            if (alarmDestPoint != null)
            {
                return alarmDestPoint;
            }
        }
        // Used when there is no alarm, or when the path gives no alarm destination.
        return RolePath.NavPointAt(NavPointIndex);
    }

    public virtual void GoDestPoint()
    {
        SetNavDest(CurrentNavPoint());
    }

    public virtual void GoNextPoint()
    {
        // The index is not clamped here. HasNextNavPoint and HasPrevNavPoint report whether a move
        // stays inside the path.
        NavPointIndex++;
        GoDestPoint();
    }

    public virtual void GoPrevPoint()
    {
        NavPointIndex--;
        GoDestPoint();
    }

    public bool IsArrivedTerminal()
    {
        //非警报时，最后一点为终点
        bool navDone = false;
        if (IsPatrolPathAlarm())
        {
            navDone = IsArrivedAlarm;
        }
        else
        {
            // With 3 points, index 2 or higher counts as the terminal.
            navDone = (NavPointIndex >= (RolePath.NavPoints.Count - 1));
        }
        return navDone;
    }

    public void SetNavDest(NavPointBase navPoint)
    {
        NavAgent.enabled = true;
        //可在NavPoint单独设定Nav属性
        if (RolePath.enableNavSpeed)
        {
            // The later assignment wins, so the point's settings override the path's, which
            // override the default. The result is stored in navSpeed, so it carries over to later
            // points that set nothing of their own.
            navSpeed = RolePath.navSpeed;
        }
        if (navPoint.enableNavSpeed)
        {
            navSpeed = navPoint.navSpeed;
        }
        NavAgent.speed = navSpeed.speed;
        NavAgent.angularSpeed = navSpeed.angularSpeed;
        NavAgent.acceleration = navSpeed.acceleration;
        NavAgent.stoppingDistance = navSpeed.stoppingDistance;
        // On an inactive object the agent is left enabled with its speeds set, but with no new
        // destination.
        if (gameObject.activeInHierarchy)
        {
            NavAgent.SetDestination(navPoint.transform.position);
        }
        else
        {
            Debug.LogWarning("SetDestination can only be called on an active agent that has been placed on a NavMesh.");
        }
    }

    public virtual bool CheckNavDone()
    {
        return IsAtTargetLocation();
    }

    public virtual bool CheckStayDone()
    {
        // An alarm ends the wait at once, so the role can go on to the next leg.
        if (IsPatrolPathAlarm()) //警报发生时，直接跳出当前状态，进行下一段
        {
            return true;
        }
        NavPointBase navPoint = CurrentNavPoint();
        // StayHold adds this frame's time, so it expects to be called once per frame.
        navPoint.StayHold(Time.deltaTime);
        return navPoint.IsStayOver();
    }

    //巡逻等待警报变化
    public bool IsPatrolPathAlarm()
    {
        if (RolePath.IsPatrolPath())//当前路径类型是巡逻警报路径
        {
            RoundController roundController = BattleUIController.instance.GetRoundController();
            if (roundController.IsPatrolAlarm)//全局变量设定，警报被触发
            {
                return true;
            }
        }
        return false;
    }

    public bool IsAtTargetLocation()
    {
        if (IsPatrolPathAlarm()) //Change destnation
        {
            NavPointBase alarmDestPoint = RolePath.GetAlarmDest();
            if (alarmDestPoint != null)
            {
                // Also records IsArrivedAlarm, which IsArrivedTerminal reads while the alarm is
                // raised.
                IsArrivedAlarm = IsAtTargetLocation(alarmDestPoint.transform.position);
                return IsArrivedAlarm;
            }
        }
        return IsAtTargetLocation(CurrentNavPoint().transform.position);
    }

    private bool IsAtTargetLocation(Vector3 moveTarget)
    {
        float rd;
        // While a path is still being computed, remainingDistance is not yet valid, so the
        // straight-line distance is used instead.
        if (NavAgent.pathPending)
        {
            rd = Vector3.Distance(transform.position, moveTarget);
        }
        else
        {
            rd = NavAgent.remainingDistance;
        }
        return (rd <= NavDistanceMin);
    }

}
