/*
 * Runs a hostage character through a small state machine. Each frame, Update picks a requested
 * next state in priority order: death, then hit reaction, then alarm, then navigation, then stay
 * or attack. LateUpdate commits that request only if the current state's transition table allows
 * it, and then fires the matching animator trigger. Damage arrives through the HpDamage
 * OnTakeDamage event hooked up in Awake, and lethal damage goes to Kill. Birth resets every state
 * field and starts the role from its current nav point.
 */
using UnityEngine;

public class RoleHostage : RoleBase
{
	/// <summary>
	/// Identity is the empty value: as currentState it accepts any request, and as nextState it
	/// means no request is pending.
	/// </summary>
	public enum HostageStates
	{
		Identity = 0,
		Death,
		Run,
		Idle,
		LookIdle,
		Look,
		Attacked
	}

	public EnemySkinData skinData;
	public override RoleSkinData SkinData {
		get {
			return skinData;
		}
		set {
			skinData = value as EnemySkinData;
		}
	}

	// use time to delay
	private float deathTime;

	public float standHeight;
	public float crouchHeight;

	public RoleAttack roleAttack = new RoleAttack ();
	public float deathHideTime = 2f;
	/// <summary>
	/// Stays -1 until Kill picks 0 or 1, and is handed to the animator by ActionDeath to choose the
	/// death clip.
	/// </summary>
	private int deathType = -1;

	private int HashDeath0 = Animator.StringToHash ("Death0");
	private int HashDeath1 = Animator.StringToHash ("Death1");
	private int HashRun = Animator.StringToHash ("Run");
	private int HashIdle = Animator.StringToHash ("Idle");
	/// <summary>
	/// Left unset, so LookIdleController never fires a trigger and ConvertNameHash reports this
	/// state as "Any".
	/// </summary>
	private int HashLookIdle = RoleBase.HashAnimUnset;
	private int HashLook = Animator.StringToHash ("Attack");
	private int HashAttacked = Animator.StringToHash ("Attacked");

	public Vector3 standCenter = Vector3.zero;
	public Vector3 crouchCenter = Vector3.zero;

	/// <summary>
	/// Set when damage lands while the Idle or Attack clip is settled, which holds the Attacked
	/// state until that clip ends and then restores lastState.
	/// </summary>
	private bool isAttacked;
	private HostageStates currentState;
	private HostageStates lastState;
	private HostageStates nextState;

	private AnimatorStateInfo stateInfo;

	private CapsuleCollider roleCollider;

	public override void Awake ()
	{
		base.Awake ();

		RoleNav = GetComponent<RoleNavHostage> ();
		if (RoleNav == null) {
			Debug.Log ("Missing RoleNav!");
		}

		RoleAnimator = transform.Find ("Fbx_Char_Tr01").GetComponent<Animator> ();
		if (RoleAnimator == null) {
			Debug.LogError ("Missing playerAnimator!");
		}

		RoleHp = GetComponent<HpDamage> ();
		if (RoleHp == null) {
			Debug.LogError ("Hostage Missing HpDamage!");
		}

		RoleHp.OnTakeDamage += OnTakeDamage;

		roleCollider = GetComponent<CapsuleCollider>();

		// The attack task reports its phases through these callbacks, and each callback only
		// writes nextState, so its requests go through the same transition checks.
		roleAttack.CreateAttack (this, HashLookIdle, HashLook);
		roleAttack.OnIdleWait = OnIdleWait;
		roleAttack.OnAttackIdleWait = OnAttackIdleWait;
		roleAttack.OnAttackAnimFire = OnAttackAnimFire;
		roleAttack.OnAttackRealFire = OnAttackRealFire;
	}

	public override void Start()
    {
	}

	private void Update ()
	{
		UpdateCollider ();
		HostageStatesProgress ();
	}

	private void LateUpdate ()
	{
		// While layer 0 is blending, stateInfo would not show a settled clip, so this frame's
		// commit is skipped and nextState stays pending.
		if (RoleAnimator.IsInTransition (0)) {
			return;
		}

		stateInfo = RoleAnimator.GetCurrentAnimatorStateInfo (0);

		CheckNextState ();
		UpdatePlayerState ();
		UpdateBodyRot ();
	}

	public RoleHostage() {
    }

    /// <summary>
    /// Maps a state hash back to its clip name, giving "Any" for any hash not listed.
    /// </summary>
    private string ConvertNameHash(int nameHash)
    {
        string title = "Any";
        if (nameHash == HashDeath0)
        {
            title = "Death0";
        }
        else if (nameHash == HashDeath1)
        {
            title = "Death1";
        }
        else if (nameHash == HashRun)
        {
            title = "Run";
        }
        else if (nameHash == HashIdle)
        {
            title = "Idle";
        }
        else if (nameHash == HashLook)
        {
            title = "Attack";
        }
        else if (nameHash == HashAttacked)
        {
            title = "Attacked";
        }
        return title;
    }

    public void Kill(DamageInfo damageInfo)
	{
		RoleNav.StopNav ();
		RoleHp.IsDeath = true;
		RoleHp.IsBodyRot = true;

		// DamageHead selects variant 1 and the other listed types select 0; a type not listed
		// leaves deathType as it was, which is -1 after Birth.
		switch (damageInfo.DamageType) {
		case DamageTypes.Identity:
		case DamageTypes.DamageBody:
		case DamageTypes.DamageExplode:
		case DamageTypes.DamageCritical:
		case DamageTypes.DamageSkillAtk:
			deathType = 0;
			break;
		case DamageTypes.DamageHead:
			deathType = 1;
			break;
		}

		// update battle point
		NavPathBase roleNavPath = RoleNav.RolePath;
		// The path is told first so its battle point tally is updated before the UI gets the kill
		// record.
		roleNavPath.KillRole (damageInfo);

		// broadcast ui component
		RoleKillInfo roleKillInfo = new RoleKillInfo();
		roleKillInfo.RolePath = roleNavPath;
		roleKillInfo.RoleInfo = this;
		roleKillInfo.RoleDamage = damageInfo;
		BattleUIController.instance.KillRole (roleKillInfo);
	}

	public override void PreLoadObj ()
	{
		RoleNav.StopNav ();
	}

	public override void Birth ()
	{
		// Putting all three states back to Identity lets the first request after respawn be
		// committed without a transition check.
		deathTime = 0;
		deathType = -1;

		lastState = HostageStates.Identity;
		nextState = HostageStates.Identity;
		currentState = HostageStates.Identity;

		RoleHp.IsBodyRot = false;
		EnemySkinData data = SkinData as EnemySkinData;
		RoleHp.hpTotal = data.EquipP0Hp;
		RoleHp.Birth ();
		// Nav is reset before CurrentNavPoint is read, so the role is placed at the reset point
		// and not the one it died at.
		RoleNav.Birth ();

		NavPointBase curPoint = RoleNav.CurrentNavPoint ();
		transform.position = curPoint.transform.position;

		gameObject.SetActive (true);
		// Restarts the Idle clip from its beginning so a leftover death pose does not carry over
		// into the respawn.
		RoleAnimator.Play(HashIdle, -1, 0);

		GoNextPoint ();
	}

	public void OnTakeDamage (DamageInfo damageInfo)
	{
		if (RoleHp.IsDeath) {
			return;
		}

		// For example, hp 30 hit for 50 becomes -20, is clamped to 0 and calls Kill; hp 80 hit for
		// 50 leaves 30 and may start a hit reaction.
		RoleHp.hp -= damageInfo.TotalAttack;
		if (RoleHp.hp <= 0) {
			RoleHp.hp = 0;
			Kill (damageInfo);
		} else if (!isAttacked) {
			// The reaction starts only if the Idle or Attack clip is settled, using stateInfo from
			// the previous LateUpdate.
			if (IsAnimatorRunning (HashIdle) ||
			    IsAnimatorRunning (HashLook)) {

				isAttacked = true;
				lastState = currentState;
			}
		}
	}

	private void UpdateCollider ()
	{
		// Run uses the standing capsule, every other living state uses the crouched one, and Death
		// or Identity disables it.
		switch (currentState) {
		case HostageStates.Run:
			roleCollider.enabled = true;
			roleCollider.center = standCenter;
			roleCollider.height = standHeight;
			break;

		case HostageStates.Idle:
		case HostageStates.LookIdle:
		case HostageStates.Look:
		case HostageStates.Attacked:
			roleCollider.enabled = true;
			roleCollider.center = crouchCenter;
			roleCollider.height = crouchHeight;
			break;

		case HostageStates.Death:
		default:
			roleCollider.enabled = false;
			break;
		}
	}

	private void HostageStatesProgress()
	{
		// While the enemy camera plays, no new requests are made, so the hostage keeps its current
		// state.
		if (CameraManager.instance.IsPlayingEnemyCamera) {
			return;
		}

		if (RoleHp.IsDeath) {
			// When the hide time passes the object is deactivated and Identity is requested, which
			// CheckNextState ignores, so currentState stays Death.
			if (CheckDeathDone ()) {
				nextState = HostageStates.Identity;
			} else {
				nextState = HostageStates.Death;
			}
			return;
		}

		if (isAttacked) {
			if (CheckAttackedDone ()) {
				nextState = lastState;
			} else {
				nextState = HostageStates.Attacked;
			}
			return;
		}

		// alarm behavior
		if (RoleNav.IsPatrolPathAlarm () && !RoleNav.IsMovingToAlarm && !RoleNav.IsArrivedTerminal ()) {
			RoleNav.IsMovingToAlarm = true;
			GoNextPoint ();
			nextState = HostageStates.Run;
			return;
		}

		// arrive point then idle
		if (RoleNav.IsNaving ()) {
			if (RoleNav.CheckNavDone ()) {
				RoleNav.StopNav ();
				nextState = HostageStates.Idle;
			} else {
				nextState = HostageStates.Run;
			}
			return;
		}

		// stay point
		if (RoleNav.IsArrivedTerminal ()) {
			if (MoveAfterTerminal ()) {
				return;
			}
		} else {
			if (RoleNav.CheckStayDone ()) {
				GoNextPoint ();
				nextState = HostageStates.Run;
				return;
			}
		}

		IdleLookInPoint ();
	}

	/// <summary>
	/// The path's attack settings are applied first and the current point's settings overwrite them
	/// when both are enabled.
	/// </summary>
	private void IdleLookInPoint ()
	{
		// overwrite path attack
		if (RoleNav.RolePath.enableNavAttack) {
			roleAttack.navAttackInfo = RoleNav.RolePath.navAttackInfo;
		}

		// overwrite point attack
		BattlePoint battlePoint = RoleNav.CurrentNavPoint () as BattlePoint;
		if (battlePoint.enableNavAttack) {
			roleAttack.navAttackInfo = battlePoint.navAttackInfo;
		}

		// update attack task
		roleAttack.AttackUpdate ();
	}

	private void OnIdleWait ()
	{
		nextState = HostageStates.Idle;
	}

	private void OnAttackIdleWait (){
		nextState = HostageStates.LookIdle;
	}

	private void OnAttackAnimFire ()
	{
		nextState = HostageStates.Look;
	}

	private void OnAttackRealFire ()
	{
	}

	private void CheckNextState ()
	{
		if (nextState == HostageStates.Identity) {
			return;
		}

		switch (currentState) {
		case HostageStates.Identity:
			currentState = nextState;
			break;
		case HostageStates.Death:
			if (DeathToValid (nextState)) {
				currentState = nextState;
			}
			break;
		case HostageStates.Run:
			if (RunToValid (nextState)) {
				currentState = nextState;
			}
			break;
		case HostageStates.Idle:
			if (IdleToValid (nextState)) {
				currentState = nextState;
			}
			break;
		case HostageStates.LookIdle:
			if (LookIdleToValid (nextState)) {
				currentState = nextState;
			}
			break;
		case HostageStates.Look:
			if (LookToValid (nextState)) {
				currentState = nextState;
			}
			break;
		case HostageStates.Attacked:
			if (AttackedToValid (nextState)) {
				currentState = nextState;
			}
			break;
		}
		// A request that was rejected is dropped here, so Update has to ask again on a later
		// frame.
		nextState = HostageStates.Identity;
	}

	private bool DeathToValid (HostageStates state)
	{
		// Nothing leaves Death, so the state is final until Birth sets currentState back to
		// Identity.
		return false;
	}

	private bool RunToValid (HostageStates state)
	{
		// From Run only Death or Idle are accepted, so a running hostage cannot start a hit
		// reaction or an attack until it stops.
		bool valid = false;
		switch (state) {
		case HostageStates.Death:
		case HostageStates.Idle:
			valid = true;
			break;
		}
		return valid;
	}

	private bool IdleToValid (HostageStates state)
	{
		bool valid = false;
		switch (state) {
		case HostageStates.Death:
		case HostageStates.Run:
		case HostageStates.LookIdle:
		case HostageStates.Look:
		case HostageStates.Attacked:
			valid = true;
			break;
		}
		return valid;
	}

	private bool LookIdleToValid (HostageStates state)
	{
		bool valid = false;
		switch (state) {
		case HostageStates.Death:
		case HostageStates.Run:
		case HostageStates.Look:
		case HostageStates.Attacked:
			valid = true;
			break;
		}
		return valid;
	}

	private bool LookToValid (HostageStates state)
	{
		bool valid = false;
		switch (state) {
		case HostageStates.Death:
		case HostageStates.Run:
		case HostageStates.Idle:
		case HostageStates.Attacked:
			valid = true;
			break;
		}
		return valid;
	}

	private bool AttackedToValid (HostageStates state)
	{
		bool valid = false;
		switch (state) {
		case HostageStates.Death:
		case HostageStates.Run:
		case HostageStates.Idle:
		case HostageStates.Look:
			valid = true;
			break;
		}
		return valid;
	}

	private void UpdatePlayerState ()
	{
		// Each controller fires its trigger only if the animator is not already in the target
		// clip, so triggers are not set again every frame.
		switch (currentState) {
		case HostageStates.Death:
			DeathController ();
			break;
		case HostageStates.Run:
			RunController ();
			break;
		case HostageStates.Idle:
			IdleController ();
			break;
		case HostageStates.LookIdle:
			LookIdleController ();
			break;
		case HostageStates.Look:
			LookController ();
			break;
		case HostageStates.Attacked:
			AttackedController ();
			break;
		}
	}

	private void DeathController ()
	{
		if (stateInfo.shortNameHash == HashDeath0 || stateInfo.shortNameHash == HashDeath1) {
			return;
		}
		ActionDeath ();
	}

	private void RunController ()
	{
		if (stateInfo.shortNameHash == HashRun) {
			return;
		}
		ActionRun ();
	}

	private void IdleController ()
	{
		if (stateInfo.shortNameHash == HashIdle) {
			return;
		}
		ActionIdle ();
	}

	private void LookIdleController ()
	{
		// Because HashLookIdle is unset, the first test is always true and LookIdle never plays
		// its own clip.
		if (HashLookIdle == HashAnimUnset || stateInfo.shortNameHash == HashLookIdle) {
			return;
		}
		ActionLookIdle ();
	}

	private void LookController ()
	{
		if (stateInfo.shortNameHash == HashLook) {
			return;
		}
		ActionLook ();
	}

	private void AttackedController ()
	{
		if (stateInfo.shortNameHash == HashAttacked) {
			return;
		}
		ActionAttacked ();
	}

	private void UpdateBodyRot ()
	{
		// The body effect is shown only once a death clip is settled, not while the animator is
		// still blending into it.
		if (RoleHp.IsDeath && currentState == HostageStates.Death) {
			if (IsAnimatorRunning (HashDeath0) ||
			    IsAnimatorRunning (HashDeath1)) {

				RoleHp.ShowBodyRot ();
			}
		}
	}

	private bool CheckDeathDone ()
	{
		// With deathHideTime 2 at 60 frames a second, deathTime passes 2 after about 120 frames,
		// then the object hides.
		deathTime += Time.deltaTime;
		if (deathTime > deathHideTime) {
			gameObject.SetActive (false);
			RoleHp.IsBodyRot = false;
			return true;
		}
		return false;
	}

	private bool CheckAttackedDone ()
	{
		// normalizedTime above 1 means the Attacked clip has played through once while settled;
		// the flag is cleared so the next hit can react again.
		if (IsAnimatorFinish (HashAttacked)) {
			isAttacked = false;
			return true;
		}
		return false;
	}

	private bool MoveAfterTerminal ()
	{
		// On a patrol path, a raised alarm keeps the hostage in place; otherwise its nav is reset
		// to the start point and it runs there.
		if (RoleNav.RolePath.IsPatrolPath ()) {
			RoundController ctrl = BattleUIController.instance.GetRoundController ();
			if (ctrl.IsPatrolAlarm) {
				return false;
			}
			GoStartPoint ();
		} else {
			// A path that is not a patrol runs its RoleBirth and returns true without requesting a
			// state.
			RoleNav.RolePath.RoleBirth ();
			return true;
		}

		nextState = HostageStates.Run;
		return true;
	}

	private void GoStartPoint ()
	{
		ResetPoint ();
		RoleNav.Birth ();
		RoleNav.GoDestPoint ();
	}

	private void GoNextPoint ()
	{
		// Clearing the hit flag and the attack task first stops an old reaction or attack from
		// carrying over to the next point.
		ResetPoint ();
		// At the terminal no move is issued, so the alarm and stay branches that call this leave
		// the role where it is.
		if (!RoleNav.IsArrivedTerminal ()) {
			RoleNav.GoNextPoint ();
		}
	}

	private void ResetPoint ()
	{
		isAttacked = false;
		roleAttack.Reset ();
	}

	private bool IsAnimatorRunning (int nameHash)
	{
		// Reads stateInfo from the last settled LateUpdate, so calls made from Update see the
		// previous frame's clip.
		if (nameHash == stateInfo.shortNameHash  && !RoleAnimator.IsInTransition (0)) {
			return true;
		}
		return false;
	}

	private bool IsAnimatorFinish (int nameHash)
	{
		if (IsAnimatorRunning (nameHash) && stateInfo.normalizedTime > 1) {
			return true;
		}
		return false;
	}

	public void ActionRun ()
	{
		RoleAnimator.SetTrigger ("run");
	}

	public void ActionIdle ()
	{
		RoleAnimator.SetTrigger ("idle");
	}

	public void ActionLookIdle ()
	{
		RoleAnimator.SetTrigger ("attackIdle");
	}

	public void ActionLook ()
	{
		RoleAnimator.SetTrigger ("attack");
	}

	public void ActionAttacked ()
	{
		RoleAnimator.SetTrigger ("attacked");
	}

	public void ActionDeath ()
	{
		RoleAnimator.SetTrigger ("death");
		// The trigger and the deathType integer are set in the same call, so the animator gets the
		// variant chosen in Kill.
		RoleAnimator.SetInteger ("deathType", deathType);
	}
}
