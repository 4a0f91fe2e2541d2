/*
 * Keeps the four battle cameras mutually exclusive. SwitchCamera records the requested type,
 * enables that camera's effect and disables the other three. The battle camera saves its pose when
 * switched off and restores it when switched back on. The single instance is found in the scene on
 * first access.
 */
using UnityEngine;

/// <summary>
/// battle camera manager
/// </summary>
public class CameraManager : MonoBehaviour {

	
	private static CameraManager _instance;

	private CameraSwitchTypes currentCamera; //当前镜头
    public CameraSwitchTypes CurrentCamera {
        get {
            return currentCamera;
        }
    }

    private UnityEngine.Vector3 killCameraPoint = UnityEngine.Vector3.zero;

    /// <summary>
    /// Copied into the kill camera's destPoint only when SwitchCamera selects KillCamera, so set it
    /// before that call.
    /// </summary>
    public UnityEngine.Vector3 KillCameraPoint
    {
        get { return killCameraPoint; }
        set { killCameraPoint = value; }
    }

    public CameraShakeShot ShotShake;

    public BattleCamera battleCamera = null; //玩家战斗镜头
    public BulletTimeCamera bulletTimeCamera = null; //子弹时间镜头
    public KillCamera killCamera = null; //杀死敌人镜头
    public EnemyPoseCamera enemyPoseCamera; //敌人Pose镜头

    #region 镜头震动参数
    public float ShotShakeAngle = 0.6f;
    public float ShotShakeRecover = 0.85f;

    //家里用的爆炸震动参数
    public float ExplodShakeMinDistance = -0.05f;
    public float ExplodShakeMaxDistance = 0.05f;
    public float ExplodShakeMinRotate = -0.05f;
    public float ExplodShakeMaxRotate = 0.05f;
    public float ExplodShakeSpeed = 65f;
    public float ExplodShakeMultiplier = 0.4f;
    public int ExplodShakeNumber = 6;

    #endregion

    public static CameraManager instance {
        get {
            // FindObjectOfType returns null when the scene has no CameraManager; the null is not
            // cached, so the search runs again on the next access.
            if (_instance == null) {
                _instance = FindObjectOfType<CameraManager>();
            }
            return _instance;
        }
    }

	// Use this for initialization
	void Awake () {
	}
	
	// Use this for initialization
	void Start () {
	} 

	// Update is called once per frame
	void Update () {
	}

    //先验，用于判断任务镜头是否退出，退出则认为镜头播放完毕，游戏正常逻辑可以继续进行
    public bool IsPlayingEnemyCamera {
        get {
            // True only while EnemyPoseCamera is the type last passed to SwitchCamera.
            return currentCamera == CameraSwitchTypes.EnemyPoseCamera;
        }
    }

    public CameraShakeExplode GetCameraShakeExplode() {
        // Relies on CameraRoot, which BattleCamera.ConnectPlayer creates together with this
        // component.
        return battleCamera.CameraRoot.GetComponent<CameraShakeExplode>();
    }

    public void SwitchCamera(CameraSwitchTypes cameraType) {
        // The type is recorded first, and every camera is toggled again even when the type matches
        // the current one.
        currentCamera = cameraType;
        switch (cameraType) {
            //玩家第一人称摄像机视角
            case CameraSwitchTypes.PlayerCamera:
                ChangeBattleCamera(true);

                ChangeBulletTimeCamera(false);

                ChangeKillCamera(false);

                ChangeEnemyPoseCamera(false);
                break;

            //子弹倒计时镜头
            case CameraSwitchTypes.BulletTimeCamera:
                ChangeBattleCamera(false);

                ChangeBulletTimeCamera(true);

                ChangeKillCamera(false);
                
                ChangeEnemyPoseCamera(false);
                break;

            //人物第3人称表演镜头
            case CameraSwitchTypes.KillCamera:
                ChangeBattleCamera(false);

                ChangeBulletTimeCamera(false);

                ChangeKillCamera(true);

                ChangeEnemyPoseCamera(false);
                break;

            //敌人Pose特效镜头
            case CameraSwitchTypes.EnemyPoseCamera:
                ChangeBattleCamera(false);
                
                ChangeBulletTimeCamera(false);

                ChangeKillCamera(false);

                ChangeEnemyPoseCamera(true);

                break;
        }
    }

    #region 处理各种镜头
    private void ChangeBattleCamera(bool enable) {
        if (enable) {
            // The restore runs before enabling, so the camera resumes from its saved pose and its
            // next LateUpdate retargets for the player's current state.
            battleCamera.RestorePoint();
            battleCamera.StartEffect();
        }
        else {
            // Called on every switch that does not pick the player camera, so each such switch
            // overwrites the saved pose with the current one.
            battleCamera.SavePoint();
            battleCamera.StopEffect();
        }
    }

    private void ChangeBulletTimeCamera(bool enable) {
        if (enable) {
            // StartEffect restarts the bullet sequence from step 0 each time.
            bulletTimeCamera.StartEffect();
        }
        else {
            bulletTimeCamera.StopEffect();
        }
    }

    private void ChangeKillCamera(bool enable) {
        if (enable) {
            // The kill camera's destination is read from KillCameraPoint at this moment.
            killCamera.destPoint = this.KillCameraPoint;
            killCamera.StartEffect();
        }
        else {
            killCamera.StopEffect();
        }
    }

    private void ChangeEnemyPoseCamera(bool enable) {
        if (enable) {
            enemyPoseCamera.StartEffect();
        }
        else {
            enemyPoseCamera.StopEffect();
        }
    }
    #endregion


}
