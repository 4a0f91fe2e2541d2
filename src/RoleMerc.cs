/*
 * Drives a mercenary unit's combat and animation. Each frame, Update picks a target path if there
 * is none, turns toward that target in idle or attack states, and either forces Idle or lets
 * roleAttack request a state through its callbacks. LateUpdate then reads the animator, commits
 * the pending request in nextState to currentState, and fires the matching animator trigger. Birth
 * must run before play, to reset both states, the hp and the spawn position. The target
 * subscription is dropped when the target dies or the converge-fire mode changes, so the next
 * Update searches again.
 */
using UnityEngine;

public class RoleMerc : RoleBase
{
    /// <summary>
    /// Identity marks a state that is reset or has no request pending. CheckNextState treats a
    /// nextState of Identity as nothing to apply.
    /// </summary>
    public enum MercStates : int
    {
        Identity = 0,	// 身份
        Death,		// 死亡
        Run,		// 跑步
        Idle,		// 空闲
        AttackIdle,	// 攻击待机
        Attack,		// 攻击
        Attacked,	// 被打，播放血条特效
    }

    public MercSkinData skinData;

    /// <summary>
    /// The setter casts, so assigning a RoleSkinData that is not a MercSkinData throws
    /// InvalidCastException.
    /// </summary>
    public override RoleSkinData SkinData { get { return skinData; } set { skinData = (MercSkinData)value; } }
    public MercDataArchive ArchiveData { get; set; }

    public GameObject WeaponPrefab{ get; set; }
    public NavPathBase ShotReceiverPath { get; set; }

    // 状态机器
    private MercStates currentState;
    /// <summary>
    /// Holds a state requested during Update until LateUpdate commits it. A later request in the
    /// same frame overwrites an earlier one.
    /// </summary>
    private MercStates nextState;
    /// <summary>
    /// Refreshed in LateUpdate before the controllers read it, so they compare against the
    /// animator's current layer-0 state.
    /// </summary>
    private AnimatorStateInfo stateInfo;
    private WeaponControlMerc weaponController;

    // 攻击
    public RoleAttack roleAttack = new RoleAttack();

    // 动画根状态名
    private int HashDeath0		= Animator.StringToHash("Death0");
    private int HashDeath1		= Animator.StringToHash("Death1");
    private int HashRun	= Animator.StringToHash("Run");
    private int HashIdle		= Animator.StringToHash("CrouchIdle");
    private int HashAttackIdle = Animator.StringToHash("AttackIdle");

    private int HashAttack		= Animator.StringToHash("Attack");
    private int HashAttacked	= Animator.StringToHash("Attacked");

    /// <summary>
    /// Strips the gameplay parts (audio events, the Shadow child, weapon control, navigation, hp
    /// and this script) and leaves the model for display. Unity's Destroy takes effect at the end
    /// of the frame, and OnDestroy still removes the converge-fire handler.
    /// </summary>
    public void ShowMode()
    {
        var evts = RoleAnimator.gameObject.GetComponent<DarkTonic.MasterAudio.EventSounds>();
        Destroy(evts);
        Destroy(transform.Find("Shadow").gameObject);
        Destroy(weaponController);
        Destroy(RoleNav.NavAgent);
        Destroy(RoleNav);
        Destroy(RoleHp);
        Destroy(this);
    }

    // Use this for initialization
    public override void Awake()
    {
        base.Awake();

        // 导航
        RoleNav = GetComponent<RoleNavMerc>();
        if (RoleNav == null)
        {
            Debug.Log("Missing RoleNav!");
        }

        // 获取时装的血量设置
        RoleHp = GetComponent<HpDamage>();
        if (RoleHp == null)
        {
            Debug.LogError("Missing HpDamage!");
        }
        // Field events
        RoleHp.OnTakeDamage += this.OnTakeDamage;

        // 动画
        RoleAnimator = transform.Find("Fbx_Char").GetComponent<Animator>();
        if (RoleAnimator == null)
        {
            Debug.LogError("Missing playerAnimator!");
        }

        // 武器控制
        weaponController = GetComponent<WeaponControlMerc>();
        if (weaponController == null)
        {
            Debug.LogError("Missing WeaponControlMerc!");
        }
        weaponController.WeaponOwner = this;

        // 攻击
        roleAttack.CreateAttack(this, HashAttackIdle, HashAttack);
        roleAttack.OnIdleWait = this.OnIdleWait;
        roleAttack.OnAttackIdleWait = this.OnAttackIdleWait;
        roleAttack.OnAttackAnimFire = this.OnAttackAnimFire;
        roleAttack.OnAttackRealFire = this.OnAttackRealFire;

        // 收敛火力
        DataCenter.instance.OnConvergeFireChanged += this.OnConvergeFireChanged;
    }

    public override void Start()
    {
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        DataCenter.instance.OnConvergeFireChanged -= this.OnConvergeFireChanged;
    }

    // Update is called once per frame
    void Update()
    {
        // The order gives the target search a chance to set a target before rotation uses it, and
        // lets StatesProgress queue nextState for this frame's LateUpdate.
        SearchShotTarget();
        RotateWithTarget();
        StatesProgress();
    }

    void LateUpdate()
    {
        // 如果在动画转化过程中
        if (RoleAnimator.IsInTransition(0) || !RoleAnimator.gameObject.activeSelf)
        {
            return;
        }
        // 得到当前的状态值
        stateInfo = RoleAnimator.GetCurrentAnimatorStateInfo(0);
        CheckNextState();
        UpdateRoleState();
    }

    // 角色诞生在出生点
    public override void Birth()
    {
        Debug.Log("佣兵角色出现！+");

        // This local shadows the field with the same value, cast through the property.
        MercSkinData skinData = SkinData as MercSkinData;

        // 状态
        currentState = MercStates.Identity;
        nextState = MercStates.Identity;

        // 武器
        weaponController.Birth();
        // 血量
        RoleHp.hpTotal = skinData.MercArchive.TotalData.P10Hp;
        RoleHp.Birth();
        // 导航
        BattlePathMerc path = RoleNav.RolePath as BattlePathMerc;
        // The unit teleports to the path's birth point and then starts navigating to the
        // destination point.
        RoleNav.NavPointIndex = path.birthPointIndex;
        transform.position = RoleNav.CurrentNavPoint().transform.position;
        RoleNav.GoDestPoint();
        Debug.Log("佣兵角色出现！-");
    }

    public void OnTakeDamage(DamageInfo damageInfo)
    {
    }

    public bool HasShotTarget()
    {
        return ShotReceiverPath != null;
    }

    /// <summary>
    /// This assumes a target exists (see HasShotTarget). In converge-fire mode, a role in the path
    /// that is not a RoleEnemy leaves the result at Vector3.zero. Otherwise each call picks a
    /// random damage point on the target.
    /// </summary>
    public Vector3 ShotPoint()
    {
        Vector3 targetPoint = Vector3.zero;
        if (DataCenter.instance.IsConvergeFire)
        {
            RoleEnemy enemy = ShotReceiverPath.RoleInPath as RoleEnemy;
            if (enemy != null)
            {
                targetPoint = enemy.ConvergeFireTarget.transform.position;
            }
        }
        else
        {
            targetPoint = ShotReceiverPath.RoleInPath.GetRandomDamagePoint();
        }
        return targetPoint;
    }

    /// <summary>
    /// This runs only when no target is held, so the target stays fixed until
    /// DisconnectShotReceiver clears it. The OnDeath subscription lets the next Update choose a new
    /// path after the target dies.
    /// </summary>
    private void SearchShotTarget()
    {
        if (ShotReceiverPath == null)
        {
            PathController pathController = BattleUIController.instance.GetPathController();
            if (DataCenter.instance.IsConvergeFire)
            {
                ShotReceiverPath = pathController.GetConvergeFirePath();
            }
            else
            {
                ShotReceiverPath = pathController.GetRandomAlivePath();
            }

            if (ShotReceiverPath != null)
            {
                ShotReceiverPath.RoleInPath.RoleHp.OnDeath += this.OnRoleDeath;
            }
        }
    }

    private void OnRoleDeath()
    {
        DisconnectShotReceiver();
    }

    /// <summary>
    /// The handler is removed before the path is cleared, because afterward there would be no
    /// reference left to unsubscribe from.
    /// </summary>
    private void DisconnectShotReceiver()
    {
        if (ShotReceiverPath != null)
        {
            ShotReceiverPath.RoleInPath.RoleHp.OnDeath -= this.OnRoleDeath;
            ShotReceiverPath = null;
        }
    }

    /// <summary>
    /// Dropping the target here makes the next search use the new mode's path choice.
    /// </summary>
    private void OnConvergeFireChanged()
    {
        DisconnectShotReceiver();
    }

    private void RotateWithTarget()
    {
        if (IsRotateEnable(currentState))
        {
            FaceToTarget();
        }
    }

    private bool IsRotateEnable(MercStates inState)
    {
        switch (inState)
        {
            case MercStates.Idle:
            case MercStates.AttackIdle:
            case MercStates.Attack:
                return true;
            default:
                return false;
        }
    }

    private void FaceToTarget()
    {
        if (ShotReceiverPath == null)
        {
            return;
        }
        RoleBase targetRole = ShotReceiverPath.RoleInPath;
        Vector3 targetPoint = targetRole.transform.position;
        // Matching the height keeps LookAt rotating only around the vertical axis, so the unit
        // never tilts toward a higher or lower target.
        targetPoint.y = transform.position.y;
        transform.LookAt(targetPoint);
    }

    /// <summary>
    /// 状态机的进度
    /// </summary>
    private void StatesProgress()
    {
        // Each of these three gates forces Idle and skips roleAttack, so attack logic runs only
        // while no enemy camera is playing, the patrol alarm is raised, and the game is running.
        if (CameraManager.instance.IsPlayingEnemyCamera)
        {
            nextState = MercStates.Idle;
            return;
        }

        RoundController roundControl = BattleUIController.instance.GetRoundController();

        // 如果巡逻没有被触发，就停止动作
        if (!roundControl.IsPatrolAlarm)
        {
            nextState = MercStates.Idle;
            return;
        }

        // 如果当前游戏结束了，就停止动作
        if (!BattleUIController.instance.IsGameRunning())
        {
            nextState = MercStates.Idle;
            return;
        }

        // 游戏正常，那么就进入攻击
        roleAttack.AttackUpdate();
    }


    // ----------------- 攻击的委托 -----------------
    private void OnIdleWait()
    {
        nextState = MercStates.Idle;
    }

    private void OnAttackIdleWait()
    {
        nextState = MercStates.AttackIdle;
    }

    private void OnAttackAnimFire()
    {
        nextState = MercStates.Attack;
    }

    private void OnAttackRealFire()
    {
        weaponController.Fire();
    }

    // --------------以下是状态机--------------


    //判断下一个状态动作
    private void CheckNextState()
    {
        // Identity means no request, so currentState stays unchanged.
        if (nextState == MercStates.Identity)
        {
            return;
        }
        //根据当前状态选择下一个动作
        switch (currentState)
        {
            case MercStates.Identity:
                currentState = nextState;
                break;
            case MercStates.Death:
                currentState = nextState;
                break;
            case MercStates.Run:
                currentState = nextState;
                break;
            case MercStates.Idle:
                currentState = nextState;
                break;
            case MercStates.AttackIdle:
                currentState = nextState;
                break;
            case MercStates.Attack:
                currentState = nextState;
                break;
            case MercStates.Attacked:
                currentState = nextState;
			    break;
        }

        // The request is consumed once. Without this reset, the state would be re-applied every
        // frame.
        nextState = MercStates.Identity;
    }

    private void UpdateRoleState()
    {
        switch (currentState)
        {
            case MercStates.Death:
                DeathController();
                break;
            case MercStates.Run:
                RunController();
                break;
            case MercStates.Idle:
                IdleController();
                break;
            case MercStates.AttackIdle:
                AttackIdleController();
                break;
            case MercStates.Attack:
                AttackController();
                break;
            case MercStates.Attacked:
                AttackedController();
                break;
        }
    }

    private void DeathController()
    {
        // Triggers are set only while the animator is not already in the target state. If the
        // trigger were set again after arrival, it could restart or re-queue the animation. For
        // example, once the animator plays Death0 or Death1, nothing further is set.
        if (stateInfo.shortNameHash == HashDeath0 || stateInfo.shortNameHash == HashDeath1)
        {
            return;
        }
        RoleAnimator.SetTrigger("death");
        // deathType is always 0 here. In this code, Death1 is only recognized as already dead.
        RoleAnimator.SetInteger("deathType", 0);
    }

    private void RunController()
    {
        if (stateInfo.shortNameHash == HashRun)
        {
            return;
        }
        RoleAnimator.SetTrigger("run");
    }

    private void IdleController()
    {
        if (stateInfo.shortNameHash == HashIdle)
        {
            return;
        }
        RoleAnimator.SetTrigger("idle");
    }

    private void AttackIdleController()
    {
        // This skips the trigger when HashAttackIdle equals HashAnimUnset, as well as when the
        // animator is already in AttackIdle.
        if (HashAttackIdle == HashAnimUnset || stateInfo.shortNameHash == HashAttackIdle)
        {
            return;
        }
        RoleAnimator.SetTrigger("attackIdle");
    }

    private void AttackController()
    {
        if (stateInfo.shortNameHash == HashAttack)
        {
            return;
        }
        // The Attack state is entered through OnAttackAnimFire. The shot itself goes through
        // OnAttackRealFire and weaponController.Fire, separately from this trigger.
        RoleAnimator.SetTrigger("attack");
    }

    private void AttackedController()
    {
        if (stateInfo.shortNameHash == HashAttacked)
        {
            return;
        }
        RoleAnimator.SetTrigger("attacked");
    }
}
