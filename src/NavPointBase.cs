using UnityEngine;

/// <summary>
/// One point of a path (a child of the path object). A role waits stayTime seconds here before it
/// goes on; the point may override the path's speed and pose and may play an enemy close-up once.
/// </summary>
public class NavPointBase : MonoBehaviour
{
    [Tooltip("到达后停留时间（秒）")]
    public float stayTime = 0.0f;
    [Tooltip("巡逻路径警报时的集合点")]
    public bool isAlarmPoint = false;

    public bool enableNavSpeed = false;
    public NavSpeed navSpeed = new NavSpeed();

    public bool enableNavPose = false;
    public NavPose navPose = new NavPose();

    public bool enableEnemyCamera = false;
    public NavPoseCamera navPoseCamera = new NavPoseCamera();
    [HideInInspector]
    public bool poseCameraPlayed = false;

    private float stayedTime;

    /// <summary>
    /// Called once a frame while a role waits here.
    /// </summary>
    public void StayHold(float deltaTime)
    {
        stayedTime += deltaTime;
    }

    public bool IsStayOver()
    {
        return stayedTime >= stayTime;
    }

    /// <summary>
    /// Starts the wait again for the next visit.
    /// </summary>
    public void CleanPoint()
    {
        stayedTime = 0.0f;
    }
}
