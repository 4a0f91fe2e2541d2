/*
 * Runs the player character in battle as a state machine over PlayerStates, kept in step with the
 * character's Animator. UI button handlers pick a target state from the current one and store it
 * in nextState. FixedUpdate runs each state's work (shooting, reloading, weapon swaps, nav
 * arrival, death), which may also queue a nextState, and it resizes the CharacterController
 * capsule. LateUpdate turns the body toward the camera and drives AimIK. Once the Animator is out
 * of a transition, LateUpdate commits nextState only if the current state's ...ToValid table
 * allows it, then fires the matching Animator trigger. The stateChanged flag links the two loops:
 * it is set when a trigger fires and cleared by the FixedUpdate step that runs the new state's
 * one-shot action.
 */
using UnityEngine;
using DG.Tweening;
using RootMotion.FinalIK;
using DarkTonic.MasterAudio;

/// <summary>
/// RoleNav, RoleHp and damagePoints are not declared here, so they come from RoleBase. Awake
/// assigns RoleNav and RoleHp from components on this GameObject, and GetRandomDamagePoint reads
/// damagePoints.
/// </summary>
public class RolePlayer : RoleBase
{
	public PlayerSkinData skinData;

	public float zoomAxis = 0;

	public Vector2 moveAxis = Vector2.zero;

	public float rotateSensitivity = 1.0f;

	public float moveRotateSpeed = 20f;

	/// <summary>
	/// Standing capsule used by UpdateCharacterController: 2 units tall and centred at y 0.98, so
	/// it spans about y -0.02 to 1.98 in local space.
	/// </summary>
	public Vector3 standCenter = new Vector3(0.12f, 0.98f, 0);
	public float standHeight = 2.0f;

	/// <summary>
	/// Crouch capsule is half as tall and centred at y 0.5, so it spans local y 0 to 1. It is used
	/// for the crouch states, AttackIdle3/Attack3 and Death.
	/// </summary>
	public Vector3 crouchCenter = new Vector3(0.12f, 0.5f, 0);
	public float crouchHeight = 1.0f;

	/// <summary>
	/// Backing value for InScreenSide, whose setter also mirrors the transform.
	/// </summary>
	private RolePoseSide roleInScreenSide;
	private Transform bodyHips;
	private BattleCamera battleCamera;
	private WeaponControlPlayer weaponController;
	private CharacterController characterController;
	private Animator playerAnimator;
	private AimIK aimIK;
	/// <summary>
	/// Scene object created in Awake. Start hands its transform to the AimIK solver as the target,
	/// and RotateWithCamera moves it every LateUpdate.
	/// </summary>
	private GameObject aimTarget;
	bool fireBtnPressed = false;
	/// <summary>
	/// The setter uses an as-cast, so assigning a RoleSkinData that is not a PlayerSkinData stores
	/// null instead of throwing.
	/// </summary>
	public override RoleSkinData SkinData
	{
		get {
			return this.skinData;
		}
		set {
			this.skinData = value as PlayerSkinData;
		}
	}
		
	public RolePoseSide InScreenSide
    {
        get
        {
            return roleInScreenSide;
        }
        set
        {
            roleInScreenSide = value;
            // Left restores the normal scale and Right sets X to -1, which mirrors the whole
            // hierarchy. A value other than Left or Right is still stored but leaves the scale as
            // it was.
            switch (roleInScreenSide)
            {
                case RolePoseSide.Left:
                    transform.localScale = new Vector3(1, 1, 1);
                    break;
                case RolePoseSide.Right:
                    transform.localScale = new Vector3(-1, 1, 1);
                    break;
            }
        }
    }

	public AimIK AimIK
	{
		get {
			return aimIK;			
		}
	}

	public GameObject AimTarget
	{
		get {
			return aimTarget;
		}
	}

    /// <summary>
    /// Picks one damage point uniformly. The integer Random.Range excludes its upper bound, so with
    /// 3 points the index is 0, 1 or 2. With no points it logs and falls back to the role's own
    /// position.
    /// </summary>
    public override Vector3 GetRandomDamagePoint()
    {
        if (damagePoints.Count == 0)
        {
            UnityEngine.Debug.Log("缺少玩家伤害点设定!");
            return transform.position;
        }
        int index = UnityEngine.Random.Range(0, damagePoints.Count);
        return damagePoints[index].position;
    }

	/// <summary>
	/// Strips the gameplay components so only the animated model remains for display. Unity defers
	/// Destroy until after the current update loop, so RoleNav.NavAgent can still be read after
	/// earlier calls in this method. Destroying this script last ends its own FixedUpdate and
	/// LateUpdate callbacks.
	/// </summary>
	public void ShowMode()
	{
        EventSounds player = playerAnimator.gameObject.GetComponent<EventSounds>();
        Destroy(player);

        Destroy(transform.Find("Shadow").gameObject);

		// 模型展示：
		Destroy(weaponController);

		Destroy(characterController);

		Destroy(aimIK);

        Destroy(RoleNav.NavAgent);
		Destroy(RoleNav);

        Destroy(RoleHp);

        Destroy(aimTarget);
		
		Destroy(this);
	}

    public override void Awake()
    {
        // The default effect prefab paths are applied only when the inspector left them empty, and
        // they are set before base.Awake runs.
        if (string.IsNullOrEmpty(prebNameEfxFirstAid))
        {
            prebNameEfxFirstAid = "Widgets/Prefab_Efx_FirstAid";
        }
        if (string.IsNullOrEmpty(prebNameEfxRespawn))
        {
            prebNameEfxRespawn = "Widgets/Prefab_Efx_Respawn";
        }
        base.Awake();

		bodyHips = transform.Find("Fbx_Char/Bip001");
		if (bodyHips == null)
		{
			Debug.LogError("Missing bodyHips!");
		}

		// battleCamera stays null when no camera tagged MainCamera exists at Awake.
		// RotateWithCamera and lookPoint both need it, so a main camera with a BattleCamera
		// component must be present by then.
		if (Camera.main != null)
		{
			battleCamera = Camera.main.GetComponent<BattleCamera>();
		}

        weaponController = GetComponent<WeaponControlPlayer>();
        if (weaponController == null)
        {
            Debug.Log("Missing weaponController!");
        }
        weaponController.WeaponOwner = this;

        characterController = GetComponent<CharacterController>();
        if (characterController == null)
        {
            Debug.LogError("Missing CharacterController!");
        }

        // The Animator sits on the Fbx_Char child, not on this object, so every state query and
        // trigger in this class goes to that child.
        playerAnimator = transform.Find("Fbx_Char").GetComponent<Animator>();
        if (playerAnimator == null)
        {
            Debug.LogError("Missing playerAnimator!");
        }

		aimIK = GetComponent<AimIK>();
		if (aimIK == null)
		{
			Debug.LogError("Missing AimIK!");
		}

        RoleNav = GetComponent<RoleNavPlayer>();
        if (RoleNav == null)
		{
			Debug.Log("Missing RoleNav!");
		}

        RoleHp = GetComponent<HpDamage>();
        if (RoleHp == null)
        {
            Debug.LogError("Player Missing HpDamage!");
        }
        // Damage reaches this class through the HpDamage event, so OnTakeDamage runs whenever that
        // component raises it.
        RoleHp.OnTakeDamage += OnTakeDamage;

		// Created here so that Start can rely on it, because Unity calls Awake before Start on
		// this object.
		aimTarget = new GameObject("AimTarget");
    }

	public override void Start()
	{
		// AimIK starts disabled. RotateWithCamera turns it on only for AttackIdle1/2/4 and
		// Attack1/2/4.
		aimIK.solver.target = aimTarget.transform;
		aimIK.enabled = false;
    }

	void Update()
	{

	}

	#region 角色状态

	/// <summary>
	/// These are hashes of Animator state names, compared against AnimatorStateInfo.shortNameHash,
	/// which hashes the state name without its layer path. The strings must match the controller's
	/// state names exactly.
	/// </summary>
	private int HashIdentity = Animator.StringToHash("Identity");
	private int HashStandIdle = Animator.StringToHash("StandIdle");
	private int HashStandIdle0 = Animator.StringToHash("StandIdle0");
	private int HashCrouchIdle = Animator.StringToHash("CrouchIdle");
	private int HashCrouchChangeWeapon = Animator.StringToHash("CrouchChangeWeapon");
	private int HashCrouchChangeMag = Animator.StringToHash("CrouchChangeMag");
	private int HashAttackIdle1 = Animator.StringToHash("AttackIdle1");
	private int HashAttackIdle2 = Animator.StringToHash("AttackIdle2");
    private int HashAttackIdle3 = Animator.StringToHash("AttackIdle3");
    private int HashAttackIdle4 = Animator.StringToHash("AttackIdle4");
    private int HashAttack1 = Animator.StringToHash("Attack1");
	private int HashAttack2 = Animator.StringToHash("Attack2");
    private int HashAttack3 = Animator.StringToHash("Attack3");
    private int HashAttack4 = Animator.StringToHash("Attack4");
    private int HashStandChangeWeapon = Animator.StringToHash("StandChangeWeapon");
	private int HashRun = Animator.StringToHash("Run");
	private int HashDeath = Animator.StringToHash("Death");

	/// <summary>
	/// The committed state, changed only by CheckNextState and by Birth. All per-state logic
	/// switches on it.
	/// </summary>
	[HideInInspector]
	public PlayerStates currentState;
	/// <summary>
	/// The pending request, where Identity means none. Button handlers, autoNav,
	/// PlayerStatesProgress and NextToDeath write it, and CheckNextState consumes and clears it, so
	/// the last writer before LateUpdate wins.
	/// </summary>
	private PlayerStates nextState;
	/// <summary>
	/// Snapshot of Animator layer 0. It is refreshed at the start of FixedUpdate and again in
	/// LateUpdate, before the Try* and IsAnimator* helpers read it.
	/// </summary>
	private AnimatorStateInfo stateInfo;
	public delegate void HpChangeDelegate(bool hurt);
	/// <summary>
	/// Raised with hurt = true after damage, and with false after first aid or Birth.
	/// </summary>
	public HpChangeDelegate OnHpChanged;
	public delegate void WeaponChangeDelegate();
	public WeaponChangeDelegate OnChangeWeaponBegan;
	/// <summary>
	/// UpdatePlayerState sets this whenever a Try* method fires a trigger. PlayerStatesProgress
	/// clears it once that state's one-shot action has run: the weapon swap, reload start,
	/// AttackIdle3/4 shot or crouch facing reset. In states with no such action it simply stays
	/// set.
	/// </summary>
	private bool stateChanged = false;
	/// <summary>
	/// True while a panel reload carries on through a run. While it is set, CheckClickValid limits
	/// requests to Run, Death and CrouchIdle. The CrouchIdle step finishes the reload once the
	/// panel reports it has stopped.
	/// </summary>
	private bool isChangeMagRun = false;

	/// <summary>
	/// Order matters here. autoNav and PlayerStatesProgress may queue a state first, then
	/// NextToDeath runs after them, so a dead role's Death request overwrites anything queued in
	/// the same step.
	/// </summary>
	void FixedUpdate()
	{
		stateInfo = playerAnimator.GetCurrentAnimatorStateInfo(0);
        autoNav();

        PlayerStatesProgress();

		NextToDeath();

		UpdateCharacterController();
	}

	/// <summary>
	/// Rotation and AimIK update every frame. While layer 0 is blending, the method stops early and
	/// nextState stays pending until the transition ends, so no trigger is fired mid-blend.
	/// </summary>
	void LateUpdate()
	{
		RotateWithCamera();

		stateInfo = playerAnimator.GetCurrentAnimatorStateInfo(0);
		if (playerAnimator.IsInTransition(0))
		{
			return;
		}

		CheckNextState();

		UpdatePlayerState();
	}

    /// <summary>
    /// When the agent reaches its point, navigation stops and CrouchIdle is requested. RunToValid
    /// accepts that request, which ends the Run state.
    /// </summary>
    void autoNav()
    {
        if (RoleNav.IsNaving())
        {
            if (RoleNav.IsAtTargetLocation())
            {
                RoleNav.StopNav();
                nextState = PlayerStates.CrouchIdle;
            }
        }
    }

    /// <summary>
    /// Only a shot the weapon controller reports as fired raises the round's patrol alarm. A
    /// refused shot returns false and leaves the alarm untouched.
    /// </summary>
    bool WeaponShot()
    {
        if (weaponController.WeaponShot())
        {
            RoundController round = BattleUIController.instance.GetRoundController();
            round.IsPatrolAlarm = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called by both change-weapon actions, right after the changeWeapon trigger is set.
    /// </summary>
    void ChangeWeaponBegan()
    {
        if (OnChangeWeaponBegan != null)
        {
	    	OnChangeWeaponBegan();
    	}
    }

	/// <summary>
	/// 暂停停按钮点击
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnPauseBtnClick(GameObject go)
	{
	}

	/// <summary>
	/// 换弹按键点击
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnChangeMagBtnClick(GameObject go)
	{
		// Reload can be requested only from CrouchIdle, AttackIdle1 or AttackIdle2. Any other
		// state leaves destState at Identity, and the click is ignored.
		PlayerStates destState = PlayerStates.Identity;
		switch (currentState)
		{
			case PlayerStates.CrouchIdle:
			case PlayerStates.AttackIdle1:
			case PlayerStates.AttackIdle2:	
				destState = PlayerStates.CrouchChangeMag;	
				break;
		}
		if (destState == PlayerStates.Identity
			|| !CheckClickValid(destState))
		{
			return;
		}
		nextState = destState;
	}
        
	/// <summary>
	/// 换武按键点击
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnChangeWeaponBtnClick(GameObject go)
	{
        // Weapon switching is blocked while the tutorial weapon is in use. From CrouchIdle the
        // crouch swap is requested; from AttackIdle1/2 the standing swap is requested.
        if (weaponController.IsUsingTutorialWeapon())
        {
            return;
        }
		PlayerStates destState = PlayerStates.Identity;
		switch (currentState)
		{
			case PlayerStates.CrouchIdle:	
				destState = PlayerStates.CrouchChangeWeapon;
				break;
			case PlayerStates.AttackIdle1:
			case PlayerStates.AttackIdle2:
				destState = PlayerStates.StandChangeWeapon;
				break;
		}
		if (destState == PlayerStates.Identity
			|| !CheckClickValid(destState))
		{
			return;
		}
		nextState = destState;
    }

    public void OnTutorialWeaponBtnClick(GameObject go)
    {
        weaponController.ChangeTutorialWeapon();
    }

	/// <summary>
	/// 卧倒按钮点击
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnCrouchBtnClick(GameObject go)
    {
        
        // Acts as a toggle. From CrouchIdle it rises to the aim state that matches the held
        // weapon's attack type, with type 1 tested before type 2. From AttackIdle1/2 it returns to
        // CrouchIdle. A weapon of neither type leaves Identity, so nothing happens.
        PlayerStates destState = PlayerStates.Identity;
		switch (currentState)
		{
		case PlayerStates.CrouchIdle:	
			if (weaponController.TakeWeapon.WeaponData.IsAttack1())
			{
				destState = PlayerStates.AttackIdle1;	
			}
			else if (weaponController.TakeWeapon.WeaponData.IsAttack2())
			{
				destState = PlayerStates.AttackIdle2;
			}
			break;
		case PlayerStates.AttackIdle1:
		case PlayerStates.AttackIdle2:
			destState = PlayerStates.CrouchIdle;	
			break;
		}
		if (destState == PlayerStates.Identity
			|| !CheckClickValid(destState))
		{
			return;
		}
		nextState = destState;
	}

    /// <summary>
    /// A tap only raises the role from CrouchIdle into aiming; actual firing is driven by
    /// OnFireBtnPress.
    /// </summary>
    public void OnFireBtnClick(GameObject go)
    {
		PlayerStates destState = PlayerStates.Identity;
		switch (currentState)
		{
			case PlayerStates.CrouchIdle:	
				if (weaponController.TakeWeapon.WeaponData.IsAttack1())
				{
					destState = PlayerStates.AttackIdle1;
				}
				else if (weaponController.TakeWeapon.WeaponData.IsAttack2())
				{
					destState = PlayerStates.AttackIdle2;
				}
				break;
		}
		if (destState == PlayerStates.Identity
			|| !CheckClickValid(destState))
		{
			return;
		}
		nextState = destState;
    }

    /// <summary>
    /// Pressing maps AttackIdleN to AttackN for N from 1 to 4, and releasing maps Attack1/2 back to
    /// their aim states. Attack3 and Attack4 have no release case, so once started they run to the
    /// end of their clip.
    /// </summary>
    public void OnFireBtnPress(GameObject go, bool isPressed)
	{
		PlayerStates destState = PlayerStates.Identity;
		fireBtnPressed = isPressed;
		if (fireBtnPressed)
		{
			switch (currentState)
			{
				case PlayerStates.AttackIdle1:
					destState = PlayerStates.Attack1;
					break;
				case PlayerStates.AttackIdle2:
					destState = PlayerStates.Attack2;
					break;
                case PlayerStates.AttackIdle3:
                    destState = PlayerStates.Attack3;
                    break;
                case PlayerStates.AttackIdle4:
                    destState = PlayerStates.Attack4;
                    break;
                default:

					break;
			}
		}
		else
        {
			switch (currentState)
			{
				case PlayerStates.Attack1:
					destState = PlayerStates.AttackIdle1;
					break;
				case PlayerStates.Attack2:
					destState = PlayerStates.AttackIdle2;
					break;
                // Releasing while already aiming requests the same state again. No ...ToValid
                // table lists a state as its own successor, so CheckNextState discards the
                // request.
                case PlayerStates.AttackIdle1:
                    destState = PlayerStates.AttackIdle1;
                    break;
                case PlayerStates.AttackIdle2:
                    destState = PlayerStates.AttackIdle2;
                    break;
                case PlayerStates.AttackIdle3:
                    destState = PlayerStates.AttackIdle3;
                    break;
                case PlayerStates.AttackIdle4:
                    destState = PlayerStates.AttackIdle4;
                    break;
            }
		}
		if (destState == PlayerStates.Identity
			|| !CheckClickValid(destState))
		{
			return;
		}
		nextState = destState;
	}

    /// <summary>
    /// Uses the WeaponSeqID4 weapon for the AttackIdle4/Attack4 path. With no ammo for it, the
    /// no-prop poster is shown and nothing else changes.
    /// </summary>
    public void OnRpgBtnClick(GameObject go)
    {
        if (weaponController.IsUsingTutorialWeapon())
        {
            return;
        }
        string id = DataCenter.instance.PlayerArchive.WeaponSeqID4;
        if (!weaponController.HasBullet(id))
        {
            GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S10_Battle_NoProp, true);
            return;
        }
        // The switch's default returns at once, so only CrouchIdle and AttackIdle1/2 reach the
        // weapon change below.
        PlayerStates destState = PlayerStates.Identity;
        switch (currentState)
        {
            case PlayerStates.CrouchIdle:
            case PlayerStates.AttackIdle1:
            case PlayerStates.AttackIdle2:
                destState = PlayerStates.AttackIdle4;
                break;
            default:
                return;
        }
        if (destState == PlayerStates.Identity
            || !CheckClickValid(destState))
        {
            return;
        }

        nextState = destState;

        // The weapon is changed and readied at click time. That is after nextState is set but
        // before CheckNextState commits it in LateUpdate.
        weaponController.ChangeWeapon(id);
		weaponController.ReadyCannonShot();
    }

    /// <summary>
    /// Same flow as OnRpgBtnClick, but with WeaponSeqID3 and AttackIdle3. AttackIdle3 also uses the
    /// crouch capsule.
    /// </summary>
    public void OnGrenadeBtnClick(GameObject go)
    {
        if (weaponController.IsUsingTutorialWeapon())
        {
            return;
        }
        string id = DataCenter.instance.PlayerArchive.WeaponSeqID3;
        if (!weaponController.HasBullet(id))
        {
            GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S10_Battle_NoProp, true);
            return;
        }
        PlayerStates destState = PlayerStates.Identity;
		switch (currentState)
		{
			case PlayerStates.CrouchIdle:
			case PlayerStates.AttackIdle1:
			case PlayerStates.AttackIdle2:
				destState = PlayerStates.AttackIdle3;
				break;
            default:
                return;
        }
		if (destState == PlayerStates.Identity
			|| !CheckClickValid(destState))
		{
			return;
		}
		nextState = destState;

        weaponController.ChangeWeapon(id);
        weaponController.ReadyCannonShot();
    }

    /// <summary>
    /// Requires at least one aid item and hp below the total, and the item is spent before healing.
    /// Example: hpTotal 1000, hp 900 and aidHpPlus 300 give 1200, which is clamped to 1000.
    /// </summary>
    public void OnAidBtnClick(GameObject go)
    {
        int aidCount = DataCenter.instance.PlayerArchive.Aid;
        if (aidCount <= 0)
        {
            GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S10_Battle_NoProp, true);
            return;
        }
        if (RoleHp.hp >= RoleHp.hpTotal)
        {
            return;
        }

        ShowExfFirstAid(this.transform.position);

        DataCenter.instance.CostGoods("62001", 1, GoodsCostReasons.Battle);

        RoleHp.hp += DataCenter.aidHpPlus;
		if (RoleHp.hp > RoleHp.hpTotal)
		{
			RoleHp.hp = RoleHp.hpTotal;
		}

		ChangeHp(false);
    }

	/// <summary>
	/// 向左按钮点击
	/// </summary>
    public void OnGoLeftBtnClick(GameObject go)
    {
        // Ignored when there is no previous point or the agent is still navigating, so a new move
        // starts only after the current one has ended.
        if (!RoleNav.HasPrevNavPoint() || RoleNav.IsNaving())
        {
            return;
        }
		PlayerStates destState = PlayerStates.Identity;
		switch (currentState)
		{
			case PlayerStates.CrouchIdle:
			case PlayerStates.AttackIdle1:
			case PlayerStates.AttackIdle2:
				destState = PlayerStates.Run;
				break;
            // Running out of a reload is allowed. If the panel's reload is still going,
            // isChangeMagRun keeps it alive through the run and limits other input until it
            // finishes.
            case PlayerStates.CrouchChangeMag:
                if (BattleUIController.instance.panelBattleControl.ChangeMagRunning)
                {
                    isChangeMagRun = true;
                }
                destState = PlayerStates.Run;
                break;
            default:
                return;
		}
		if (destState == PlayerStates.Identity
			|| !CheckClickValid(destState))
		{
			return;
		}
        nextState = destState;

        // The nav index moves only after the Run request has passed the checks, and the facing
        // side is refreshed from the new point straight away.
        RoleNav.GoPrevPoint();
        OnNavPointIndexChanged();
    }

	/// <summary>
	/// 向右按钮点击
	/// </summary>
    public void OnGoRightBtnClick(GameObject go)
	{
        // Mirror of OnGoLeftBtnClick, toward the next nav point.
        if (!RoleNav.HasNextNavPoint() || RoleNav.IsNaving())
        {
            return;
        }
		PlayerStates destState = PlayerStates.Identity;
		switch (currentState)
		{
			case PlayerStates.CrouchIdle:
			case PlayerStates.AttackIdle1:
			case PlayerStates.AttackIdle2:
				destState = PlayerStates.Run;
				break;
            case PlayerStates.CrouchChangeMag:
                if (BattleUIController.instance.panelBattleControl.ChangeMagRunning)
                {
                    isChangeMagRun = true;
                }
                destState = PlayerStates.Run;
                break;
            default:
                return;
        }
		if (destState == PlayerStates.Identity
			|| !CheckClickValid(destState))
		{
			return;
		}
        nextState = destState;

        RoleNav.GoNextPoint();
        OnNavPointIndexChanged();
    }

    /// <summary>
    /// Facing comes from the point's own nav pose when it enables one, and otherwise from the
    /// path's default pose. The initial Left value is always overwritten.
    /// </summary>
    void OnNavPointIndexChanged()
    {
        RolePoseSide newSide = RolePoseSide.Left;
        NavPointBase point = RoleNav.CurrentNavPoint();
        if (point.enableNavPose)
        {
            newSide = point.navPose.rolePoseSide;
        }
        else
        {
            newSide = RoleNav.RolePath.navPose.rolePoseSide;
        }
        InScreenSide = newSide;
    }

	/// <summary>
	/// 检查玩家点击是否可用:冲锋换弹时禁用其他操作
	/// </summary>
	/// <returns><c>true</c>, if click valid was checked, <c>false</c> otherwise.</returns>
	/// <param name="destState">Destination state.</param>
	private bool CheckClickValid(PlayerStates destState)
	{
		// Outside a carried-over reload every destination passes. Real legality is enforced later
		// by the ...ToValid tables in CheckNextState.
		if (isChangeMagRun)
		{
			switch (destState)
			{
				case PlayerStates.Run:
				case PlayerStates.Death:
				case PlayerStates.CrouchIdle:
					return true;
				default:
					return false;
			}
		}
		return true;
	}

    /// <summary>
    /// Maps a state hash to its field name for logging. Any hash not listed here gives "unknown".
    /// </summary>
    private string HashToName(int hash)
    {
        string name = "unknown";
        if (hash == HashIdentity)
            name = "HashIdentity";
        else if (hash == HashStandIdle)
            name = "HashStandIdle";
        else if (hash == HashStandIdle0)
            name = "HashStandIdle0";
        else if (hash == HashCrouchIdle)
            name = "HashCrouchIdle";
        else if (hash == HashCrouchChangeWeapon)
            name = "HashCrouchChangeWeapon";
        else if (hash == HashCrouchChangeMag)
            name = "HashCrouchChangeMag";
        else if (hash == HashAttackIdle1)
            name = "HashAttackIdle1";
        else if (hash == HashAttackIdle2)
            name = "HashAttackIdle2";
        else if (hash == HashAttackIdle3)
            name = "HashAttackIdle3";
        else if (hash == HashAttackIdle4)
            name = "HashAttackIdle4";
        else if (hash == HashAttack1)
            name = "HashAttack1";
        else if (hash == HashAttack2)
            name = "HashAttack2";
        else if (hash == HashAttack3)
            name = "HashAttack3";
        else if (hash == HashAttack4)
            name = "HashAttack4";
        else if (hash == HashStandChangeWeapon)
            name = "HashStandChangeWeapon";
        else if (hash == HashRun)
            name = "HashRun";
        else if (hash == HashDeath)
            name = "HashDeath";

        return name;
    }

	/// <summary>
	/// Returns the point at the given distance along the camera's forward ray. For example,
	/// distance 20 from a camera at the origin facing +Z gives (0, 0, 20).
	/// </summary>
	Vector3 lookPoint(float distance)
	{
		Ray ray = new Ray(battleCamera.transform.position, battleCamera.transform.forward);
		return ray.GetPoint(distance);
	}

	/// <summary>
	/// In any aim or attack state, the body's yaw eases toward the camera's yaw while keeping its
	/// own pitch and roll. At 60 fps the Slerp factor 20 × 1/60 ≈ 0.33 closes about a third of the
	/// gap each frame. Slerp clamps the factor, so below 20 fps the body snaps straight to the
	/// camera's yaw.
	/// </summary>
	public void RotateWithCamera()
	{
		switch (currentState)
		{
			case PlayerStates.AttackIdle1:
			case PlayerStates.AttackIdle2:
			case PlayerStates.AttackIdle3:
			case PlayerStates.AttackIdle4:
			case PlayerStates.Attack1:
			case PlayerStates.Attack2:
			case PlayerStates.Attack3:
			case PlayerStates.Attack4:
				Quaternion faceRotation = Quaternion.Euler(transform.eulerAngles.x, battleCamera.transform.eulerAngles.y, transform.eulerAngles.z);
				transform.rotation = Quaternion.Slerp(transform.rotation, faceRotation, 20f * Time.smoothDeltaTime);
				break;
			default:
				break;
		}

		// AimIK uses the same six states as IsCrossHairAimState. The solver's aiming transform is
		// read from the current weapon each frame, and the target is placed 20 units along the
		// camera ray.
		switch (currentState)
		{
			case PlayerStates.AttackIdle1:
			case PlayerStates.AttackIdle2:
			case PlayerStates.AttackIdle4:
			case PlayerStates.Attack1:
			case PlayerStates.Attack2:
			case PlayerStates.Attack4:
				aimIK.enabled = true;
				aimIK.solver.transform = weaponController.CurrentWeapon.aimIKSolver;
				aimIK.solver.target.position = lookPoint(20f);
				break;
			default:
				aimIK.enabled = false;
				break;
		}
	}

	/// <summary>
	/// Keep this list in step with the AimIK switch in RotateWithCamera, since the crosshair and
	/// the IK aim both rely on it.
	/// </summary>
	public bool IsCrossHairAimState()
	{
        switch (currentState)
        {
            case PlayerStates.AttackIdle1:
            case PlayerStates.AttackIdle2:
            case PlayerStates.AttackIdle4:
            case PlayerStates.Attack1:
            case PlayerStates.Attack2:
            case PlayerStates.Attack4:
                return true;
            default:
                return false;
        }
	}

	/// <summary>
	/// Sets the world rotation to identity, which undoes the camera-follow yaw when the role
	/// crouches again.
	/// </summary>
	private void ResetCrouchFace()
	{
		transform.rotation = Quaternion.Euler(Vector3.zero);
	}

	/// <summary>
	/// Accepts nextState when the table for currentState allows it, and clears the request in every
	/// case. A rejected request is therefore dropped, not retried. Identity and the StandIdle
	/// states accept anything, which lets the first request after Birth through. Example:
	/// currentState Run with nextState AttackIdle1 is refused by RunToValid and lost.
	/// </summary>
	private void CheckNextState()
	{
		if (nextState == PlayerStates.Identity)
		{
			return;
		}
		switch (currentState)
		{
			case PlayerStates.Identity:
			case PlayerStates.StandIdle:
			case PlayerStates.StandIdle0:
				currentState = nextState;
				break;
			case PlayerStates.CrouchIdle:
				if (CrouchIdleToValid(nextState))
				{
					currentState = nextState;	
				}
				break;
			case PlayerStates.CrouchChangeWeapon:
				if (CrouchChangeWeaponToValid(nextState))
				{
					currentState = nextState;	
				}
				break;
			case PlayerStates.CrouchChangeMag:
				if (CrouchChangeMagToValid(nextState))
				{
					currentState = nextState;	
				}
				break;
			case PlayerStates.AttackIdle1:
				if (AttackIdle1ToValid(nextState))
				{
					currentState = nextState;	
				}
				break;
			case PlayerStates.AttackIdle2:
				if (AttackIdle2ToValid(nextState))
				{
					currentState = nextState;	
				}
				break;
            case PlayerStates.AttackIdle3:
                if (AttackIdle3ToValid(nextState))
                {
                    currentState = nextState;
                }
                break;
            case PlayerStates.AttackIdle4:
                if (AttackIdle4ToValid(nextState))
                {
                    currentState = nextState;
                }
                break;
            case PlayerStates.Attack1:
				if (Attack1ToValid(nextState))
				{
					currentState = nextState;	
				}
				break;
			case PlayerStates.Attack2:
				if (Attack2ToValid(nextState))
				{
					currentState = nextState;	
				}
                break;
            case PlayerStates.Attack3:
                if (Attack3ToValid(nextState))
                {
                    currentState = nextState;
                }
                break;
            case PlayerStates.Attack4:
                if (Attack4ToValid(nextState))
                {
                    currentState = nextState;
                }
                break;
            case PlayerStates.StandChangeWeapon:
				if (StandChangeWeaponToValid(nextState))
				{
					currentState = nextState;	
				}
				break;
			case PlayerStates.Run:
				if (RunToValid(nextState))
				{
					currentState = nextState;	
				}
				break;
			case PlayerStates.Death:
				if (DeathToValid(nextState))
				{
					currentState = nextState;	
				}
				break;
		}
		nextState = PlayerStates.Identity;
	}

	/// <summary>
	/// Each ...ToValid method lists the states reachable from one state. Death appears in every
	/// list except Death's own.
	/// </summary>
	private bool CrouchIdleToValid(PlayerStates state)
	{
		bool isValid = false;
		switch (state)
		{
			case PlayerStates.CrouchChangeWeapon:
			case PlayerStates.CrouchChangeMag:
			case PlayerStates.AttackIdle1:
			case PlayerStates.AttackIdle2:
            case PlayerStates.AttackIdle3:
            case PlayerStates.AttackIdle4:
            case PlayerStates.Run:
			case PlayerStates.Death:
				isValid = true;
				break;
		}
		return isValid;
	}

	private bool CrouchChangeWeaponToValid(PlayerStates state)
	{
		bool isValid = false;
		switch (state)
		{
			case PlayerStates.CrouchIdle:
			case PlayerStates.Death:
				isValid = true;
				break;
        }
		return isValid;
	}

	private bool CrouchChangeMagToValid(PlayerStates state)
	{
		bool isValid = false;
		switch (state)
		{
            case PlayerStates.Run:
            case PlayerStates.Death:
			case PlayerStates.CrouchIdle:
                isValid = true;
				break;
		}
		return isValid;
	}

	private bool AttackIdle1ToValid(PlayerStates state)
	{
		bool isValid = false;
		switch (state)
		{
			case PlayerStates.CrouchIdle:
			case PlayerStates.CrouchChangeMag:
            case PlayerStates.AttackIdle3:
            case PlayerStates.AttackIdle4:
			case PlayerStates.Attack1:
			case PlayerStates.StandChangeWeapon:
			case PlayerStates.Run:
			case PlayerStates.Death:
				isValid = true;
				break;
		}
		return isValid;
	}

	private bool AttackIdle2ToValid(PlayerStates state)
	{
		bool isValid = false;
		switch (state)
		{
			case PlayerStates.CrouchIdle:
			case PlayerStates.CrouchChangeMag:
            case PlayerStates.AttackIdle3:
            case PlayerStates.AttackIdle4:
            case PlayerStates.Attack2:
			case PlayerStates.StandChangeWeapon:
			case PlayerStates.Run:
			case PlayerStates.Death:
				isValid = true;
				break;
		}
		return isValid;
	}

    /// <summary>
    /// From AttackIdle3 or AttackIdle4, only the matching attack or Death can follow, so no button
    /// can cancel them once entered.
    /// </summary>
    private bool AttackIdle3ToValid(PlayerStates state)
    {
        bool isValid = false;
        switch (state)
        {
            case PlayerStates.Attack3:
            case PlayerStates.Death:
                isValid = true;
                break;
        }
        return isValid;
    }

    private bool AttackIdle4ToValid(PlayerStates state)
    {
        bool isValid = false;
        switch (state)
        {
            case PlayerStates.Attack4:
            case PlayerStates.Death:
                isValid = true;
                break;
        }
        return isValid;
    }

    private bool Attack1ToValid(PlayerStates state)
    {
		bool isValid = false;
		switch (state)
		{
			case PlayerStates.AttackIdle1:
			case PlayerStates.Death:
				isValid = true;
				break;
		}
		return isValid;
	}

	private bool Attack2ToValid(PlayerStates state)
	{
		bool isValid = false;
		switch (state)
		{
			case PlayerStates.AttackIdle2:
			case PlayerStates.Death:
				isValid = true;
				break;
		}
		return isValid;
	}

    /// <summary>
    /// Attack3 and Attack4 end in CrouchIdle, which PlayerStatesProgress requests when their clip
    /// finishes.
    /// </summary>
    private bool Attack3ToValid(PlayerStates state)
    {
        bool isValid = false;
        switch (state)
        {
            case PlayerStates.CrouchIdle:
            case PlayerStates.Death:
                isValid = true;
                break;
        }
        return isValid;
    }

    private bool Attack4ToValid(PlayerStates state)
    {
        bool isValid = false;
        switch (state)
        {
            case PlayerStates.CrouchIdle:
            case PlayerStates.Death:
                isValid = true;
                break;
        }
        return isValid;
    }

    private bool StandChangeWeaponToValid(PlayerStates state)
	{
		bool isValid = false;
		switch (state)
		{
			case PlayerStates.AttackIdle1:
			case PlayerStates.AttackIdle2:
            case PlayerStates.Run:
            case PlayerStates.Death:
                isValid = true;
				break;
		}
		return isValid;
	}

	private bool RunToValid(PlayerStates state)
	{
		bool isValid = false;
		switch (state)
		{
			case PlayerStates.CrouchIdle:
			case PlayerStates.Death:
				isValid = true;
				break;
		}
		return isValid;
	}

	/// <summary>
	/// Death has no outgoing transition here. Only Birth leaves it, because Birth sets currentState
	/// to Identity directly.
	/// </summary>
	private bool DeathToValid(PlayerStates state)
	{
		bool isValid = false;
		return isValid;
	}

	/// <summary>
	/// Runs on every LateUpdate outside transitions. Until the Animator shows the current state's
	/// clip, the Try* call fires its trigger again and stateChanged is set again. Identity has no
	/// case, so it drives no animation.
	/// </summary>
	private void UpdatePlayerState()
	{
		switch (currentState)
		{
			case PlayerStates.StandIdle:
			case PlayerStates.StandIdle0:
				if (TryStandIdle())
				{
					this.stateChanged = true;
				}
				break;
			case PlayerStates.CrouchIdle:
				if (TryCrouchIdle())
				{
					this.stateChanged = true;
				}
				break;
			case PlayerStates.CrouchChangeWeapon:
				if (TryCrouchChangeWeapon())
				{
					this.stateChanged = true;
				}
				break;
			case PlayerStates.CrouchChangeMag:
				if (TryCrouchChangeMag())
				{
					this.stateChanged = true;
				}
				break;
			case PlayerStates.AttackIdle1:
				if (TryAttackIdle1())
				{
					this.stateChanged = true;
				}
				break;
			case PlayerStates.AttackIdle2:
				if (TryAttackIdle2())
				{
					this.stateChanged = true;
				}
				break;
            case PlayerStates.AttackIdle3:
                if (TryAttackIdle3())
                {
                    this.stateChanged = true;
                }
                break;
            case PlayerStates.AttackIdle4:
                if (TryAttackIdle4())
                {
                    this.stateChanged = true;
                }
                break;
            case PlayerStates.Attack1:
				if (TryAttack1())
				{
					this.stateChanged = true;
				}
				break;
			case PlayerStates.Attack2:
				if (TryAttack2())
				{
					this.stateChanged = true;
				}
                break;
            case PlayerStates.Attack3:
                if (TryAttack3())
                {
                    this.stateChanged = true;
                }
                break;
            case PlayerStates.Attack4:
                if (TryAttack4())
                {
                    this.stateChanged = true;
                }
                break;
            case PlayerStates.StandChangeWeapon:
				if (TryStandChangeWeapon())
				{
					this.stateChanged = true;
				}
				break;
			case PlayerStates.Run:
				if (TryRun())
				{
					this.stateChanged = true;
				}
				break;
			case PlayerStates.Death:
				if (TryDeath())
				{
					this.stateChanged = true;
				}
				break;
		}
	}

    #region 状态进程处理

    /// <summary>
    /// Per-state work that runs on every FixedUpdate. It reads stateChanged to do one-shot work
    /// once and queues follow-up states through nextState.
    /// </summary>
    void PlayerStatesProgress()
    {
        switch (currentState)
        {
            case PlayerStates.CrouchIdle:
                if (this.stateChanged)
                {
                    this.stateChanged = false;
                    ResetCrouchFace();
                }
                // Finishes a reload that was carried through a run, once the panel's reload has
                // stopped.
                if (isChangeMagRun)
                {
                    if (!BattleUIController.instance.panelBattleControl.ChangeMagRunning)
                    {
                        isChangeMagRun = false;
                        weaponController.ChangeMag();
                        nextState = PlayerStates.CrouchIdle;
                    }
                }
                break;

            case PlayerStates.CrouchChangeWeapon:
                // The weapon model is swapped partway through the clip, past 40% of the crouch
                // clip here and 20% of the standing clip below, and stateChanged limits this to
                // once. IsAnimatorFinish then waits for normalizedTime to pass 1 before leaving.
                if (this.stateChanged && IsAnimatorToPercent(HashCrouchChangeWeapon, 0.4f))
                {
                    this.stateChanged = false;
                    weaponController.ChangeTakeWeapon();
                }
                if (IsAnimatorFinish(HashCrouchChangeWeapon))
                {
                    nextState = PlayerStates.CrouchIdle;
                }
                break;

            case PlayerStates.StandChangeWeapon:
                if (this.stateChanged && IsAnimatorToPercent(HashStandChangeWeapon, 0.2f))
                {
                    this.stateChanged = false;
                    weaponController.ChangeTakeWeapon();
                }
                if (IsAnimatorFinish(HashStandChangeWeapon))
                {
                    // After a standing swap, the new weapon's attack type picks the aim state. A
                    // weapon of neither type queues nothing here.
                    if (weaponController.TakeWeapon.WeaponData.IsAttack1())
                    {
                        nextState = PlayerStates.AttackIdle1;
                    }
                    else if (weaponController.TakeWeapon.WeaponData.IsAttack2())
                    {
                        nextState = PlayerStates.AttackIdle2;
                    }
                }
                break;

            case PlayerStates.CrouchChangeMag:
                // On entry this starts the panel's reload timer. Only when the panel reports it is
                // no longer running is the magazine refilled and CrouchIdle requested.
                if (this.stateChanged)
                {
                    this.stateChanged = false;
                    ResetCrouchFace();

                    BattleUIController.instance.panelBattleControl.ChangeMagStart();
                }
                if (!BattleUIController.instance.panelBattleControl.ChangeMagRunning)
                {
                    isChangeMagRun = false;
                    weaponController.ChangeMag();
                    nextState = PlayerStates.CrouchIdle;
                }
                break;

            case PlayerStates.Attack1:
                // Fires on each step while ammo remains. The second check runs after the shot, so
                // a shot that empties the weapon sends the role back to aiming in the same step.
                if (weaponController.HasBullet())
                {
                    WeaponShot();
                }
                if (!weaponController.HasBullet())
                {
                    nextState = PlayerStates.AttackIdle1;
                }
                break;
            case PlayerStates.Attack2:
                if (weaponController.HasBullet())
                {
                    WeaponShot();
                }
                if (!weaponController.HasBullet())
                {
                    nextState = PlayerStates.AttackIdle2;
                }
                break;

            case PlayerStates.Attack3:
                // Attack3 fires past 80% of its clip and Attack4 past 10%, each only once thanks
                // to stateChanged. UseTakeWeapon runs after the clip ends, just before CrouchIdle
                // is requested.
                if (this.stateChanged && IsAnimatorToPercent(HashAttack3, 0.8f))
                {
                    this.stateChanged = false;
                    WeaponShot();
                }
                if (IsAnimatorFinish(HashAttack3))
                {
                    weaponController.UseTakeWeapon();
                    nextState = PlayerStates.CrouchIdle;
                }
                break;

            case PlayerStates.Attack4:
                if (this.stateChanged && IsAnimatorToPercent(HashAttack4, 0.1f))
                {
                    this.stateChanged = false;
                    WeaponShot();
                }
                if (IsAnimatorFinish(HashAttack4))
                {
                    weaponController.UseTakeWeapon();
                    nextState = PlayerStates.CrouchIdle;
                }
                break;

            case PlayerStates.AttackIdle1:
            case PlayerStates.AttackIdle2:
                // An empty weapon in an aim state starts a reload on its own. Together with the
                // Attack1 fallback this gives the chain Attack1 → AttackIdle1 → CrouchChangeMag.
                if (!weaponController.HasBullet())
                {
                    nextState = PlayerStates.CrouchChangeMag;
                }
                break;

            case PlayerStates.AttackIdle3:
                // The integer part of normalizedTime counts completed loops, so a value over 6
                // means the looping aim clip has played more than six times. If fire was not
                // pressed sooner, the attack then starts on its own.
                if (IsAnimatorToPercent(HashAttackIdle3, 6f))
                {
                    nextState = PlayerStates.Attack3;
                }
                break;

            case PlayerStates.AttackIdle4:
                if (IsAnimatorToPercent(HashAttackIdle4, 6f))
                {
                    nextState = PlayerStates.Attack4;
                }
                break;
        }
    }

    /// <summary>
    /// Polls HpDamage on every step, so the Death request is restored even after a transition
    /// delays or a button overwrites it. Every table except Death's accepts it.
    /// </summary>
    void NextToDeath()
    {
        if (RoleHp.IsDeath)
        {
            nextState = PlayerStates.Death;
        }
    }

	/// <summary>
	/// Runs on every FixedUpdate. It switches the capsule to the crouch shape for the crouch
	/// states, AttackIdle3/Attack3 and Death, and to the standing shape otherwise.
	/// </summary>
	private void UpdateCharacterController()
	{
		switch (currentState)
		{
			case PlayerStates.CrouchIdle:
			case PlayerStates.CrouchChangeWeapon:
			case PlayerStates.CrouchChangeMag:
            case PlayerStates.AttackIdle3:
            case PlayerStates.Attack3:
			case PlayerStates.Death:
				characterController.center = crouchCenter;
				characterController.height = crouchHeight;
				break;
			default:
				characterController.center = standCenter;
				characterController.height = standHeight;
				break;
		}
    }
    #endregion

	/// <summary>
	/// True only when layer 0 is in the named state, not blending, and past the given normalized
	/// time. For example, percent 0.4 on a 2-second clip is met after 0.8 seconds.
	/// </summary>
	private bool IsAnimatorToPercent(int nameHash, float percent)
	{
		if (IsAnimatorRunning(nameHash) && stateInfo.normalizedTime > percent)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Takes the state name from the stateInfo snapshot but queries IsInTransition live.
	/// </summary>
	private bool IsAnimatorRunning(int nameHash)
	{
		if (nameHash == stateInfo.shortNameHash && !playerAnimator.IsInTransition(0))
		{
			return true;
		}
		return false;
	}

	private bool IsAnimatorFinish(int nameHash)
	{
		return IsAnimatorToPercent(nameHash, 1);
	}

	/// <summary>
	/// Each Try* returns false when the Animator already shows its state. Otherwise it fires the
	/// Action* trigger and returns true. StandIdle0 also uses this method, so it is checked against
	/// the StandIdle clip.
	/// </summary>
	private bool TryStandIdle()
	{
		if (stateInfo.shortNameHash == HashStandIdle)
		{
			return false;
		}
		ActionStandIdle();
		return true;
	}

	private void ActionStandIdle()
	{
		playerAnimator.SetTrigger("standIdle");
	}

	private bool TryCrouchIdle()
	{
		if (stateInfo.shortNameHash == HashCrouchIdle)
		{
			return false;
		}
		ActionCrouchIdle();
		return true;
	}

	/// <summary>
	/// Clearing run is what leaves the running animation, and the crouch trigger then leads to the
	/// crouch clip.
	/// </summary>
	private void ActionCrouchIdle()
    {
        playerAnimator.SetBool("run", false);
        playerAnimator.SetTrigger("crouch");
	}

	private bool TryCrouchChangeWeapon()
	{
		if (stateInfo.shortNameHash == HashCrouchChangeWeapon)
		{
			return false;
		}
		ActionCrouchChangeWeapon();
		return true;
	}

	private void ActionCrouchChangeWeapon()
	{
		playerAnimator.SetTrigger("changeWeapon");
        ChangeWeaponBegan();
    }

	private bool TryCrouchChangeMag()
	{
		if (stateInfo.shortNameHash == HashCrouchChangeMag)
		{
			return false;
		}
		ActionCrouchChangeMag();
		return true;
	}

	private void ActionCrouchChangeMag()
	{
		playerAnimator.SetTrigger("changeMag");
	}

	private bool TryAttackIdle1()
	{
		if (stateInfo.shortNameHash == HashAttackIdle1)
		{
			return false;
		}
		ActionAttackIdle1();
		return true;
	}

	/// <summary>
	/// All four aim actions share the aim trigger and differ only in the attackType integer, which
	/// is set before the trigger.
	/// </summary>
	private void ActionAttackIdle1()
	{
		playerAnimator.SetInteger("attackType", 1);
		playerAnimator.SetTrigger("aim");
	}

	private bool TryAttackIdle2()
	{
		if (stateInfo.shortNameHash == HashAttackIdle2)
		{
			return false;
		}
		ActionAttackIdle2();
		return true;
	}

	private void ActionAttackIdle2()
    {
		playerAnimator.SetInteger("attackType", 2);
        playerAnimator.SetTrigger("aim");
    }

    private bool TryAttackIdle3()
    {
        if (stateInfo.shortNameHash == HashAttackIdle3)
        {
            return false;
        }
        ActionAttackIdle3();
        return true;
    }

    private void ActionAttackIdle3()
    {
        playerAnimator.SetInteger("attackType", 3);
        playerAnimator.SetTrigger("aim");
    }

    private bool TryAttackIdle4()
    {
        if (stateInfo.shortNameHash == HashAttackIdle4)
        {
            return false;
        }
        ActionAttackIdle4();
        return true;
    }

    private void ActionAttackIdle4()
    {
        playerAnimator.SetInteger("attackType", 4);
        playerAnimator.SetTrigger("aim");
    }

    private bool TryAttack1()
	{
		if (stateInfo.shortNameHash == HashAttack1)
		{
			return false;
		}
		ActionAttack1();
		return true;
	}

	/// <summary>
	/// All four attack actions set only the attack trigger. attackType keeps whatever value the
	/// preceding aim action set.
	/// </summary>
	private void ActionAttack1()
    {
		playerAnimator.SetTrigger("attack");
    }

	private bool TryAttack2()
	{
		if (stateInfo.shortNameHash == HashAttack2)
		{
			return false;
		}
		ActionAttack2();
		return true;
	}

	private void ActionAttack2()
    {
		playerAnimator.SetTrigger("attack");
    }

    private bool TryAttack3()
    {
        if (stateInfo.shortNameHash == HashAttack3)
        {
            return false;
        }
        ActionAttack3();
        return true;
    }

    private void ActionAttack3()
    {
        playerAnimator.SetTrigger("attack");
    }

    private bool TryAttack4()
    {
        if (stateInfo.shortNameHash == HashAttack4)
        {
            return false;
        }
        ActionAttack4();
        return true;
    }

    private void ActionAttack4()
    {
        playerAnimator.SetTrigger("attack");
    }

    private bool TryStandChangeWeapon()
	{
		if (stateInfo.shortNameHash == HashStandChangeWeapon)
		{
			return false;
		}
		ActionStandChangeWeapon();
		return true;
	}

	private void ActionStandChangeWeapon()
	{
		playerAnimator.SetTrigger("changeWeapon");
        ChangeWeaponBegan();
    }

	private bool TryRun()
	{
		if (stateInfo.shortNameHash == HashRun)
		{
			return false;
		}
		ActionRun();
		return true;
	}

	/// <summary>
	/// Run is a bool, not a trigger, so it stays true until ActionCrouchIdle clears it.
	/// </summary>
	private void ActionRun()
	{
		playerAnimator.SetBool("run", true);
	}

	private bool TryDeath()
	{
		if (stateInfo.shortNameHash == HashDeath)
		{
			return false;
		}
		ActionDeath();
		return true;
	}

	/// <summary>
	/// Public, so code outside the state machine can fire the death trigger as well.
	/// </summary>
	public void ActionDeath()
	{
		playerAnimator.SetTrigger("death");
	}

	#endregion

    //角色出现
    public override void Birth()
	{
		// Resets the role for a new life. States are cleared to Identity, weapons and hp are
		// rebuilt from the archive with 5 seconds of invincibility, and the Animator jumps
		// straight to CrouchIdle. The role is then placed at the path's birth point and starts
		// navigating toward its destination.
		Debug.Log("玩家角色出现！+");
        currentState = PlayerStates.Identity;
		nextState = PlayerStates.Identity;

		weaponController.IsUseDefaultGoldWeapon = DataCenter.instance.IsUnchartedMode();
		weaponController.Birth();

		RoleHp.hpTotal = DataCenter.instance.PlayerArchive.RoleData.TotalData.Hp;
		RoleHp.Birth();
		RoleHp.EnterInvincible(5.0f);
		ShowEfxRespawn(this.transform.position);

		ChangeHp(false);
		BattleUIController.instance.panelBattleControl.Birth();
		isChangeMagRun = false;

		// Play with layer -1 and time 0 starts CrouchIdle from its first frame with no transition,
		// while currentState is still Identity.
		playerAnimator.Play(HashCrouchIdle, -1, 0);

		// RolePath must be a BattlePathPlayer, because the as-cast gives null for any other path
		// type.
		BattlePathPlayer data = RoleNav.RolePath as BattlePathPlayer;
		RoleNav.NavPointIndex = data.birthPointIndex;
		transform.position = RoleNav.CurrentNavPoint().transform.position;
		RoleNav.GoDestPoint();
        OnNavPointIndexChanged();

        Debug.Log("玩家角色出现！-");
    }

    //受击处理
    public void OnTakeDamage(DamageInfo damageInfo)
	{
        // Ignored while dead or invincible. Without a weapon the raw TotalAttack is used; with a
        // weapon, defence minus the weapon's pierce scales it.
        if (RoleHp.IsDeath || RoleHp.IsInvincible)
        {
            return;
        }

        int damage = damageInfo.TotalAttack;
        WeaponArmPlayer weapon = damageInfo.Weapon;
        if (weapon != null)
        {
            float DpsMin = -99;//修正值
            float Dps = DataCenter.instance.PlayerArchive.RoleData.TotalData.Def - weapon.WeaponData.EquipP11Pierce;
			float game_Attack = damageInfo.TotalAttack;
			if (Dps >= DpsMin)
			{
                // Example: attack 200, Def 50 and pierce 10 give Dps 40 and a factor of 100/140.
                // 200 × 100/140 ≈ 142.86, and adding noise in [-5, 5] then flooring yields 137 to
                // 147.
                damage = Mathf.FloorToInt(game_Attack * (100 / (Dps + 100)) + Random.Range(-5f, 5f));
			}
			else
			{
				// Below -99 the multiplier is held at 100, the value the formula gives at exactly
				// -99, so the denominator Dps + 100 never reaches zero.
				damage = Mathf.FloorToInt(game_Attack * 100);
			}
        }
        // Every accepted hit deals at least 1 damage.
        if (damage < 1)
        {
            damage = 1;
        }

		damageInfo.RealDamage = damage;

		RoleHp.hp -= damage;
        // Hp is clamped at 0 and the kill is reported here once. Later hits return early because
        // IsDeath is now set.
        if (RoleHp.hp <= 0)
        {
            RoleHp.hp = 0;
            RoleHp.IsDeath = true;

            RoleKillInfo roleKillInfo = new RoleKillInfo();
            roleKillInfo.RoleInfo = this;
            roleKillInfo.RoleDamage = damageInfo;
            BattleUIController.instance.KillRole(roleKillInfo);
        }
		ChangeHp(true);
    }

	/// <summary>
	/// Forwards to OnHpChanged when it has subscribers; hurt tells listeners whether hp went down
	/// or up.
	/// </summary>
	private void ChangeHp(bool hurt)
	{
		if (OnHpChanged != null)
		{
			OnHpChanged(hurt);
		}
	}
}
