/*
 * Drives the player's over-the-shoulder battle camera. ConnectPlayer builds a pivot under a
 * CameraRoot object, parents this camera to the pivot, and places default and aim configuration
 * points for the left and right sides as children of the pivot. Each LateUpdate maps the player's
 * state to a point, an FOV and a sensitivity factor, and eases the camera toward them after a
 * state change. It then moves the pivot to the player and eases its rotation toward the yaw and
 * pitch gathered by RotatePivotByTouch and RotatePivotByShot. SavePoint and RestorePoint hold the
 * camera pose while another camera takes over.
 */
using UnityEngine;

/// <summary>
/// 战斗镜头
/// 
/// 处理战斗中的镜头显示；
/// </summary>
public class BattleCamera : MonoBehaviour {
    #region 镜头驱动配置

    /// <summary>
    /// 镜头根物体
    /// </summary>
    public GameObject CameraRoot { get; set; }

    #endregion

    #region 有限状态机配置

    /// <summary>
    /// Written only when a transition starts, together with cameraPointDest; the type chosen each
    /// frame by the state switch is kept in a local.
    /// </summary>
    private BattleCameraTypes currentCameraType = BattleCameraTypes.Default; //当前镜头类型
    /// <summary>
    /// Last player state seen by UpdateCameraConfig. A difference from the player's current state
    /// is what starts a transition, so ConnectPlayer resets it to Identity.
    /// </summary>
    private PlayerStates currentPlayerState = PlayerStates.Identity; //当前玩家状态

    #endregion

    #region 镜头驱动实例属性

    /// <summary>
    /// Null until ConnectPlayer creates it, and LateUpdate uses that null as its not-bound test;
    /// each frame the pivot is placed at the player position plus cameraPivotOffset.
    /// </summary>
    private Transform cameraPivot; //镜头跟随Pivot（不含偏移）


    #region 镜头配置点

    //只根据不同朝向设置，两侧的镜头类型；在win32上，左侧的Pose是（15，310，0）（15，45，0）
    private Transform cameraPointDefaultLeft; //默认镜头配置点（左侧前端）
    private Transform cameraPointAimLeft; //Aim瞄准镜开启后镜头配置点（左侧前端）
    
    private Transform cameraPointDefaultRight; //默认镜头配置点（右侧前端）
    private Transform cameraPointAimRight; //Aim瞄准镜开启后镜头配置点（右侧前端）

    /// <summary>
    /// True from the frame a transition starts until the camera position and FOV both equal their
    /// targets exactly; while false, UpdateCameraConfig leaves both untouched.
    /// </summary>
    private  bool cameraChanging = false; //镜头是否正在切换
    private Transform cameraPointDest; //镜头目的地

    /// <summary>
    /// Set by RestorePoint so that the next UpdateCameraConfig retargets even when the player state
    /// has not changed; cleared once that happens.
    /// </summary>
    private bool forceChangeConfig = false; //是否强制刷新镜头配置

    #endregion

    private Camera mainCamera; //主摄像机

    /// <summary>
    /// Set by RotatePivotByShot and consumed by the next UpdateCameraPivot, which uses twice the
    /// rotation speed for that one frame.
    /// </summary>
    private bool shakeByShot = false; //是否跟随开镜头晃动状态
    //与Cameradata对应
    private float mouseX = 0f;
    private float mouseY = 0f;
    /// <summary>
    /// Yaw clamping is measured from this value, which only ConnectPlayer sets, so the ±60 range
    /// follows the player's facing at bind time.
    /// </summary>
    private float baseYaw = 0f; //绑定时玩家朝向的偏航角

    private Vector3 cameraPivotOffset = new Vector3(0.0f, 1f, 0.0f); //摄像机跟随相对目标点偏移

    //镜头默认配置点偏移
    public Vector3 fixedCameraOffsetLeft = new Vector3(0.5f, 1.7f, -3f); //左侧固定相机偏移
    /// <summary>
    /// Both offsets are rotated by the pivot rotation at the first bind and added to the player
    /// position; their x values have opposite signs, which puts the two points on opposite sides of
    /// the player.
    /// </summary>
    public Vector3 fixedCameraOffsetRight = new Vector3(-0.8f, 1.7f, -3f); //右侧固定相机偏移
    /// <summary>
    /// Each aim point is the default point on the same side, moved this far along the camera's
    /// forward at bind time.
    /// </summary>
    public float forwardOffset = 1f; //瞄准镜开启后相对前移距离


    //Sensitive是映射到角度变化的增量
    private float xMouseSensitivity = 0.1f;	//镜头X方向旋转灵敏度
    /// <summary>
    /// Degrees of yaw (0.1) and pitch (0.08) per unit of look axis, before the user, screen and
    /// state factors are multiplied in.
    /// </summary>
    private float yMouseSensitivity = 0.08f;	//镜头Y方向旋转灵敏度

    //以下是根据选项来配置的
    public float mouseSenNormal = 1f; //正常状态相对灵敏度调节
    public float mouseSenAim1 = 0.8f; //瞄准状态1相对灵敏度调节
    public float mouseSenAim2 = 0.4f; //瞄准状态2相对灵敏度调节
    /// <summary>
    /// UpdateCameraConfig overwrites this each frame with one of the three factors above, except in
    /// player states its switch does not list, where the last value stays.
    /// </summary>
    public float additionMouseSen = 1f; //附加的镜头灵敏度系数

    /// <summary>
    /// Stays 1 unless the screen is larger than the base size, in which case Start sets it to the
    /// ratio.
    /// </summary>
    private float screenSizeSen = 1f; //屏幕尺寸关联放大倍数


    //角度范围限定
    private float xMinLimit = -60f;		//镜头限定X轴旋转角度最小值
    private float xMaxLimit = 60f;          //镜头限定X轴旋转角度最大值
    private float yMinLimit = -30f;          //镜头限定Y轴旋转角度最小值
    private float yMaxLimit = 30f;		//镜头限定Y轴旋转角度最大值

    private float smoothCameraRotation = 15f; //将摄像机的方向切换前后插值的速度
    /// <summary>
    /// Used as lerp factors multiplied by Time.deltaTime: at 60 fps, 15 gives about 0.25, so each
    /// frame closes a quarter of the remaining gap.
    /// </summary>
    private float smoothCameraForward = 15f; //将摄像机的位置切换前后插值的速度
    //当前是跑动状态时，侧后摄像机切换到正常摄像机角度时的速度
    private float smoothCameraSide = 2f;
    //摄像机的fov切换到正常状态角度时的速度；随插值过程由快到慢；
    private float smoothCameraFOV = 10f;

    //不同情况下FOV值
    public float fovDefault = 60f; //正常状态下FOV
    public float fovNormalAttack = 30f; //普通射击状态下FOV
    public float fovSnipeAttack = 10f; //瞄准镜射击状态下FOV

    /// <summary>
    /// Camera pose stored by SavePoint and reapplied by RestorePoint.
    /// </summary>
    private Vector3 prevPoint = Vector3.zero;
    private Quaternion prevRotation = Quaternion.identity;

    #endregion

    // Use this for initialization
    void Start () {
        #region 根据设备配置镜头灵敏度

        //按屏幕大小设置灵敏度
        if (DataCenter.ScreenInches > DataCenter.opSenBaseInches) {
            // Example: a 10-inch screen with a 5-inch base gives 2, which doubles touch rotation;
            // smaller screens keep 1 rather than dropping below it.
            screenSizeSen = DataCenter.ScreenInches / DataCenter.opSenBaseInches;
        }

        #endregion
    }
    
	// Update is called once per frame
	void Update () {
		
	}

    void LateUpdate() {
        if (cameraPivot == null) return; //未绑定玩家错误，不允许甭拍照

        // Within a frame, the camera first eases toward its configuration point; then the pivot is
        // moved and turned, carrying the camera and the points with it as children.
        UpdateCameraConfig();
        UpdateCameraPivot();
    }

    #region 摄像机目标位置和方向控制

    //更新本地维护的Pivot
    private void UpdateCameraPivot() {
        RolePlayer player = BattleUIController.instance.GetRolePlayer();
        // The pivot follows the player's position at once, without smoothing; only its rotation is
        // eased.
        cameraPivot.position = player.transform.position + cameraPivotOffset;
        // Pitch goes to the x angle and yaw to the y angle, and roll is kept at zero.
        Quaternion destQuaternion = Quaternion.Euler(mouseY, mouseX, 0);
        float rotationSmoth = smoothCameraRotation;
        if (shakeByShot) {
            shakeByShot = false;
            // With the default of 15 at 60 fps, this raises the slerp factor from about 0.25 to
            // 0.5 for the frame that follows a shot kick.
            rotationSmoth = smoothCameraRotation * 2.0f;
        }
        //最快在1s内完成旋转
        cameraPivot.rotation = Quaternion.Slerp(cameraPivot.rotation, destQuaternion, rotationSmoth * Time.deltaTime);
    }

    //更新主镜头配置
    private void UpdateCameraConfig() {
        //跟随状态机确认当前显示点和模式
        BattleCameraTypes cameraType = BattleCameraTypes.Default;
        // These defaults apply to any state the switch does not list: default camera, default FOV
        // and forward speed, with additionMouseSen left as it was.
        float mySmoothCamera = smoothCameraForward;
        float newFOV = fovDefault;
        RolePlayer player = BattleUIController.instance.GetRolePlayer();
        switch (player.currentState) {
            case PlayerStates.Identity: //待机状态
            case PlayerStates.StandIdle:
            case PlayerStates.StandIdle0:
            case PlayerStates.CrouchIdle:
            case PlayerStates.CrouchChangeWeapon:
            case PlayerStates.CrouchChangeMag:
            case PlayerStates.Death:
                cameraType = BattleCameraTypes.Default;
                newFOV = fovDefault;
                this.additionMouseSen = mouseSenNormal;
                break;
            // AttackIdle2 and Attack2 use the narrowest FOV (10) and the lowest sensitivity factor
            // (0.4); the other attack states use 30 and 0.8.
            case PlayerStates.AttackIdle2:
            case PlayerStates.Attack2:
                cameraType = BattleCameraTypes.Aim;
                newFOV = fovSnipeAttack;
                this.additionMouseSen = mouseSenAim2;
                break;
            case PlayerStates.AttackIdle1:
            case PlayerStates.AttackIdle3:
            case PlayerStates.AttackIdle4:
            case PlayerStates.Attack1:
            case PlayerStates.Attack3:
            case PlayerStates.Attack4:
            case PlayerStates.StandChangeWeapon:
                cameraType = BattleCameraTypes.Aim;
                newFOV = fovNormalAttack;
                this.additionMouseSen = mouseSenAim1;
                break;
            case PlayerStates.Run:
                cameraType = BattleCameraTypes.Default;
                // Run keeps the default point but eases at 2 instead of 15, about 0.033 per frame
                // at 60 fps, so the swing back from a side view is slower.
                mySmoothCamera = smoothCameraSide;
                newFOV = fovDefault;
                this.additionMouseSen = mouseSenNormal;
                break;
        }
        //油控制逻辑为：如果镜头类型不变，就不需要初始化目标方向位置，也就是跟随变化；玩家状态和禅口管理解耦，但是状态机一范围，镜头方向定格
        //或者强制转换
        if (currentPlayerState != player.currentState || forceChangeConfig) {
            // Any change of state triggers this, even when the camera type stays the same: going
            // from StandIdle to CrouchIdle retargets the same default point and restarts the ease.
            currentPlayerState = player.currentState;
            currentCameraType = cameraType;
            switch (currentCameraType) {
                case BattleCameraTypes.Default:
                    cameraPointDest = GetCameraPointDefault();
                    break;
                case BattleCameraTypes.Aim:
                    cameraPointDest = GetCameraPointAim();
                    break;
            }
            cameraChanging = true;
            forceChangeConfig = false;
        }
        //插值达到镜头配置点
        if (cameraChanging) {
            // Mathf.Lerp clamps its factor to 1, so a frame of 0.1 s or longer snaps the FOV
            // straight to the target; at 60 fps a change from 60 to 30 moves about 5 degrees in
            // the first frame.
            mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, newFOV, smoothCameraFOV * Time.deltaTime);
            // Vector3.Slerp treats both world positions as vectors from the origin and eases their
            // direction and length; the target is a child of the pivot, so it keeps moving with
            // the player while the camera chases it.
            this.transform.position = Vector3.Slerp(this.transform.position, cameraPointDest.position, mySmoothCamera * Time.deltaTime);
            //运动到终点，停止插值；虽然有远近不同拍速度不同的问题，但是不影响
            if (this.transform.position == cameraPointDest.position && mainCamera.fieldOfView == newFOV) {
                this.cameraChanging = false;
            }
        }
    }

    #endregion

    #region 镜头切换时，配合镜头晃动还原镜头位置

    //配置默认视角
    private Transform GetCameraPointDefault() {
        // The choice depends only on which screen side the player occupies; a side other than Left
        // or Right leaves the result null.
        Transform transformRet = null;
        RolePlayer player = BattleUIController.instance.GetRolePlayer();
        //人物在左侧为右侧镜头，在右侧为左侧摄像机，与方向朝向和屏幕朝向无关
        switch (player.InScreenSide) {
            case RolePoseSide.Left:
                transformRet = cameraPointDefaultLeft;
                break;
            case RolePoseSide.Right:
                transformRet = cameraPointDefaultRight;
                break;
        }
        return transformRet;
    }

    //配置Aim视角
    private Transform GetCameraPointAim() {
        Transform transformRet = null;
        RolePlayer player = BattleUIController.instance.GetRolePlayer();
        //人物在左侧为右侧镜头，在右侧为左侧摄像机，与方向朝向和屏幕朝向无关
        switch (player.InScreenSide) {
            case RolePoseSide.Left:
                transformRet = cameraPointAimLeft;
                break;
            case RolePoseSide.Right:
                transformRet = cameraPointAimRight;
                break;
        }
        return transformRet;
    }

    /// <summary>
    /// Does nothing unless SavePoint has run since the last restore. Afterwards the forced refresh
    /// makes the next LateUpdate pick the point for the current state and ease there from the
    /// restored pose.
    /// </summary>
    public void RestorePoint() {
        if (!cameraSaved) return;
        this.transform.position = prevPoint;
        this.transform.rotation = prevRotation;
        cameraSaved = false;
        forceChangeConfig = true;
    }

    /// <summary>
    /// Guards RestorePoint so that a saved pose is reapplied at most once per save.
    /// </summary>
    private bool cameraSaved = false;

    /// <summary>
    /// Overwrites any pose saved earlier; CameraManager calls this each time it switches the battle
    /// camera off.
    /// </summary>
    public void SavePoint() {
        cameraSaved = true;
        prevPoint = this.transform.position;
        prevRotation = this.transform.rotation;
    }

    #endregion

    //绑定玩家目标对象，动作管理，镜头初始化
    public void ConnectPlayer() {
        RolePlayer player = BattleUIController.instance.GetRolePlayer(); //只联合在本地玩家
        if (player == null) {
            Debug.Log("镜头未指定玩家错误！");
            return;
        }

        // Because of this reset, the first LateUpdate after binding starts a transition whenever
        // the player is in a state other than Identity.
        currentPlayerState = PlayerStates.Identity;

        //主相机没有设置则设置为主相机
        mainCamera = this.GetComponent<Camera>();
        // Binding stops here when this object has no Camera; on a first bind the pivot does not
        // exist yet, so LateUpdate keeps returning early.
        if (mainCamera == null) {
            Debug.Log("未指定主相机错误！");
            return;
        }
        mainCamera.fieldOfView = fovDefault;


        //镜头驱动根对象
        if (CameraRoot == null) {
            // The new root gets a CameraShakeExplode, which CameraManager.GetCameraShakeExplode
            // fetches from here, and the pivot is parented below it.
            CameraRoot = new GameObject("CameraRoot");
            //添加摄像头震动组件上去
            CameraRoot.AddComponent<CameraShakeExplode>();
        }
 
        //配置镜头驱动配置点
        if (cameraPivot == null) {
            // The pivot and the configuration points are built only when missing, so a later
            // ConnectPlayer reuses them and only realigns the pivot.
            cameraPivot = new GameObject("CameraPivot").transform;
            cameraPivot.parent = CameraRoot.transform;
        }
        // The pivot pose is copied from the player before anything is derived from it: the yaw and
        // pitch, baseYaw and the point offsets all read it.
        cameraPivot.position = player.transform.position + cameraPivotOffset;
        cameraPivot.rotation = player.transform.rotation;
        // Unity reports Euler angles in the range 0..360, so a player facing -x gives a yaw of
        // 270.
        mouseY = cameraPivot.eulerAngles.x;
        mouseX = cameraPivot.eulerAngles.y;
        baseYaw = mouseX;

        // Setting the parent keeps the camera's world pose; the LookAt and the roll removal that
        // follow align it with the pivot.
        this.transform.parent = cameraPivot.transform;
        // The camera is turned to look along the pivot's forward direction.
        this.transform.LookAt(this.transform.position + cameraPivot.transform.forward);
        // Rebuilding the rotation from only its x and y Euler angles drops any roll.
        this.transform.rotation = Quaternion.Euler(this.transform.eulerAngles.x, this.transform.eulerAngles.y, 0);

        
        //以缺省点为源，配置镜头配置点
        if (cameraPointDefaultLeft == null) {
            // The configuration points are children of the pivot, so they turn and move with it.
            // Their offsets are fixed once, relative to the pivot's facing, at this first bind.
            cameraPointDefaultLeft = new GameObject("CameraPointDefaultLeft").transform;
            cameraPointDefaultLeft.parent = cameraPivot.transform;
            cameraPointDefaultLeft.position = player.transform.position + cameraPivot.rotation * fixedCameraOffsetLeft;
        }
        // The aim point uses the default point on the same side and the camera's forward, so it
        // has to come after both are set.
        if (cameraPointAimLeft == null) {
            cameraPointAimLeft = new GameObject("CameraPointAimLeft").transform;
            cameraPointAimLeft.parent = cameraPivot.transform;
            //默认镜头位置相对差值
            cameraPointAimLeft.position = cameraPointDefaultLeft.position + this.transform.forward * forwardOffset;
        }
        if (cameraPointDefaultRight == null) {
            cameraPointDefaultRight = new GameObject("CameraPointDefaultRight").transform;
            cameraPointDefaultRight.parent = cameraPivot.transform;
            cameraPointDefaultRight.position = player.transform.position + cameraPivot.rotation * fixedCameraOffsetRight;
        }
        if (cameraPointAimRight == null) {
            cameraPointAimRight = new GameObject("CameraPointAimRight").transform;
            cameraPointAimRight.parent = cameraPivot.transform;
            //默认镜头位置相对差值
            cameraPointAimRight.position = cameraPointDefaultRight.position + this.transform.forward * forwardOffset;
        }
        // Binding places the camera on the default point at once and leaves cameraChanging false,
        // so no easing follows unless the player's state differs from Identity.
        currentCameraType = BattleCameraTypes.Default;
        cameraPointDest = GetCameraPointDefault();
        this.transform.position = cameraPointDest.position;
        cameraChanging = false;
    }

    #region 镜头方向控制

    //根据触控区域输入方向来控制镜头；lookAxis已经换算到了正负的1
    public void RotatePivotByTouch(Vector2 lookAxis) {
        //get the look axis from our controller implementations
        //方向配置用浮点数在[-0.2, 1.2]之间
        float sense = DataCenter.instance.PlayerArchive.RoleData.OpSensitive + 0.5f;
        sense *= 1.5f; //映射到0~30,敏感度太低了
        sense *= screenSizeSen; //根据屏幕尺寸适配灵敏度
        //and pass it to our construct mover
        mouseX += lookAxis.x * xMouseSensitivity * sense * additionMouseSen;
        mouseY -= lookAxis.y * yMouseSensitivity * sense * additionMouseSen;//反向颠倒

        // The limits are ±60 degrees of yaw around the player's facing at bind, and ±30 degrees
        // of pitch around zero.
        mouseX = baseYaw + Extensions.ClampAngle(mouseX - baseYaw, xMinLimit, xMaxLimit);
        // Yaw is clamped as its offset from baseYaw (with baseYaw 90, a yaw of 160 is an offset of
        // 70, outside -60..60), while pitch is clamped as an absolute angle.
        mouseY = Extensions.ClampAngle(mouseY, yMinLimit, yMaxLimit);
    }

    //开镜时候镜头摇摆，受当前姿态影响颤动方向，但与当前镜头朝向无关
    public void RotatePivotByShot(Vector2 lookAxis) {
        // Shot kicks are raw degrees: no sensitivity, screen or state factor is applied to them.
        mouseX += lookAxis.x;
        mouseY -= lookAxis.y;

        mouseX = baseYaw + Extensions.ClampAngle(mouseX - baseYaw, xMinLimit, xMaxLimit);
        mouseY = Extensions.ClampAngle(mouseY, yMinLimit, yMaxLimit);

        shakeByShot = true;
    }

    #endregion

    #region 开启、关闭镜头

    public void StartEffect() {
        Debug.Log("显示战斗镜头！");
        // Toggling enabled starts or stops Unity's LateUpdate calls, so the camera stays where it
        // is while disabled.
        this.enabled = true;
    }

    public void StopEffect() {
        Debug.Log("停止战斗镜头！");
        this.enabled = false;
    }

    #endregion

}
