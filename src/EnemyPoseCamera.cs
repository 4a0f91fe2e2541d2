using UnityEngine;

/// <summary>
/// Enemy close-up: the main camera takes the shot described by NavPoseInfo while the enemy plays
/// its entrance; the enemy ends it with TimeOut when the entrance is done, or it ends after
/// NavPoseInfo.poseTime. OnTimeOut then hands control back.
/// </summary>
public class EnemyPoseCamera : MonoBehaviour
{
    public NavPoseCamera NavPoseInfo { get; set; }

    public BulletTimeCamera.CameraTimeOutDelegate OnTimeOut = null;

    private float posedTime;
    private bool isPlaying;

    void Awake()
    {
        this.enabled = false;
    }

    void Update()
    {
        if (!isPlaying)
        {
            return;
        }
        posedTime += Time.deltaTime;
        if (NavPoseInfo == null || posedTime >= NavPoseInfo.poseTime)
        {
            TimeOut();
        }
    }

    public void StartEffect()
    {
        Debug.Log("显示敌人Pose镜头！");
        posedTime = 0;
        isPlaying = true;
        Camera cam = Camera.main;
        if (cam != null && NavPoseInfo != null)
        {
            if (NavPoseInfo.cameraPoint != null)
            {
                cam.transform.position = NavPoseInfo.cameraPoint.position;
                cam.transform.rotation = NavPoseInfo.cameraPoint.rotation;
            }
            if (NavPoseInfo.lookAtPoint != null)
            {
                cam.transform.LookAt(NavPoseInfo.lookAtPoint.position);
            }
            cam.fieldOfView = NavPoseInfo.fieldOfView;
        }
        this.enabled = true;
    }

    public void StopEffect()
    {
        isPlaying = false;
        this.enabled = false;
    }

    /// <summary>
    /// Ends the shot once; later calls do nothing.
    /// </summary>
    public void TimeOut()
    {
        if (!isPlaying)
        {
            return;
        }
        isPlaying = false;
        this.enabled = false;
        if (OnTimeOut != null)
        {
            OnTimeOut();
        }
    }
}
