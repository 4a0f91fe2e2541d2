/*
 * Plays a cinematic that follows a bullet from the shooter to the victim through a sequence of
 * camera steps. Start instantiates the bullet prefab once, hides it and hooks its arrival
 * callback. SetData records the shot and hit points and binds each step to the matching camera
 * transform of the bullet; StartEffect begins step 0, fires the bullet at the end of the frame and
 * enables the component. Update marks a step finished from the bullet's travelled distance, and
 * LateUpdate moves and turns the camera for the current step. After the last step LateUpdate
 * waits, then calls TimeOut, which restores the time scale and raises OnTimeOut.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 处理子弹接近时的电影镜头；
/// </summary>
public class BulletTimeCamera : MonoBehaviour {
    #region 子弹时间需要用到的数据

    /// <summary>
    /// Created in Start, so SetData and StartEffect depend on Start having run first.
    /// </summary>
    public GameObject GoBullet { get; set; } //子弹实例；可能被重用；

    /// <summary>
    /// Set by SetData; OnBulletReachDest reads its damage and victim.
    /// </summary>
    private RoleKillInfo KillInfo { get; set; } //击杀信息；

    private Vector3 BulletShotPos { get; set; } //射击点，全程不变；
    private Quaternion BulletShotRotation { get; set; } //射击角度，全程不变；
    //从killinfo里面拿的子弹目的地该设置分离设定；主镜头找目标期间，目标会动的，因此，需要记录下来；
    private Transform BulletTargetPos { get; set; } //命中点，全程不变；
    
    /// <summary>
    /// Index into bulletTimeSteps. ChangeStep sets it, each advance raises it by one, and
    /// IsStepChangeEnable keeps it from passing Count - 1.
    /// </summary>
    private int BulletStepIndex { get; set; }

    #endregion

    #region 子弹时间参数配置

    [Tooltip("子弹根对象Prefab，对象中包含特效，子弹，镜头偏移信息等")]
    public GameObject goBulletPrefab = null;

    /// <summary>
    /// SetData pairs each step by index with an entry of the bullet's goCameras list.
    /// </summary>
    public List<BulletTimeData> bulletTimeSteps = new List<BulletTimeData>();


    /// <summary>
    /// The wait is counted with Time.deltaTime, which is scaled, so under a last step with
    /// flyTimeScale 0.5 the 3 seconds last 6 real seconds.
    /// </summary>
    [Tooltip("子弹到达终点后镜头持续等待时间")]
    public float waitKilledTime = 3.0f;

    #endregion

    #region 子弹时间运行时的动态数据

    private Camera mainCamera = null; //主摄像机需要额外控制FOV

    private float waitedKilledTime = 0; //子弹时间等待时间
    /// <summary>
    /// Once set, Update and LateUpdate return at once until StartEffect clears it.
    /// </summary>
    private bool isTimeOut = false; //是否子弹时间结束

    #region 子弹时间完成回调

    /// <summary>
    /// Called by TimeOut after the time scale is back to 1.
    /// </summary>
    public CameraTimeOutDelegate OnTimeOut = null;

    public delegate void CameraTimeOutDelegate();

    #endregion

    #endregion

    #region 生命周期处理

    void Start() {
        //主相机没有设置则设置为主相机
        mainCamera = Camera.main;
        // Camera.main is the scene's main camera, used here for FOV; when there is none, Start
        // returns before the bullet is created.
        if (mainCamera == null) {
            Debug.Log("未指定主相机错误！");
            return;
        }

        //实例化子弹对象
        GoBullet = Instantiate(goBulletPrefab) as GameObject;
        GoBullet.name = "BulletTimeRoot";
        GoBullet.transform.localScale = Vector3.one;
        GoBullet.transform.position = Vector3.zero;
        //挂载到BattleCamera上，不影响子弹；
        GoBullet.transform.parent = GoBullet.transform.root;

        GoBullet.SetActive(false); //镜头暂时不显示，交给战斗系统来打开

        //添加命中时间的处理
        WeaponBulletBulletTime buffTime = GoBullet.GetComponent<WeaponBulletBulletTime>();
        // The bullet component calls this on arrival, which triggers the hit effect and the death
        // animation.
        buffTime.OnDead = OnBulletReachDest;

        this.enabled = false; //默认是不显示的；战斗启动的时候再打开；
    }

    /// <summary>
    /// Update runs before LateUpdate in the same frame, so a step marked finished here is acted on
    /// in that frame's LateUpdate.
    /// </summary>
    void Update() {
        if (isTimeOut) return; //子弹镜头播放完毕后，从这里截住后续的计算；

        //过程数据
        BulletTimeData stepData = BulletStepData();
        if (stepData == null) return;

        WeaponBulletBulletTime bullet = GoBullet.GetComponent<WeaponBulletBulletTime>();
        // Both distances are measured from the fixed shot point; totalDis uses the target
        // transform, which moves with the victim.
        float totalDis = Vector3.Distance(BulletShotPos, BulletTargetPos.position);
        float currentDis = Vector3.Distance(BulletShotPos, bullet.BulletWarhead.transform.position);

        // The travelled distance is counted from the shot point, not from where the step began, so
        // each flyDistance is a cumulative threshold: with steps at 5 and 12, the second ends when
        // the warhead is 12 from the shot point. A later step with a smaller value finishes on its
        // first frame.
        stepData.FlyDistancePassed = currentDis;


        //如果镜头走过的路程距离超过了预定值，就认为已经进入下一个镜头；
        //这个值为0，用来处理一开始；累计飞行值为0的情况
        //没达到预定距离，也可能概率上的发生子弹winder；后续计算不正常；
        if (stepData.FlyDistancePassed >= stepData.flyDistance || stepData.FlyDistancePassed >= totalDis) {
            stepData.IsFinished = true;
        }
        //winder的距离到终点距离小于0.01时，也认为播放结束；
        if (Vector3.Distance(bullet.BulletWarhead.transform.position, BulletTargetPos.position) < 0.01f) {
            stepData.IsFinished = true;
        }
    }

    void LateUpdate() {
        if (isTimeOut) return;

        //过程数据
        BulletTimeData stepData = BulletStepData();
        if (stepData == null) return;

        WeaponBulletBulletTime bullet = GoBullet.GetComponent<WeaponBulletBulletTime>();

        //调整镜头
        mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, stepData.fovDefault, stepData.smoothCameraFOV * Time.deltaTime);
        if (stepData.isCameraFixedPos) {
            //位置固定不变
        }
        else if (stepData.isCameraInstPos) {
            //移动规则为绝对时，瞬间移动到规定位置；
            this.transform.position = stepData.cameraOffset.position;
        }
        else {
            //规则为相对时，相对镜头参考点的偏移；
            this.transform.position = Vector3.Lerp(this.transform.position, stepData.cameraOffset.position, stepData.smoothCameraForward * Time.deltaTime);
        }

        if (stepData.isCameraLookAt) {
            // Looking at the warhead every frame keeps the bullet centred while the camera moves.
            this.transform.LookAt(bullet.BulletWarhead.transform.position);
        }
        else {
            //不看向子弹时，使用参考点的朝向；
            this.transform.rotation = stepData.cameraOffset.rotation;
        }

        //如果进入下一个退出，则可以循环播放，或者继续下一个镜头的计算；
        if (stepData.IsFinished) {
            //退出循环的条件是，时间消逝到了就行；
            if (IsStepChangeEnable()) {
                // IsStepChangeEnable is true for every index but the last, so a finished step
                // moves straight on; the wait starts only after the last step.
                ChangeStepToNext();
            }
            else {
                waitedKilledTime += Time.deltaTime;
                if (waitedKilledTime >= waitKilledTime) {
                    //倒计时结束后退出时候，幸好认为整个镜头播放结束
                    Debug.Log("子弹时间结束！" + BulletStepIndex + "/" + waitedKilledTime + "/" + waitKilledTime);
                    // The component stays enabled; only isTimeOut stops further work in later
                    // frames.
                    TimeOut();
                    return;
                }
            }
        }
    }

    #endregion

    #region 游戏数据注入，子弹位置计算，飞行参考点处理

    /// <summary>
    /// 游戏内容放到引擎，客户端上
    /// </summary>
    /// <param name="killInfo"></param>
    public void SetData(RoleKillInfo killInfo) {
        // Call this before StartEffect, which reads each step's cameraOffset set here.
        KillInfo = killInfo;

        // Position and rotation are structs, so the shot pose is copied here and later weapon
        // movement does not change it.
        BulletShotPos = killInfo.RoleDamage.Weapon.bulletBirthPoint.position;
        BulletShotRotation = killInfo.RoleDamage.Weapon.bulletBirthPoint.rotation;
        // The target marker is created once and reused for later kills.
        if (BulletTargetPos == null) {
            GameObject emptyPoint = new GameObject();
            BulletTargetPos = emptyPoint.transform;
        }
        //跟随目标，并允许自生移动；
        BulletTargetPos.position = killInfo.RoleDamage.HitPoint;
        // Placing the marker at the hit point before parenting keeps that world position, after
        // which it follows the victim.
        BulletTargetPos.parent = killInfo.RoleDamage.GoVictim.transform;

        GoBullet.transform.position = BulletShotPos;
        GoBullet.transform.rotation = BulletShotRotation;

        //target实在游戏内部设置的，在子弹时间时需要做镜头跟随计算；需要提示上层设计人员拷贝target到bullettimecamera预设中；
        WeaponBulletBulletTime bullet = GoBullet.GetComponent<WeaponBulletBulletTime>();
        if (bulletTimeSteps.Count != bullet.goCameras.Count) {
            Debug.LogWarning("子弹时间的子弹prefab中，需设定和子弹时间参数列表数量相同的相机位置对象！");
        }

        //子弹prefab中的镜头都是相对位置，所以可以直接从prefab中拷贝镜头参考对象；
        for (int i = 0; i < bulletTimeSteps.Count; ++i) {
            // Step i reads camera i from the bullet component; the transform itself is shared, not
            // copied, so its later movement is what the camera follows.
            bulletTimeSteps[i].cameraOffset = bullet.goCameras[i].transform;
        }

        // The bullet receives the hit position as a value taken at this moment.
        bullet.DestPoint = BulletTargetPos.position;

    }



    #endregion

    #region 镜头播放进行阶段切换；

    /// <summary>
    /// Runs from the bullet's OnDead callback. It plays the hit effect and, when the victim is a
    /// RoleEnemy, its death action, and leaves the camera step unchanged.
    /// </summary>
    private void OnBulletReachDest() {
        Debug.Log("子弹到达目标位置！");

        DamageInfo damage = KillInfo.RoleDamage;
        if (damage == null || damage.Weapon == null) {
            Debug.LogWarning("击杀信息或武器属性为空错误！");
            return;
        }

        Debug.Log("播放敌人暴血特效！");
        damage.Weapon.PlayHitEffect(damage.GoHitPrefab, damage.HitPoint, damage.HitDirection);
        Debug.Log("播放敌人死亡动画！");
        RoleEnemy enemy = KillInfo.RoleInfo as RoleEnemy;
        if (enemy != null) {
            enemy.ActionDeath();
        }  
    }

    //阶段切换开关；
    private  bool IsStepChangeEnable() {
        // With three steps this is true for indexes 0 and 1 and false for 2, the last.
        if (BulletStepIndex >= 0 && BulletStepIndex < bulletTimeSteps.Count - 1)
            return true;
        return false;
    }

    //进入下一个镜头
    private void ChangeStepToNext() {
        // The log shows step numbers counted from 1.
        Debug.Log("进入下一阶段相机特效" + (BulletStepIndex+1) + "->" + (BulletStepIndex+2));
        ++BulletStepIndex;
        ChangeStep(BulletStepIndex);
    }

    private void ChangeStep(int index) {
        // Clears the step's progress and applies its flyTimeScale to Time.timeScale, which stays
        // in force until the next step or until TimeOut.
        BulletStepIndex = index;
        //进入下一个状态
        BulletTimeData stepData = BulletStepData();
        ResetStepData(stepData);
        Time.timeScale = stepData.flyTimeScale;

        WeaponBulletBulletTime warhead = GoBullet.GetComponent<WeaponBulletBulletTime>();
        float totalDis = Vector3.Distance(BulletShotPos, BulletTargetPos.position);
        float currentDis = Vector3.Distance(BulletShotPos, warhead.BulletWarhead.transform.position);
        Debug.Log("进入第" + (BulletStepIndex+1) + "个镜头，子弹飞行passed=" + currentDis + "/" + totalDis);
    }

    private void ResetStepData(BulletTimeData stepData) {
        stepData.IsFinished = false;
        // Update overwrites FlyDistancePassed on its next run, so the lasting effect here is
        // clearing IsFinished.
        stepData.FlyDistancePassed = 0;
    }


    public BulletTimeData BulletStepData() {
        // Expects at least one step; BulletStepIndex is kept within range by IsStepChangeEnable.
        return bulletTimeSteps[BulletStepIndex];
    }

    #endregion

    #region 子弹时间结束处理
    private void TimeOut() {
        // Normal time is restored before notifying, so the listener sees a time scale of 1;
        // waitedKilledTime is pinned at the limit.
        Time.timeScale = 1f;
        waitedKilledTime = waitKilledTime;
        isTimeOut = true;

        if (OnTimeOut != null) {
            OnTimeOut();
        }
    }
    #endregion

    #region 战斗系统控制子弹时间的开启和关闭

    public void StartEffect() {
        Debug.Log("显示子弹时间特效！");
        //显示子弹prefab相关特效
        GoBullet.SetActive(true);
        //重置计数器
        waitedKilledTime = 0;
        // These resets let the same component play again for a new kill after a new SetData.
        isTimeOut = false;

        //切换到第一个镜头；
        ChangeStep(0);

        //设定汇总开始时的位置
        BulletTimeData curStepData = BulletStepData();
        // The camera is placed on the first step's point at once, since a relative step would
        // otherwise lerp from wherever the camera was last left.
        transform.position = curStepData.cameraOffset.position;

        //延迟1帧，保证位置充分改变，每帧进行位置计算改变，计算的位置变更难以控制；
        DelayDoAction(delegate() {
            WeaponBulletBulletTime bullet = GoBullet.GetComponent<WeaponBulletBulletTime>();
            // The zero delay makes DoAction run Shot at the end of the current frame.
            bullet.Shot();
        }, 0);

        this.enabled = true;
    }

    public void StopEffect() {
        Debug.Log("停止子弹时间特效！");

        this.enabled = false;
    }

    //开启一个延迟执行的协程
    public void DelayDoAction(Action action, float delayTime) {
        StartCoroutine(DoAction(action, delayTime));
    }

    private IEnumerator DoAction(Action action, float delayTime) {
        // A delay of 0.0001 or less waits only until the end of the frame; longer delays use
        // WaitForSeconds, which follows the scaled time set by the current step.
        if (delayTime <= 0.0001f) {
            yield return new WaitForEndOfFrame();
        }
        else {
            yield return new WaitForSeconds(delayTime);
        }
        action();
    }
    #endregion
}
