/*
 * Drives one enemy character: each frame Update picks a wanted state from health, hit reaction,
 * navigation and the attack cycle, and LateUpdate commits it through per-state transition tables,
 * then fires Animator triggers until the Animator matches. nextState is a one-frame request
 * cleared after every commit attempt, while currentState is what the collider, hp bar, facing and
 * snipe line read. Awake wires the components and the HpDamage callback, and Birth resets state,
 * stats, position and UI each time the enemy spawns. OnTakeDamage computes the final damage,
 * updates the bar, and calls Kill when hp reaches zero; death then hides the object after
 * deathHideTime.
 */
using UnityEngine;

public class RoleEnemy : RoleBase
{
	public EnemySkinData skinData;

	/// <summary>
	/// Compared with AnimatorStateInfo.shortNameHash to tell which state the Animator is actually
	/// in, not just which was requested.
	/// </summary>
	private int HashDeath0 = Animator.StringToHash("Death0");
	private int HashDeath1 = Animator.StringToHash("Death1");
	private int HashRun = Animator.StringToHash("Run");
	private int HashIdle = Animator.StringToHash("Idle");
	/// <summary>
	/// Takes the inherited HashAnimUnset value; this is what roleAttack receives and what
	/// AttackIdleController compares against.
	/// </summary>
	private int HashAttackIdle = HashAnimUnset;
	private int HashAttack = Animator.StringToHash("Attack");
	private int HashAttacked = Animator.StringToHash("Attacked");
	private int HashEnterPose = Animator.StringToHash("EnterPose");

	/// <summary>
	/// Seconds the hp bar stays shown after HpBarFadeIn is set; CheckHpBarFadeOutDone counts up to
	/// this.
	/// </summary>
	private float hpBarFadeTime = 3.0f;
	/// <summary>
	/// Head and critical multipliers in OnTakeDamage, picked by the shooter's role type; e.g. 40
	/// damage to the head is 200 from the player and 140 from a merc.
	/// </summary>
	private float PlayerAttkScaleHead = 5;
	private float MercAttkScaleHead = 3.5f;
	private float PlayerAttkScaleCritical = 2;
	private float MercAttkScaleCritical = 1.5f;

	/// <summary>
	/// UpdateCollider swaps the stand or crouch box into the BoxCollider depending on IsStand.
	/// </summary>
	public Vector3 standCenter = Vector3.zero;
	public Vector3 standSize = Vector3.zero;

	public Vector3 crouchCenter = Vector3.zero;
	public Vector3 crouchSize = Vector3.zero;

	public override RoleSkinData SkinData
	{
		get { return skinData; }
		// The cast throws InvalidCastException if the value is not an EnemySkinData.
		set { skinData = (EnemySkinData)value; }
	}

	public GameObject WeaponPrefab { get; set; }

	private EventRoleActions EventRoleState { get; set; }

	public delegate void BirthDelegate();
	
	public BirthDelegate OnBirthDone;

	/// <summary>
	/// Runs the attack timing and reports back through the four callbacks assigned in Awake, which
	/// turn its phases into state requests and shots.
	/// </summary>
	public RoleAttack roleAttack = new RoleAttack();

	/// <summary>
	/// Seconds from the first death frame until the object is deactivated; 0 keeps the corpse
	/// forever because CheckDeathDone then never finishes.
	/// </summary>
	public float deathHideTime = 2.0f;
	private float deathTime;
	/// <summary>
	/// -1 until Kill sets it to 1 for a head hit or 0 otherwise; ActionDeath passes it to the
	/// Animator's deathType integer.
	/// </summary>
	private int deathType = -1;
	/// <summary>
	/// Set by OnTakeDamage when a flinching hit lands, and cleared by CheckAttackedDone or
	/// ResetPoint.
	/// </summary>
	private bool isAttacked;

	/// <summary>
	/// Identity serves both as "no request" for nextState and as the dormant state after Birth or
	/// once the corpse is hidden.
	/// </summary>
	public enum EnemyStates
	{
		Identity,
		Death,
		Run,
		Idle,
		AttackIdle,
		Attack,
		Attacked,
		EnterPose,
	}

	/// <summary>
	/// lastState holds the state to return to when a hit reaction ends.
	/// </summary>
	private EnemyStates currentState;
	private EnemyStates lastState;
	private EnemyStates nextState;
	/// <summary>
	/// Refreshed only in LateUpdate when layer 0 is not mid-transition, so checks made in Update
	/// read the previous snapshot.
	/// </summary>
	private AnimatorStateInfo stateInfo;

	private Transform hpBarPointStand;
	private Transform hpBarPointCrouch;

	private FollowItemInUI followHpBar;
	private FollowItemTitle followTitle;

	private GameObject goHpBar;
	private bool hpBarFadeIn;
	private float hpBarFadedTime;

	public bool HpBarFadeIn
	{
		get { return hpBarFadeIn; }

		// Every set, including a repeat true from a new hit, restarts the fade timer, so the bar
		// stays up hpBarFadeTime seconds after the latest hit.
		set {
			hpBarFadeIn = value;
			hpBarFadedTime = 0;
		}
	}

	private GameObject goEnemyTip;
	private FollowItemInUI followEnemyType;

	private GameObject goConvergeFireTip;
	private FollowItemConvergeFire followConvergeFireTip;

	public GameObject roleHead;

	private WeaponControlEnemy weaponController;

	public WeaponSnipeLine SnipeLine { get; set; }

	private BoxCollider roleCollider;
	public GameObject ConvergeFireTarget { get; set; }

	/// <summary>
	/// Picks one configured damage point uniformly at random; with none configured it logs and
	/// falls back to the collider's position.
	/// </summary>
	public override Vector3 GetRandomDamagePoint()
	{
		if (damagePoints.Count == 0) {
			Debug.Log("缺少敌人伤害点设定!");
			return roleCollider.transform.position;
		}

		int rand = Random.Range(0, damagePoints.Count);
		return damagePoints[rand].position;
	}

	/// <summary>
	/// Wiring order matters: roleAttack needs the attack hashes, and weaponController must get its
	/// owner before any firing callback can run.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		// RoleNav
		RoleNav = GetComponent<RoleNavEnemy>();
		if (RoleNav == null) {
			Debug.Log("Missing RoleNav!");
		}

		// RoleHp
		RoleHp = GetComponent<HpDamage>();
		if (RoleHp == null) {
			Debug.LogError("Missing HpDamage!");
		}
		RoleHp.OnTakeDamage += OnTakeDamage;

		// playerAnimator
		RoleAnimator = transform.Find("Fbx_Char_Tr01").GetComponent<Animator>();
		if (RoleAnimator == null) {
			Debug.LogError("Missing playerAnimator!");
		}

		if (roleHead == null) {
			Debug.LogError("Missing roleHead!");
		}

		roleCollider = GetComponent<BoxCollider>();

		// weaponController
		weaponController = GetComponent<WeaponControlEnemy>();
		if (weaponController == null) {
			Debug.LogError("Missing weaponController!");
		}
		weaponController.WeaponOwner = this;

		// init roleAttack
		roleAttack.CreateAttack(this, HashAttackIdle, HashAttack);
		roleAttack.OnIdleWait = OnIdleWait;
		roleAttack.OnAttackIdleWait = OnAttackIdleWait;
		roleAttack.OnAttackAnimFire = OnAttackAnimFire;
		roleAttack.OnAttackRealFire = OnAttackRealFire;

		// laser
		SnipeLine = GetComponent<WeaponSnipeLine>();

		// EventRole
		EventRoleState = GetComponentInChildren<EventRoleActions>();

		// ConvergeFireTarget
		UpdateConvergeFire(Vector3.zero, this.gameObject);
	}

	public override void Start() 
	{
	}

	/// <summary>
	/// Collider, UI and facing use the currentState committed in the previous LateUpdate;
	/// EnemyStatesProgress only writes nextState for the next commit.
	/// </summary>
	private void Update()
	{
		UpdateCollider();
		HpBarController();
		RotateWithTarget();
		EnemyStatesProgress();
	}

	private void LateUpdate()
	{
		// While the Animator is blending or its object is inactive, no commit and no triggers
		// happen, which stops triggers from re-firing mid-transition.
		if (RoleAnimator.IsInTransition(0) || !RoleAnimator.gameObject.activeSelf) {
			return;
		}

		stateInfo = RoleAnimator.GetCurrentAnimatorStateInfo(0);

		// 状态驱动
		CheckNextState();
		UpdatePlayerState();

		// 胸部定点朝向
		UpdateBodyRot();

		// 雷达指示/定点射击
		UpdateSnipeLineState();
	}

	/// <summary>
	/// Turns a state hash back into its name; unmatched hashes give "Any".
	/// </summary>
	private string ConvertNameHash(int nameHash)
	{
		string ret = "Any";

		if (nameHash == HashDeath0) {
			ret = "Death0";
		}
		else if (nameHash == HashDeath1) {
			ret = "Death1";
		}
		else if (nameHash == HashRun) {
			ret = "Run";
		}
		else if (nameHash == HashIdle) {
			ret = "Idle";
		}
		else if (nameHash == HashAttackIdle) {
			ret = "AttackIdle";
		}
		else if (nameHash == HashAttack) {
			ret = "Attack";
		}
		else if (nameHash == HashAttacked) {
			ret = "Attacked";
		}
		else if (nameHash == HashEnterPose) {
			ret = "EnterPose";
		}

		return ret;
	}

	private void UpdateCollider()
	{
		// Identity and Death both disable the collider, so hidden or dead enemies cannot be hit.
		if (IsDeath(currentState)) {
			roleCollider.enabled = false;
			return;
		}
		roleCollider.enabled = true;

		if (IsStand(currentState)) {
			roleCollider.center = standCenter;
			roleCollider.size = standSize;
		}
		else {
			roleCollider.center = crouchCenter;
			roleCollider.size = crouchSize;
		}
	}

	/// <summary>
	/// Moves the bar and tip anchors between stand and crouch heights, and shows either the hp bar
	/// (while fading) or the type tip, never both.
	/// </summary>
	private void HpBarController()
	{
		if (IsStand(currentState)) {
			followHpBar.FollowTarget = hpBarPointStand;
			followEnemyType.FollowTarget = hpBarPointStand;
		}
		else {
			followHpBar.FollowTarget = hpBarPointCrouch;
			followEnemyType.FollowTarget = hpBarPointCrouch;
		}

		if (HpBarFadeIn) {
			goEnemyTip.SetActive(false);
			goHpBar.SetActive(true);
			CheckHpBarFadeOutDone();
		}
		else {
			if (currentState == EnemyStates.Death) {
				goEnemyTip.SetActive(false);
			} else {
				goEnemyTip.SetActive(true);
			}
			goHpBar.SetActive(false);
		}
	}

	private void RotateWithTarget()
	{
		if (IsRotateEnable(currentState)) {
			FaceToPlayer();
		}
	}

	/// <summary>
	/// Checks run in priority order and each branch returns, so only the first match decides
	/// nextState: pose camera, death, hit reaction, alarm move, navigating, at terminal, stay
	/// finished, then the fallback.
	/// </summary>
	private void EnemyStatesProgress()
	{
		// While any enemy pose camera plays, this logic is frozen; whichever enemy finishes its
		// EnterPose animation ends the camera.
		if (CameraManager.instance.IsPlayingEnemyCamera) {
			if (CheckEnterPoseDone()) {
				Debug.Log("进入动画播放完成！");
				CameraManager.instance.enemyPoseCamera.TimeOut();
				nextState = EnemyStates.Idle;
			}
			return;
		}

		// 死亡状态无视其他检查
		if (RoleHp.IsDeath) {
			// CheckDeathDone advances the death timer, so it must be called once per frame while
			// dead.
			if (CheckDeathDone()) {
				// 尸体消失后进入休眠
				nextState = EnemyStates.Identity;
			}
			else {
				nextState = EnemyStates.Death;
				// 频闪无视
				weaponController.StopMuzzleFire();
			}
			return;
		}

		// 被打断状态
		if (isAttacked) {
			// 被打断保存时希望停留比较长时间
			if (CheckAttackedDone()) {
				// Goes back to the state saved when the flinch started, e.g. Attack; the
				// transition table still has to accept it.
				nextState = lastState;
			}
			else {
				nextState = EnemyStates.Attacked;
			}
			return;
		}

		// 警戒下触发移动
		if (RoleNav.IsPatrolPathAlarm() && !RoleNav.IsMovingToAlarm && !RoleNav.IsArrivedTerminal()) {
			RoleNav.IsMovingToAlarm = true;
			GoNextPoint();
			nextState = EnemyStates.Run;
			return;
		}

		// 寻路中
		if (RoleNav.IsNaving()) {
			if (RoleNav.CheckNavDone()) {
				RoleNav.StopNav();
				nextState = EnemyStates.Idle;
				// Called after Idle is requested, so a pose camera on this point replaces the
				// request with EnterPose.
				PlayEnterCamera();
			}
			else {
				nextState = EnemyStates.Run;
			}
			return;
		}

		// 抵达停留终点
		if (RoleNav.IsArrivedTerminal()) {
			// MoveAfterTerminal may start a walk back to the start; otherwise the enemy fights
			// from the terminal point.
			if (MoveAfterTerminal()) {
				// 要保护的目标到了终点
			}
			else {
				// 站在终点开启循环攻击
				IdleAttackInPoint();
			}
			return;
		}

		// 停留结束寻路下一个
		if (RoleNav.CheckStayDone()) {
			GoNextPoint();
			nextState = EnemyStates.Run;
			return;
		}

		// 寻路已经被拦截
		if (RoleNav.RolePath.IsPatrolPath()) {
			RoundController roundController = BattleUIController.instance.GetRoundController();
			if (roundController.IsPatrolAlarm) {
				// 警戒状态走到第一个点坐等定点
				IdleAttackInPoint();
			}
			else {
				// 未警戒还是待机
				nextState = EnemyStates.Idle;
			}
		}
		else {
			// 固定点直接定点
			IdleAttackInPoint();
		}
	}

	/// <summary>
	/// Point settings are applied after path settings, so when both enable nav attack the point's
	/// info wins; AttackUpdate then drives the callbacks below.
	/// </summary>
	private void IdleAttackInPoint()
	{
		// 路线开启定点射击
		if (RoleNav.RolePath.enableNavAttack) {
			roleAttack.navAttackInfo = RoleNav.RolePath.navAttackInfo;
		}

		// 定点开启定点射击
		BattlePoint battlePoint = RoleNav.CurrentNavPoint() as BattlePoint;
		// Expects the current nav point to be a BattlePoint, since `as` gives null for any other
		// type.
		if (battlePoint.enableNavAttack) {
			roleAttack.navAttackInfo = battlePoint.navAttackInfo;
		}

		roleAttack.AttackUpdate();
	}

	private void OnIdleWait()
	{
		nextState = EnemyStates.Idle;
	}

	private void OnAttackIdleWait()
	{
		nextState = EnemyStates.AttackIdle;
	}

	/// <summary>
	/// Only the muzzle effect and animation start here; the shot itself comes later through
	/// OnAttackRealFire.
	/// </summary>
	private void OnAttackAnimFire()
	{
		nextState = EnemyStates.Attack;
		weaponController.MakeMuzzleFire();
	}

	private void OnAttackRealFire()
	{
		weaponController.Fire();
	}

	/// <summary>
	/// A request is accepted only if the current state's table allows it, e.g. Run to Attack is
	/// refused, so a running enemy must reach Idle first. The request is cleared either way, so a
	/// refused one must be issued again on a later frame.
	/// </summary>
	private void CheckNextState()
	{
		if (nextState == EnemyStates.Identity) {
			return;
		}

		switch (currentState)
		{
		case EnemyStates.Identity:
			currentState = nextState;
			break;

		case EnemyStates.Death:
			if (DeathToValid(nextState)) {
				currentState = nextState;
			}
			break;

		case EnemyStates.Run:
			if (RunToValid(nextState)) {
				currentState = nextState;
			}
			break;

		case EnemyStates.Idle:
			if (IdleToValid(nextState)) {
				currentState = nextState;
			}
			break;

		case EnemyStates.AttackIdle:
			if (AttackIdleToValid(nextState)) {
				currentState = nextState;
			}
			break;

		case EnemyStates.Attack:
			if (AttackToValid(nextState)) {
				currentState = nextState;
			}
			break;

		case EnemyStates.Attacked:
			if (AttackedToValid(nextState)) {
				currentState = nextState;
			}
			break;

		case EnemyStates.EnterPose:
			if (EnterPoseToValid(nextState)) {
				currentState = nextState;
			}
			break;
		}
		// 清除待切换动画
		nextState = EnemyStates.Identity;
	}

	/// <summary>
	/// Refuses every state, so once Death is current only Birth, which writes currentState
	/// directly, leaves it.
	/// </summary>
	private bool DeathToValid(EnemyStates state)
	{
		bool ret = false;

		return ret;
	}

	private bool RunToValid(EnemyStates state)
	{
		bool ret = false;

		switch (state)
		{
		case EnemyStates.Death:
		case EnemyStates.Idle:
		case EnemyStates.EnterPose:
			ret = true;
			break;
		}

		return ret;
	}

	private bool IdleToValid(EnemyStates state)
	{
		bool ret = false;

		switch (state)
		{
		case EnemyStates.Death:
		case EnemyStates.Run:
		case EnemyStates.AttackIdle:
		case EnemyStates.Attack:
		case EnemyStates.Attacked:
		case EnemyStates.EnterPose:
			ret = true;
			break;
		}

		return ret;
	}

	private bool AttackIdleToValid(EnemyStates state)
	{
		bool ret = false;

		switch (state)
		{
		case EnemyStates.Death:
		case EnemyStates.Run:
		case EnemyStates.Attack:
		case EnemyStates.Attacked:
		case EnemyStates.EnterPose:
			ret = true;
			break;
		}

		return ret;
	}

	private bool AttackToValid(EnemyStates state)
	{
		bool ret = false;

		switch (state)
		{
		case EnemyStates.Death:
		case EnemyStates.Run:
		case EnemyStates.Idle:
		case EnemyStates.Attacked:
		case EnemyStates.EnterPose:
			ret = true;
			break;
		}

		return ret;
	}

	private bool AttackedToValid(EnemyStates state)
	{
		bool ret = false;

		switch (state)
		{
		case EnemyStates.Death:
		case EnemyStates.Run:
		case EnemyStates.Idle:
		case EnemyStates.AttackIdle:
		case EnemyStates.Attack:
		case EnemyStates.EnterPose:
			ret = true;
			break;
		}

		return ret;
	}

	/// <summary>
	/// EnterPose can only be left for Idle, which EnemyStatesProgress requests when the pose
	/// animation finishes.
	/// </summary>
	private bool EnterPoseToValid(EnemyStates state)
	{
		bool ret = false;

		switch (state)
		{
		case EnemyStates.Idle:
			ret = true;
			break;
		}

		return ret;
	}

	/// <summary>
	/// Identity has no controller, so a dormant enemy sends no triggers.
	/// </summary>
	private void UpdatePlayerState()
	{
		switch (currentState)
		{
		case EnemyStates.Death:
			DeathController();
			break;

		case EnemyStates.Run:
			RunController();
			break;

		case EnemyStates.Idle:
			IdleController();
			break;

		case EnemyStates.AttackIdle:
			AttackIdleController();
			break;

		case EnemyStates.Attack:
			AttackController();
			break;

		case EnemyStates.Attacked:
			AttackedController();
			break;

		case EnemyStates.EnterPose:
			EnterPoseController();
			break;
		}
	}

	/// <summary>
	/// Each controller returns when the Animator is already in the matching state with matching
	/// blend values; otherwise it fires the trigger again, repeating each frame until the Animator
	/// gets there.
	/// </summary>
	private void DeathController()
	{
		if (stateInfo.shortNameHash == HashDeath0 || stateInfo.shortNameHash == HashDeath1) {
			return;
		}
		// 被击杀已经处理，不重复计算
		if (RoleHp.HurtDamageInfo != null && RoleHp.HurtDamageInfo.IsBulletTimeKill) {
			return;
		}
		ActionDeath();
	}

	private void RunController()
	{
		// Comparing the blend too means a change between walk and run at a new point retriggers
		// even while Run is playing.
		if (stateInfo.shortNameHash == HashRun && GetBlendRun() == GetCurrentBlendWalkRun()) {
			return;
		}
		ActionRun();
	}

	private void IdleController()
	{
		if (stateInfo.shortNameHash == HashIdle && GetBlendIdle() == GetCurrentBlendStandCrouch()) {
			return;
		}
		ActionIdle();
	}

	private void AttackIdleController()
	{
		if (stateInfo.shortNameHash == HashAttackIdle) {
			return;
		}
		ActionAttackIdle();
	}

	private void AttackController()
	{
		if (stateInfo.shortNameHash == HashAttack && GetBlendAttack() == GetCurrentBlendStandCrouch()) {
			return;
		}
		ActionAttack();
	}

	private void AttackedController()
	{
		if (stateInfo.shortNameHash == HashAttacked && GetBlendAttacked() == GetCurrentBlendStandCrouch()) {
			return;
		}
		ActionAttacked();
	}

	private void EnterPoseController()
	{
		// Uses the same blend that ActionEnterPose writes, so the check and the action agree.
		if (stateInfo.shortNameHash == HashEnterPose && GetBlendAttacked() == GetCurrentBlendStandCrouch()) {
			return;
		}
		ActionEnterPose();
	}

	/// <summary>
	/// Body rot is shown only while a death clip is actually playing, not during the transition
	/// into it.
	/// </summary>
	private void UpdateBodyRot()
	{
		if (RoleHp.IsDeath && currentState == EnemyStates.Death) {
			if (IsAnimatorRunning(HashDeath0) ||
				IsAnimatorRunning(HashDeath1)) 
			{
				RoleHp.ShowBodyRot();
			}
		}
	}

	/// <summary>
	/// In Attack or Attacked the line is drawn only when EventRoleActions exists and no magazine
	/// change is in progress; without that component it stays off.
	/// </summary>
	private void UpdateSnipeLineState()
	{
		if (SnipeLine == null) {
			return;
		}

		bool isDraw = false;

		switch (currentState)
		{
		case EnemyStates.Death:
		case EnemyStates.Run:
		case EnemyStates.EnterPose:
			isDraw = false;
			break;
		case EnemyStates.Idle:
		case EnemyStates.AttackIdle:
			isDraw = true;
			break;
		case EnemyStates.Attack:
		case EnemyStates.Attacked:
			if (EventRoleState != null) {
				if (EventRoleState.IsChangingMag) {
					isDraw = false;
				}
				else {
					isDraw = true;
				}
			}
			break;
		}

		SnipeLine.IsLineEnable = isDraw;
	}

	/// <summary>
	/// The target's height is flattened so the turn is yaw only. Tanks turn just the head, smoothed
	/// by LerpAngle with t = 10 * deltaTime (about 0.17 at 60 fps, so roughly a sixth of the
	/// remaining angle per frame); other types snap the whole body.
	/// </summary>
	private void FaceToPlayer()
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		Vector3 target = player.transform.position;
		switch (SkinData.RoleType) {
		case RoundRoleType.EnemyTank:
			// The old angles are saved before LookAt so the lerp starts from them and pitch and
			// roll are restored afterwards.
			Vector3 preEuler = roleHead.transform.eulerAngles;

			target.y = roleHead.transform.position.y;
			roleHead.transform.LookAt(target);

			Vector3 nextEuler = roleHead.transform.eulerAngles;
			float rotY = Mathf.LerpAngle(preEuler.y, nextEuler.y, 10 * Time.deltaTime);
			roleHead.transform.rotation = Quaternion.Euler(new Vector3(preEuler.x, rotY, preEuler.z));

			break;
		default:
			target.y = transform.position.y;
			transform.LookAt(target);
			break;
		}
	}

	/// <summary>
	/// Counts up while the bar is shown; once past hpBarFadeTime it clears HpBarFadeIn, which also
	/// zeroes the timer.
	/// </summary>
	private bool CheckHpBarFadeOutDone()
	{
		hpBarFadedTime += Time.deltaTime;
		if (hpBarFadedTime > hpBarFadeTime) {
			HpBarFadeIn = false;
			return true;
		}

		return false;
	}

	private bool CheckDeathDone()
	{
		if (deathHideTime == 0) {
			return false;
		}

		deathTime += Time.deltaTime;

		if (deathTime > deathHideTime) {
			// Deactivating stops Update and LateUpdate until Birth turns the object on again.
			gameObject.SetActive(false);
			RoleHp.IsBodyRot = false;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Clears isAttacked only after the Attacked clip has played past its end (normalizedTime &gt;
	/// 1).
	/// </summary>
	private bool CheckAttackedDone()
	{
		if (IsAnimatorFinish(HashAttacked)) {
			isAttacked = false;
			return true;
		}

		return false;
	}

	private bool CheckEnterPoseDone()
	{
		return IsAnimatorFinish(HashEnterPose);
	}

	/// <summary>
	/// Returns true only when it has started a move. A VIP reaching the terminal opens the fail
	/// panel but still returns false, so the caller goes on attacking in place. A non-alarmed
	/// patrol walks back to its start point.
	/// </summary>
	private bool MoveAfterTerminal()
	{
		switch (SkinData.RoleType) {
		case RoundRoleType.EnemyVip:
			BattleUIController.instance.ShowRevivePanel(BattleFailTypes.VipGone);
			return false;
		}

		if (RoleNav.RolePath.IsPatrolPath()) {
			RoundController roundController = BattleUIController.instance.GetRoundController();
			if (roundController.IsPatrolAlarm) {
				return false;
			}
			else {
				GoStartPoint();
				nextState = EnemyStates.Run;
				return true;
			}
		}

		return false;
	}

	private void GoStartPoint()
	{
		// Clears the hit reaction and attack cycle, then resets navigation and heads for the
		// destination point.
		ResetPoint();
		RoleNav.Birth();
		RoleNav.GoDestPoint();
	}

	private void GoNextPoint()
	{
		// The path is advanced only when the terminal has not been reached, so calls at the
		// terminal just reset the attack state.
		ResetPoint();
		if (!RoleNav.IsArrivedTerminal()) {
			RoleNav.GoNextPoint();
		}
	}

	private void ResetPoint()
	{
		isAttacked = false;
		roleAttack.Reset();
	}

	//------------------------checker-------------------------

	private bool IsAnimatorRunning(int nameHash)
	{
		if (nameHash == stateInfo.shortNameHash && !RoleAnimator.IsInTransition(0)) {
			return true;
		}
		return false;
	}

	private bool IsAnimatorFinish(int nameHash)
	{
		if (IsAnimatorRunning(nameHash) && stateInfo.normalizedTime > 1.0f) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// While the path is still pending, remainingDistance is not yet valid, so straight-line
	/// distance to the target is used instead.
	/// </summary>
	private bool IsAtTargetLocation(NavMeshAgent navMeshAgent, Vector3 moveTarget, float minDistance)
	{
		float remainingDistance;
		if (navMeshAgent.pathPending) {
			remainingDistance = Vector3.Distance(transform.position, moveTarget);
		}
		else {
			remainingDistance = navMeshAgent.remainingDistance;
		}

		return remainingDistance <= minDistance;
	}

	//---------------------interface--------------------------

	public void Kill(DamageInfo damageInfo)
	{
		RoleNav.StopNav();

		RoleHp.IsDeath = true;
		RoleHp.IsBodyRot = true;

		switch (damageInfo.DamageType) {
		case DamageTypes.DamageHead:
			deathType = 1;
			break;
		default:
			deathType = 0;
			break;
		}

		NavPathBase navPathBase = RoleNav.RolePath;
		navPathBase.KillRole(damageInfo);

		// Hides the bar and tip immediately instead of waiting for the fade.
		HpBarFadeIn = false;
		goEnemyTip.SetActive(false);

		RoleKillInfo roleKillInfo = new RoleKillInfo();
		roleKillInfo.RolePath = navPathBase;
		roleKillInfo.RoleInfo = this;
		roleKillInfo.RoleDamage = damageInfo;
		BattleUIController.instance.KillRole(roleKillInfo);
	}

	/// <summary>
	/// Loads the weapon prefab from Resources under "Weapons/" using the enemy's weapon id, then
	/// lets the weapon controller preload.
	/// </summary>
	public override void PreLoadObj()
	{
		RoleNav.StopNav();

		EnemySkinData enemySkinData = SkinData as EnemySkinData;
		WeaponStarData weaponStarData = DataCenter.instance.GetWeaponStarData(enemySkinData.WeaponId, true);
		WeaponPrefab = Resources.Load("Weapons/" + weaponStarData.WeaponBaseData.Prefab) as GameObject;

		weaponController.PreLoadObj();
	}

	public override void Birth()
	{
		// role level
		EnemySkinData enemySkinData = SkinData as EnemySkinData;
		NavPathBase navPathBase = RoleNav.RolePath;
		// Normal and other modes take the path level; Uncharted uses the kill detail times 3 with
		// a floor of 1, e.g. 0 gives level 3 and 4 gives 12.
		switch (DataCenter.instance.GameMode) {
		case BattleGameModes.Normal:
			enemySkinData.EquipLevel = navPathBase.level;
			break;
		case BattleGameModes.Uncharted:
			PassController passController = BattleUIController.instance.GetPassController();
			int totalDetail = passController.GetKillDetail(enemySkinData.ID);
			if (totalDetail <= 0) {
				totalDetail = 1;
			}
			enemySkinData.EquipLevel = totalDetail * 3;
			break;
		default:
			enemySkinData.EquipLevel = navPathBase.level;
			break;
		}

		// 武器初始化
		weaponController.Birth();

		// 死亡状态重置
		deathTime = 0;
		deathType = -1;

		// 状态重置
		lastState = EnemyStates.Identity;
		nextState = EnemyStates.Identity;
		currentState = EnemyStates.Identity;

		// 参数重置
		RoleHp.IsBodyRot = false;
		// hpTotal must be set before RoleHp.Birth.
		RoleHp.hpTotal = enemySkinData.EquipP0Hp;
		RoleHp.Birth();
		RoleNav.Birth();

		// reset position after navigation
		NavPointBase startPoint = RoleNav.CurrentNavPoint();
		transform.position = startPoint.transform.position;

		// 出现
		gameObject.SetActive(true);

		// UI
		UpdateEnemyUI();

		// role動畫初始化
		RoleAnimator.Play(HashIdle, -1, 0f);
		// Starts navigation toward the first point, so the next Update takes the navigating
		// branch.
		GoNextPoint();

		if (RoleData.IsBoss(enemySkinData.RoleType)) {
			BattleUIController.instance.panelBattleControl.ShowBossWarning(enemySkinData);
		}

		if (OnBirthDone != null) {
			OnBirthDone();
		}
	}

	/// <summary>
	/// Plays at most once per point (poseCameraPlayed), and only if no enemy camera is already
	/// playing.
	/// </summary>
	public override void PlayEnterCamera()
	{
		NavPointBase currentPoint = RoleNav.CurrentNavPoint();
		if (currentPoint.enableEnemyCamera && !currentPoint.poseCameraPlayed && !CameraManager.instance.IsPlayingEnemyCamera) {
			currentPoint.poseCameraPlayed = true;
			BattleUIController.instance.ShowEnemyPose(currentPoint.navPoseCamera);
			nextState = EnemyStates.EnterPose;
		}
	}

	//---------------------UI--------------------------

	private void UpdateEnemyUI()
	{
		if (hpBarPointStand == null) {
			hpBarPointStand = transform.Find("HpBarPointStand");
		}

		if (hpBarPointCrouch == null) {
			hpBarPointCrouch = transform.Find("HpBarPointCrouch");
		}

		if (goHpBar == null) {
			PanelBattleHp panelBattleHp = BattleUIController.instance.panelBattleHp;
			
			goHpBar = panelBattleHp.ShowHpBar(hpBarPointStand);
			followHpBar = goHpBar.GetComponent<FollowItemInUI>();
			followTitle = goHpBar.GetComponent<FollowItemTitle>();

			goEnemyTip = panelBattleHp.ShowEnemyType(hpBarPointStand);
			followEnemyType = goEnemyTip.GetComponent<FollowItemInUI>();
			UpdateEnemyTypeIcon(SkinData.RoleType);
		}

		if (goConvergeFireTip == null) {
			PanelBattleHp panelBattleHp = BattleUIController.instance.panelBattleHp;

			goConvergeFireTip = panelBattleHp.ShowConvergeFireTip(hpBarPointStand);
			followConvergeFireTip = goConvergeFireTip.GetComponent<FollowItemConvergeFire>();
		}

		goHpBar.SetActive(false);
		HpBarFadeIn = false;

		EnemySkinData enemySkinData = SkinData as EnemySkinData;
		followTitle.itemLv.text = "等级" + enemySkinData.EquipLevel;
		followTitle.itemName.text = enemySkinData.Name;
		followTitle.itemHpBar.value = 100f;

		goEnemyTip.SetActive(true);
		goConvergeFireTip.SetActive(true);
	}

	/// <summary>
	/// Hides every sprite under the tip and then shows the one child named for the role type; types
	/// not listed show no icon.
	/// </summary>
	private void UpdateEnemyTypeIcon(RoundRoleType roleType)
	{
		string tipImageName = string.Empty;
		switch (roleType)
		{
		case RoundRoleType.EnemyVip:
			tipImageName = "Sprite_04";
			break;
		case RoundRoleType.EnemyBoss:
			tipImageName = "Sprite_05";
			break;
		case RoundRoleType.EnemySnipe:
			tipImageName = "Sprite_03";
			break;
		case RoundRoleType.EnemyGrenade:
			tipImageName = "Sprite_01";
			break;
		case RoundRoleType.EnemyRpg:
			tipImageName = "Sprite_02";
			break;
		}

		UISprite[] tipIcons = goEnemyTip.GetComponentsInChildren<UISprite>();
		foreach (UISprite sprite in tipIcons) {
			sprite.gameObject.SetActive(false);
		}

		if (tipImageName != string.Empty) {
			Transform spriteTrans = goEnemyTip.transform.Find(tipImageName);
			spriteTrans.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Does nothing until UpdateEnemyUI has created the converge-fire tip.
	/// </summary>
	public void ConvergeFire()
	{
		if (goConvergeFireTip == null || followConvergeFireTip == null) {
			return;
		}
		followConvergeFireTip.StartConvergeFire();
	}

	//---------------------delegate--------------------------

	public void OnTakeDamage(DamageInfo damageInfo)
	{
		if (RoleHp.IsDeath) {
			return;
		}

		// 计算头部伤害加成、要害伤加成、防御值加成
		int damageValue = damageInfo.TotalAttack;
		WeaponArmPlayer weapon = damageInfo.Weapon;
		float headScale = PlayerAttkScaleHead;
		float criticalScale = PlayerAttkScaleCritical;
		if (weapon != null)
		{
			EnemySkinData enemySkinData = SkinData as EnemySkinData;
			float denfValue = enemySkinData.EquipP1Def - weapon.WeaponData.EquipP11Pierce;
			float preDamageValue = damageInfo.TotalAttack;
			// E.g. defense 50 and pierce 10 give 40 and a multiplier of 100/140 ≈ 0.714, so 70
			// attack becomes about 50 ± 5 before flooring.
			float mulValue = 100 / (denfValue + 100);
			if (denfValue >= -99) {
				damageValue = Mathf.FloorToInt(preDamageValue * mulValue + Random.Range(-5f, 5f));
			}
			else {
				damageValue = Mathf.FloorToInt(preDamageValue * 100);
			}

			RoleSkinData roleSkinData = weapon.WeaponController.WeaponOwner.SkinData;
			switch (roleSkinData.RoleType) {
			case RoundRoleType.Player:
				headScale = PlayerAttkScaleHead;
				criticalScale = PlayerAttkScaleCritical;
				break;
			case RoundRoleType.Merc:
				headScale = MercAttkScaleHead;
				criticalScale = MercAttkScaleCritical;
				break;
			}
		}

		// The floor of 1 comes before the multipliers, so a head hit from the player is worth at
		// least 5.
		if (damageValue < 1) {
			damageValue = 1;
		}

		// Only head and critical hits are scaled, each floored, e.g. 23 × 3.5 = 80.5 becomes 80;
		// the other types keep the value.
		switch (damageInfo.DamageType) {
		case DamageTypes.DamageHead:
			damageValue = Mathf.FloorToInt(damageValue * headScale);
			break;
		case DamageTypes.DamageCritical:
			damageValue = Mathf.FloorToInt(damageValue * criticalScale);
			break;
		case DamageTypes.DamageBody:
			break;
		case DamageTypes.DamageExplode:
			break;
		case DamageTypes.DamageSkillAtk:
			break;
		}
		// RealDamage is written before statistics and damage text so both see the final value.
		damageInfo.RealDamage = damageValue;

		PassController passController = BattleUIController.instance.GetPassController();
		if (passController != null) {
			passController.AtkStatistic(damageInfo);
		}

		// 玩家命中时的溅射
		if (weapon != null) {
			// Merc hits add a shot popup showing the final damage; player hits add nothing.
			EnemySkinData enemySkinData = SkinData as EnemySkinData;
			RoleSkinData roleSkinData = weapon.WeaponController.WeaponOwner.SkinData;
			switch (roleSkinData.RoleType)
			{
			case RoundRoleType.Player:
				break;
			case RoundRoleType.Merc:
				MercSkinData mercSkinData = roleSkinData as MercSkinData;
				if (mercSkinData != null) {
					MercData mercData = DataCenter.instance.GetMercData(mercSkinData.MercArchive, true);
					// icon name weaponLv weaponSprite killed roleLv killNum
					MercShotItemData mercShotItemData = MercShotItemData.CreateData(
						mercData.Icon, mercData.Name, mercSkinData.MercArchive.Level,
						weapon.WeaponData.Sprite, enemySkinData.Name, RoleNav.RolePath.level, damageValue);
					BattleUIController.instance.panelBattleControl.mercShotList.AddPopupItem(mercShotItemData);
				}
				break;
			}
		}

		BattleUIController.instance.panelBattleHp.ShowDamageText(damageInfo);

		// hp damage
		RoleHp.hp -= damageValue;
		// Cast to float to avoid integer division; e.g. 30 of 120 hp gives 0.25.
		followTitle.itemHpBar.value = RoleHp.hp / (float)RoleHp.hpTotal;

		// death
		if (RoleHp.hp <= 0) {
			RoleHp.hp = 0;
			Kill(damageInfo);
		}
		else {
			// 存储并打断冲锋或者静立姿态
			bool shotCrick = false;
			if (weapon != null && weapon.IsShotCrick) {
				shotCrick = true;
			}

			if (shotCrick && !isAttacked) {
				switch (currentState)
				{
				case EnemyStates.Idle:
					if (IsAnimatorRunning(HashIdle)) {
						isAttacked = true;
					}
					break;
				case EnemyStates.Attack:
					if (IsAnimatorRunning(HashAttack)) {
						isAttacked = true;
					}
					break;
				}

				if (isAttacked) {
					lastState = currentState;
				}
			}
		}
	}

	//---------------------actions--------------------------

	public void ActionRun()
	{
		RoleAnimator.SetTrigger("run");
		RoleAnimator.SetFloat("walkRun", GetBlendRun());
	}

	public void ActionIdle()
	{
		RoleAnimator.SetTrigger("idle");
		RoleAnimator.SetFloat("standCrouch", GetBlendIdle());
		RoleAnimator.SetFloat("aimUpDown", GetBlendlAim());
	}

	public void ActionAttackIdle()
	{
		RoleAnimator.SetTrigger("attackIdle");
	}

	public void ActionAttack()
	{
		RoleAnimator.SetTrigger("attack");
		RoleAnimator.SetFloat("standCrouch", GetBlendAttack());
		RoleAnimator.SetFloat("aimUpDown", GetBlendlAim());
	}

	public void ActionAttacked()
	{
		RoleAnimator.SetTrigger("attacked");
		RoleAnimator.SetFloat("standCrouch", GetBlendAttacked());
		RoleAnimator.SetFloat("aimUpDown", GetBlendlAim());
	}

	public void ActionEnterPose()
	{
		RoleAnimator.SetTrigger("enterPose");
		RoleAnimator.SetFloat("standCrouch", GetBlendAttacked());
	}

	public void ActionDeath()
	{
		RoleAnimator.SetTrigger("death");
		RoleAnimator.SetInteger("deathType", deathType);
	}

	//---------------------property--------------------------

	private bool IsStand(EnemyStates inState)
	{
		bool isStand = true;

		switch (inState)
		{
		case EnemyStates.Identity:
		case EnemyStates.Death:
			isStand = false;
			break;
		default:
			float currentBlend = GetCurrentBlendStandCrouch();
			if (currentBlend > 0.5f && currentBlend < 1.5f) {
				isStand = false;
			}
			else {
				isStand = true;
			}
			break;
		}

		return isStand;
	}

	/// <summary>
	/// Identity counts as dead too, so a dormant enemy also has no collider.
	/// </summary>
	private bool IsDeath(EnemyStates inState)
	{
		switch (inState)
		{
		case EnemyStates.Identity:
		case EnemyStates.Death:
			return true;
		}

		return false;
	}

	private bool IsRotateEnable(EnemyStates inState)
	{
		switch (inState)
		{
		case EnemyStates.Idle:
		case EnemyStates.AttackIdle:
		case EnemyStates.Attack:
			return true;
		}

		return false;
	}

	/// <summary>
	/// The current point's pose overrides the path pose when enabled; Walk gives 0 and any other
	/// move gives 1.
	/// </summary>
	private float GetBlendRun()
	{
		RolePoseMove rolePoseMove = RolePoseMove.Run;
		NavPointBase navPoint = RoleNav.CurrentNavPoint();
		if (navPoint.enableNavPose) {
			rolePoseMove = navPoint.navPose.rolePoseMove;
		}
		else {
			rolePoseMove = RoleNav.RolePath.navPose.rolePoseMove;
		}

		switch (rolePoseMove)
		{
		case RolePoseMove.Walk:
			return 0.0f;
		default:
			return 1.0f;
		}
	}

	/// <summary>
	/// Returns the elevation angle in degrees from the weapon (or the body, without a weapon) to
	/// the player: positive when the player is higher, 0 when either distance is 0. E.g. 3 up and 4
	/// across gives atan2(3, 4) ≈ 36.87.
	/// </summary>
	private float GetBlendlAim()
	{
		float blend = 0.0f;

		Vector3 weaponPos = transform.position;
		if (weaponController.Weapon != null) {
			weaponPos = weaponController.transform.position;
		}

		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		Vector3 pos = player.transform.position;
		pos.y = weaponPos.y;
		float horDistance = Vector3.Distance(pos, weaponPos);
		float verDistance = Mathf.Abs(weaponPos.y - player.transform.position.y);
		if (horDistance == 0 || verDistance == 0) {
			return blend;
		}

		float atan = Mathf.Atan2(verDistance, horDistance) * Mathf.Rad2Deg;
		if (weaponPos.y < player.transform.position.y) {
			blend = atan;
		}
		else {
			blend = -atan;
		}
		return blend;
	}

	/// <summary>
	/// Point pose overrides the path pose: Stand gives 0, Crouch 1, and PatrolLook or anything else
	/// 2.
	/// </summary>
	private float GetBlendIdle()
	{
		RolePoseIdle rolePoseIdle = RolePoseIdle.Stand;
		NavPointBase navPoint = RoleNav.CurrentNavPoint();
		if (navPoint.enableNavPose) {
			rolePoseIdle = navPoint.navPose.rolePoseIdle;
		}
		else {
			rolePoseIdle = RoleNav.RolePath.navPose.rolePoseIdle;
		}

		switch (rolePoseIdle)
		{
		case RolePoseIdle.Stand:
			return 0.0f;
		case RolePoseIdle.Crouch:
			return 1.0f;
		case RolePoseIdle.PatrolLook:
		default:
			return 2.0f;
		}
	}

	/// <summary>
	/// Point pose overrides the path pose; Stand gives 0, and Crouch or anything else gives 1.
	/// </summary>
	private float GetBlendAttack()
	{
		RolePoseAttack rolePoseAttack = RolePoseAttack.Stand;
		NavPointBase navPoint = RoleNav.CurrentNavPoint();
		if (navPoint.enableNavPose) {
			rolePoseAttack = navPoint.navPose.rolePoseAttack;
		}
		else {
			rolePoseAttack = RoleNav.RolePath.navPose.rolePoseAttack;
		}

		switch (rolePoseAttack)
		{
		case RolePoseAttack.Stand:
			return 0.0f;
		case RolePoseAttack.Crouch:
		default:
			return 1.0f;
		}
	}

	/// <summary>
	/// Same mapping as GetBlendAttack; used for Attacked and EnterPose.
	/// </summary>
	private float GetBlendAttacked()
	{
		RolePoseAttack rolePoseAttack = RolePoseAttack.Stand;
		NavPointBase navPoint = RoleNav.CurrentNavPoint();
		if (navPoint.enableNavPose) {
			rolePoseAttack = navPoint.navPose.rolePoseAttack;
		}
		else {
			rolePoseAttack = RoleNav.RolePath.navPose.rolePoseAttack;
		}

		switch (rolePoseAttack)
		{
		case RolePoseAttack.Stand:
			return 0.0f;
		case RolePoseAttack.Crouch:
		default:
			return 1.0f;
		}
	}

	/// <summary>
	/// Reads back the value last written to the Animator, for the controllers' "already matching"
	/// checks.
	/// </summary>
	private float GetCurrentBlendWalkRun()
	{
		return RoleAnimator.GetFloat("walkRun");
	}

	private float GetCurrentBlendStandCrouch()
	{
		return RoleAnimator.GetFloat("standCrouch");
	}

	/// <summary>
	/// Creates the marker object once, then moves it to hitPos in world space before re-parenting
	/// it under hitTarget; assigning Transform.parent keeps that world position.
	/// </summary>
	public void UpdateConvergeFire(Vector3 hitPos, GameObject hitTarget)
	{
		if (ConvergeFireTarget == null) {
			ConvergeFireTarget = new GameObject();
		}
		ConvergeFireTarget.transform.localScale = Vector3.one;
		ConvergeFireTarget.transform.position = hitPos;
		ConvergeFireTarget.transform.parent = hitTarget.transform;
	}
}
