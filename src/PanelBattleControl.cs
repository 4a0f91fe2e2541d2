/*
 * Runs the battle HUD on NGUI. It passes button and touch-pad input to the player role and the
 * battle camera, and it redraws the crosshair, battle timer, HP, ammo counts, combo and
 * resource-drop feedback. Awake subscribes to BattleUIController and DataCenter events, and Start
 * wires the NGUI listeners. ConnectPlayer must then hook the player's HP, weapon-change and bullet
 * events and store the weapon controller, because Update's power-button and reload code read it.
 * Each frame Update smooths the FPS readout, counts down the timer, advances the reload and combo
 * timers, and raycasts from the battle camera to pick the crosshair color.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every UI reference is assigned in the Inspector. Start dereferences the button and timer fields
/// without null checks.
/// </summary>
public class PanelBattleControl : MonoBehaviour {
	/// <summary>
	/// Picks which crosshair object is active and which sprites ChangeCrossHairColor tints.
	/// </summary>
	public enum CrossHairTypes
	{
		CrossHairIdentity,
		CrossHairCrouch,
		CrossHairAim
	}

	//根节点物体
	public GameObject goPanelBattleControl;
	//当前准星
	public PanelBattleControl.CrossHairTypes currentCrossHair;

	//【注】按击打的实际情况先调试整个系统，然后再调试下边的参数
	//准星 --移动转向时
	public GameObject goCrossHairCrouch;
	/// <summary>
	/// Sprite recolored while the crouch crosshair is current.
	/// </summary>
	public UISprite crossHairCrouch;
	//准星 --运功高速或者急停时
	public GameObject goCrossHairAim;
	/// <summary>
	/// Its width is rewritten every frame by ShakeCrossHair while the aim crosshair is current.
	/// </summary>
	public UISprite crossHairAim;
	public UISprite crossHairAimPoint;

	/// <summary>
	/// Shown only in the two sniper states and only while the game is running; UpdateCrossHair
	/// hides it during a reload.
	/// </summary>
	public GameObject goSniperMask;

	/// <summary>
	/// Multiplies the weapon's crosshairWidth before it is added to the base width. For example,
	/// 1.5 × 10 + 20 gives 35.
	/// </summary>
	public float crossHairShakeScaleRate = 1.0f;
	/// <summary>
	/// Base aim width, read from the sprite in Start before any shake is applied, so each frame's
	/// widening starts from the design size instead of compounding.
	/// </summary>
	int crossHairAimWidth = 20;

	BattleCamera battleCamera;

	//暂停按键
	public UISprite pauseBtn;
	//宝石，金币Label
	public UILabel diamondLabel;
	public UILabel coinLabel;
	//资源掉落定义
	public GameObject goPanelBattleKillDrop;
	#region UI Attributes
	[Tooltip("资源掉落特效prefab文件名")]
	public string prebNameDrop = "Widgets/Prefab_ResMoveEffect";
	/// <summary>
	/// Loaded from Resources in Awake using prebNameDrop. It is the prefab whose pool supplies the
	/// flying drop icons.
	/// </summary>
	GameObject killDropPrefab;
	/// <summary>
	/// Used with uiCamera to convert a killed role's world position into NGUI space, so the drop
	/// icon starts over the body.
	/// </summary>
	Camera gameCamera;
	Camera uiCamera;
	/// <summary>
	/// World position the drop icons fly toward.
	/// </summary>
	public Transform dropDest;
	#endregion

	//生命条
	public UIProgressBar hpProgressBar;
	public UILabel hpLabel;
	//时间Label
	public GameObject goTimePanel;
	public UILabel timeLabel;
	//波数Label
	public GameObject goRoundPanel;
	public UILabel roundLabel;

	//换弹计时
	public GameObject goChangeMagTime;
	/// <summary>
	/// Fill goes from 1 down to 0 as the reload runs.
	/// </summary>
	public UISprite changeMagProgress;
	public UILabel changeMagTimeLabel;
	/// <summary>
	/// Seconds elapsed in the current reload. It is compared against the current weapon's
	/// EquipP5Reload.
	/// </summary>
	float changeMagTimed = 0;
	/// <summary>
	/// Set by ChangeMagStart and cleared when the reload time runs out. While it is set, all
	/// crosshairs are hidden.
	/// </summary>
	bool changeMagRunning = false;

	//触摸条
	public UISprite lookTouchPad;

	//【特别注意：逻辑图与此命名不同：战斗按键列表：手雷--->弹药箱，火箭筒--》催泪瓦斯；治疗包--》炸弹；】

	//火箭筒按键
	public GameObject goRpgBtn;
	//手雷按键
	public GameObject goGrenadeBtn;
	//医疗兵按键
	public GameObject goAidBtn;
	//集火按键
	public GameObject goConvergeFireBtn;
	//换弹按键
	public GameObject goChangeMagBtn;
	//蹲伏按键
	public GameObject goCrouchBtn;
	//能力按键
	public GameObject goPowerBtn;
	//能力失效按键
	public GameObject goPowerDisableBtn;
	//开火按键
	public GameObject goFireBtn;
	//换枪按键
	public GameObject goChangeGunBtn;
	//换枪根节点
	public GameObject goChangeGunRoot;
	//围观换武器
	public GameObject goTutorialGunBtn;
	//开枪严重不足，提示购买武器支援按钮
	public GameObject goGoldWeaponBuyBtn;
	//换武器标记
	public UISprite changeGunFlag;
	/// <summary>
	/// Slot 1 always shows the weapon now in use and slot 2 the other main weapon; OnGunChanged
	/// sets both.
	/// </summary>
	public UISprite changeGunWeapon1;
	public UISprite changeGunWeapon2;
	//向左按键
	public UISprite goLeftBtn;
	//向右按键
	public UISprite goRightBtn;

	//调试信息Label
	public UILabel fpsLabel;
	//武器子弹数Label
	public UILabel bulletsGunLabel;
	/// <summary>
	/// Rpg, grenade and aid counters are refreshed from the player archive in OnBattleUIChanged.
	/// </summary>
	public UILabel bulletsRpgLabel;
	public UILabel bulletsGrenadeLabel;
	public UILabel aidLabel;

	//视角滑动变量
	Vector2 lookAxis = Vector2.zero;

	//战斗计时变量
	float battleTime = 300f;
	/// <summary>
	/// Both timer values default to 300 seconds; Birth replaces them with the level's time.
	/// </summary>
	float battleTotalTime = 300f;

	//武器变量
	WeaponControlPlayer weaponController;

	//FPS相关变量
	float fpsDeltaTime = 0.0f;

	//响应UI效果：爆头，连击
	public GameObject goHeadShot;
	/// <summary>
	/// Template objects: each kill clones one of them under the same parent and activates the
	/// clone, so the template itself can stay hidden.
	/// </summary>
	public GameObject goKillPlus;
	public GameObject goCombo;
	/// <summary>
	/// Cloned for each combo display; only the latest clone is kept in comboLabelShown.
	/// </summary>
	public UILabel comboLabelTemplate;
	public UISlider comboProgress;
	UILabel comboLabelShown;
	/// <summary>
	/// Combo window in seconds. comboTimed starts equal to it, so the combo UI begins hidden and
	/// the first kill counts as a fresh combo.
	/// </summary>
	float comboTime = 10f;
	float comboTimed = 10f;
	/// <summary>
	/// Smallest combo count that shows the combo UI and marks the kill's damage as a combo kill.
	/// </summary>
	int comboShowLimit = 2;
	int comboCount = 0;
	/// <summary>
	/// Enemy type of the last counted kill. Identity is treated as "no previous type" by the
	/// per-type combo rule.
	/// </summary>
	RoundRoleType comboLastRole;

	//RPG警报显示
	public TriggerTimer rpgWarningTimer;
	//Boss警报显示
	public TriggerTimer bossWarningTimer;
	/// <summary>
	/// Given the boss skin data and refreshed before the boss warning timer runs.
	/// </summary>
	public PanelBattleEnterBoss panelBattleEnterBoss;
	//切换波次显示
	public TriggerTimer roundWarningTimer;
	public UILabel roundWarningLabel;
	//血量告急
	public GameObject goBloodWarning1;
	public GameObject goBloodWarning2;
	//雇佣兵射击目标列表
	public WidgetPopupList mercShotList;
	//武器试用的展示UI
	public PanelTryWeapon panelTryWeapon;
	//武器技能使用的展示UI
	public PanelSkillWeapon panelSkillWeapon;
	//雇佣兵技能面板
	public PanelSkillMerc panelSkillMerc;
	//战斗结束 弹出商店页面提示
	public PanelBattlePassTip panelBattlePassTip;

	/// <summary>
	/// Seconds used so far. With 300 total and 120 remaining it returns 180.
	/// </summary>
	public float PassedTime()
	{
		return battleTotalTime-battleTime;
	}

	public bool ChangeMagRunning
	{
		get
		{
			return changeMagRunning;
		}
	}

	/// <summary>
	/// Awake only subscribes and resolves references. Player-dependent setup waits for
	/// ConnectPlayer, and the timer is reset in Birth.
	/// </summary>
	void Awake()
	{
		// Converge fire starts off at the beginning of every battle; only the converge-fire button
		// turns it back on.
		DataCenter.instance.IsConvergeFire = false;
		if(goPanelBattleControl == null)
		{
			Debug.Log("Missing goPanelBattleControl error!");
		}
		// 订阅游戏状态变更的消息 
		BattleUIController.instance.OnGameChanged += OnGameChanged;
		// 订阅角色被击杀的消息 
		BattleUIController.instance.OnRoleKilled += OnRoleKilled;
		// The crosshair raycasts and touch look both use this BattleCamera on the main camera.
		battleCamera = Camera.main.GetComponent<BattleCamera>();
		if(battleCamera == null)
		{
			Debug.Log("Missing battleCamera!");
		}
		if(goPanelBattleKillDrop == null)
		{
			Debug.Log("Missing goPanelBattleKillDrop error!");
		}
		if(gameCamera==null)
		{
			gameCamera=Camera.main;
		}
		if(uiCamera==null)
		{
			// NGUITools finds the camera rendering this panel's layer. It is used as the target
			// space for drop icons.
			uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
		}
		
		// The `as` cast leaves killDropPrefab null if the resource is missing or is not a
		// GameObject.
		killDropPrefab = Resources.Load(prebNameDrop) as GameObject;
		DataCenter.instance.OnBattleUIChanged += OnBattleUIChanged;
		DataCenter.instance.OnStatusChanged += OnStatusChanged;
		DataCenter.instance.OnDataLoaded += OnDataLoaded;
	}
	
	// Use this for initialization
	void Start () {
		// Read before the first ShakeCrossHair call changes the width.
		crossHairAimWidth = crossHairAim.width;
		UIEventListener.Get(pauseBtn.gameObject).onClick += OnPauseBtnClick;
		UIEventListener.Get(lookTouchPad.gameObject).onDragStart += OnTouchPadMoveStart;
		UIEventListener.Get(lookTouchPad.gameObject).onDrag += OnTouchPadMove;
		UIEventListener.Get(lookTouchPad.gameObject).onDragEnd += OnTouchPadMoveEnd;
		UIEventListener.Get(goRpgBtn.gameObject).onClick += OnRpgBtnClick;
		UIEventListener.Get(goGrenadeBtn.gameObject).onClick += OnGrenadeBtnClick;
		UIEventListener.Get(goAidBtn.gameObject).onClick += OnAidBtnClick;
		UIEventListener.Get(goConvergeFireBtn.gameObject).onClick += OnConvergeFireBtnClick;
		UIEventListener.Get(goChangeMagBtn.gameObject).onClick += OnChangeMagBtnClick;
		UIEventListener.Get(goCrouchBtn.gameObject).onClick += OnCrouchBtnClick;
		UIEventListener.Get(goPowerBtn.gameObject).onClick += OnPowerBtnClick;
		UIEventListener.Get(goFireBtn.gameObject).onClick += OnFireBtnClick;
		// Fire has both click and press handlers. The press handler also gets a synthetic release
		// from OnGameChanged.
		UIEventListener.Get(goFireBtn.gameObject).onPress += OnFireBtnPress;
		UIEventListener.Get(goChangeGunBtn.gameObject).onClick += OnChangeWeaponBtnClick;
		UIEventListener.Get(goTutorialGunBtn.gameObject).onClick += OnTutorialWeaponBtnClick;
		UIEventListener.Get(goGoldWeaponBuyBtn).onClick += OnGoldWeaponBuyBtnClick;
		UIEventListener.Get(goLeftBtn.gameObject).onClick += OnGoLeftBtnClick;
		UIEventListener.Get(goRightBtn.gameObject).onClick += OnGoRightBtnClick;

		//默认隐藏换弹Label
		goChangeMagTime.SetActive(false);
		//RPG警报显示
		rpgWarningTimer.gameObject.SetActive(false);
		// When the RPG, boss or round warning timer finishes, its handler hides the warning object
		// again.
		rpgWarningTimer.OnTriggerDone += OnRPGWarningDone;
		//Boss警报显示
		bossWarningTimer.gameObject.SetActive(false);
		bossWarningTimer.OnTriggerDone += OnBossWarningDone;
		//切换关卡显示
		roundWarningTimer.gameObject.SetActive(false);
		roundWarningTimer.OnTriggerDone += OnRoundWarningDone;

		// Shows the mode's entry poster 2 seconds after the HUD starts.
		RunPoster(2);

		ChangeRound();

		UpdateUnchartedUI();
	}

	/// <summary>
	/// Removes the three DataCenter handlers added in Awake.
	/// </summary>
	void OnDestroy()
	{
		DataCenter.instance.OnBattleUIChanged -= OnBattleUIChanged;
		DataCenter.instance.OnStatusChanged -= OnStatusChanged;
		DataCenter.instance.OnDataLoaded -= OnDataLoaded;
	}
	
	// Update is called once per frame
	void Update () {
		UpdateFps();
		UpdateTitleLabel();
		UpdateChangeMagTimeLabel();
		UpdateComboTime();
		// Outside Uncharted mode this reads weaponController.CurrentWeapon, so ConnectPlayer has
		// to run before the first frame.
		UpdatePowerBtn();
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		if (player.RoleHp.IsDeath)
		{
			UpdateNavBtns();
            UpdateCrossHair();
        }
		else
        {
			UpdateNavBtns();
			UpdateCameraRotate();
			UpdateCrossHair();
			ShakeCrossHair();
		}
	}

	/// <summary>
	/// Uncharted mode hides the rpg, grenade and aid buttons and the weapon-switch group. Other
	/// modes leave them as authored.
	/// </summary>
	void UpdateUnchartedUI()
	{
		if(!DataCenter.instance.IsUnchartedMode())
			return;
		goRpgBtn.SetActive(false);
		goGrenadeBtn.SetActive(false);
		goAidBtn.SetActive(false);
		goChangeGunRoot.SetActive(false);
	}

	void UpdateConvergeFireBtn()
	{
		if(DataCenter.instance.HasMercEquiped())
		{
			goConvergeFireBtn.SetActive(true);
		}
		else
		{
			goConvergeFireBtn.SetActive(false);
		}
	}

	/// <summary>
	/// Each arrow is white when a navigation point exists in that direction and gray at the end of
	/// the path; the click still goes to the player.
	/// </summary>
	void UpdateNavBtns()
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		if(player.RoleNav.HasPrevNavPoint())
		{
			goLeftBtn.color = Color.white;
		}
		else
		{
			goLeftBtn.color = Color.gray;
		}
		if(player.RoleNav.HasNextNavPoint())
		{
			goRightBtn.color = Color.white;
		}
		else
		{
			goRightBtn.color = Color.gray;
		}
	}

	void UpdateCameraRotate()
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		// Keyboard or gamepad axes move the player and the scroll wheel zooms. Touch look goes
		// through costLook.
		player.moveAxis = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		player.zoomAxis = Input.GetAxis("Mouse ScrollWheel");
		costLook();
	}

	void UpdateFps()
	{
		// Also skipped while paused at timeScale 0, which would make 1/fpsDeltaTime meaningless.
		if(Time.timeScale != 1.0f)
		{
			//子弹时间不计算FPS
			return;
		}
		// Exponential smoothing with factor 0.1. From 0.020 s, a 0.030 s frame gives 0.021 s, so
		// the label shows about 48 fps and 21.0 ms.
		fpsDeltaTime += (Time.deltaTime - fpsDeltaTime) * 0.1f;
		float msec = fpsDeltaTime * 1000.0f;
		float fps = 1.0f / fpsDeltaTime;
		// Argument 1 (fps) is printed before argument 0 (ms), and "0." rounds fps to a whole
		// number.
		string text = string.Format("FPS:{1:0.} fps {0:0.0} ms", msec, fps);
		fpsLabel.text = text;
	}

	void UpdateFortuneLabel()
	{
		diamondLabel.text = string.Empty + DataCenter.instance.PlayerArchive.Diamond;
		coinLabel.text = string.Empty + DataCenter.instance.PlayerArchive.Coin;
	}

	/// <summary>
	/// Runs every frame. The battle timer counts down only in Normal and Uncharted, because only
	/// those branches call UpdateTimeLabel.
	/// </summary>
	void UpdateTitleLabel()
	{
		switch(DataCenter.instance.GameMode)
		{
		case BattleGameModes.Normal:
			goTimePanel.SetActive(true);
			goRoundPanel.SetActive(false);
			UpdateTimeLabel();
			panelBattlePassTip.ShowPassTip();
			break;
		case BattleGameModes.Dungeon:
			goTimePanel.SetActive(false);
			goRoundPanel.SetActive(true);
			panelBattlePassTip.HidePassTip();
			break;
		case BattleGameModes.Uncharted:
			goTimePanel.SetActive(true);
			goRoundPanel.SetActive(false);
			UpdateTimeLabel();
			panelBattlePassTip.HidePassTip();
			break;
		}
	}

	void UpdateTimeLabel()
	{
        if (!BattleUIController.instance.IsGameRunning())
        {
            return;
        }
		// The label shows the value before this frame's subtraction, so it can read 00:00 one
		// frame after the time runs out.
		timeLabel.text = FormatSeconds(battleTime);
		if(battleTime > 0)
		{
			battleTime -= Time.deltaTime;
		}
		else
		{
			// The value is clamped to 0. From then on, every frame with the game still running
			// takes this branch again.
			battleTime = 0;
			//弹出失败界面
			if(DataCenter.instance.IsUnchartedMode())
			{
				// Uncharted mode fails the battle straight away on timeout; other modes offer a
				// revive first.
				BattleUIController.instance.ShowFailPanel(BattleFailTypes.TimeOut);
			}
			else
			{
				BattleUIController.instance.ShowRevivePanel(BattleFailTypes.TimeOut);
			}
		}
	}

	/// <summary>
	/// Runs as a coroutine so the poster appears after the HUD has been visible for delayTime
	/// seconds.
	/// </summary>
	void RunPoster(float delayTime)
	{
		StartCoroutine(DelayRunPoster(delayTime));
	}

	IEnumerator DelayRunPoster(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		// Normal mode has no entry poster.
		switch(DataCenter.instance.GameMode)
		{
		case BattleGameModes.Normal:
			break;
		case BattleGameModes.Dungeon:
			GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S12_Dungeon_Enter,true);
			break;
		case BattleGameModes.Uncharted:
			GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S11_Uncharted_Enter,true);
			break;
		}
	}

	/// <summary>
	/// Only Dungeon mode has rounds. The label shows the archive's LastRound, so call this after
	/// the archive's round is updated.
	/// </summary>
	public void ChangeRound()
	{
		if(DataCenter.instance.IsDungeonMode())
		{
			DungeonDataArchive arch = DataCenter.instance.PlayerArchive.GetDungeonArchive();
			UpdateRoundLabel(arch.LastRound);
		}
	}

	void UpdateRoundLabel(int roundNum)
	{
		roundLabel.text = "第" + roundNum + "波";
	}

	/// <summary>
	/// The first frame shows the full reload time and a full ring. UpdateChangeMagTimeLabel then
	/// counts down from there.
	/// </summary>
	public void ChangeMagStart()
	{
		changeMagTimed = 0;
		changeMagRunning = true;
		changeMagTimeLabel.text = string.Format("{0:0.0}", weaponController.CurrentWeapon.WeaponData.EquipP5Reload);
		changeMagProgress.fillAmount = 1;
		goChangeMagTime.SetActive(true);
	}

	void UpdateChangeMagTimeLabel()
	{
		if(!changeMagRunning)
		{
			return;
		}
		// Remaining seconds come from the current weapon's EquipP5Reload. With 2.0 s and 0.5 s
		// elapsed, left is 1.5 and the fill is 0.75.
		float left = weaponController.CurrentWeapon.WeaponData.EquipP5Reload - changeMagTimed;
		// Once the time is used up, the reload state is cleared and the panel hidden. The last
		// label and fill written below are 0.
		if(left <= 0)
		{
			left = 0;
			changeMagTimed = 0;
			changeMagRunning = false;
			goChangeMagTime.SetActive(false);
		}
		changeMagTimeLabel.text = string.Format("{0:0.0}", left);
		changeMagProgress.fillAmount = left / weaponController.CurrentWeapon.WeaponData.EquipP5Reload;

		// Incremented after drawing, so each frame shows the time left before that frame.
		changeMagTimed += Time.deltaTime;
	}

	/// <summary>
	/// After 4 seconds of a 10 s window the bar reads (10 − 4) / 10 = 0.6. At the window's end the
	/// combo UI is hidden.
	/// </summary>
	void UpdateComboTime()
	{
		comboTimed += Time.deltaTime;
		//t2 = t1/t0 -> t1 = t2 * t0 -> t0 - t1 = t0 * ( 1-t2)
		if(comboTimed >= comboTime)
		{
			// Clamped at comboTime so the check in CheckComboKill still sees the window as
			// expired.
			comboTimed = comboTime;
			comboProgress.value = 0;
			goCombo.SetActive(false);
		}
		else
		{
			comboProgress.value = (comboTime - comboTimed) / comboTime;
		}
	}

	/// <summary>
	/// Uncharted mode always shows the disabled button. Otherwise a weapon with a power-hit cap is
	/// enabled only while it has uses left. A weapon without a cap is enabled unless it is a prop
	/// weapon.
	/// </summary>
	void UpdatePowerBtn()
	{
		if(DataCenter.instance.IsUnchartedMode())
		{
			goPowerBtn.SetActive(false);
			goPowerDisableBtn.SetActive(true);
		}
		else
		{
			if(weaponController.CurrentWeapon.IsPowerHitCap())
			{
				if(weaponController.CurrentWeapon.IsPowerHitCountLeft())
				{
					goPowerBtn.SetActive(true);
					goPowerDisableBtn.SetActive(false);
				}
				else
				{
					goPowerBtn.SetActive(false);
					goPowerDisableBtn.SetActive(true);
				}
			}
			else
			{
				//特殊武器
				if(weaponController.CurrentWeapon.WeaponData.IsPropWeapon())
				{
					goPowerBtn.SetActive(false);
					goPowerDisableBtn.SetActive(true);
				}
				else
				{
					goPowerBtn.SetActive(true);
					goPowerDisableBtn.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Truncates to whole seconds. For example, 125.7 becomes 125, shown as "02:05". Values of 100
	/// minutes or more print three minute digits.
	/// </summary>
	string FormatSeconds(float elapsed)
	{
		int val = (int)elapsed;
		int intMinutes = val / 60;
		int intSeconds = val % 60;
		return string.Format("{0:00}:{1:00}", intMinutes, intSeconds);
	}

	/// <summary>
	/// Steps run in order. A reload hides everything and returns. Otherwise the aim or crouch
	/// crosshair is chosen first, so the raycast color below tints the one now shown. The sniper
	/// mask is decided last.
	/// </summary>
	void UpdateCrossHair()
	{
		if(changeMagRunning)
		{
			goCrossHairCrouch.SetActive(false);
			goCrossHairAim.SetActive(false);
			goSniperMask.SetActive(false);
			return;
		}
		RolePlayer role = BattleUIController.instance.GetRolePlayer();
		if(role.IsCrossHairAimState())
		{
			ChangeCrossHair(CrossHairTypes.CrossHairAim);
		}
		else
		{
			ChangeCrossHair(CrossHairTypes.CrossHairCrouch);
		}
		
		RaycastHit hit;
		// Casts up to 1000 units along the camera's forward axis. On a miss the crosshair keeps
		// whatever color it had last.
		if(Physics.Raycast(new Ray(battleCamera.transform.position,battleCamera.transform.forward),out hit, 1000f))
		{
			GameObject go = hit.collider.gameObject;
			HpDamage hurt = null;
			// Head colliders tagged RoleHead carry no HpDamage themselves, so it is looked up on a
			// parent. Other colliders must carry it directly.
			if(go.CompareTag("RoleHead"))
			{
				hurt = go.GetComponentInParent<HpDamage>();
			}
			else
			{
				hurt = go.GetComponent<HpDamage>();
			}
			if(hurt != null && !hurt.IsDeath)
			{
				RoleBase hitRole = hurt.gameObject.GetComponent<RoleBase>();
				switch(hitRole.SkinData.RoleType)
				{
					case RoundRoleType.EnemyVip://vip	
					case RoundRoleType.EnemyBoss://Boss
					case RoundRoleType.EnemyRifle://步枪	
					case RoundRoleType.EnemySnipe://狙击手
					case RoundRoleType.EnemyGrenade://手雷	
					case RoundRoleType.EnemyRpg://RPG
					case RoundRoleType.EnemyTank://坦克	
					case RoundRoleType.EnemyHelicopter://直升机	
					case RoundRoleType.EnemyBox://宝箱怪
					// Enemy types turn the crosshair red only if they have a RoleEnemy component,
					// and that also fades in the enemy's HP bar.
					RoleEnemy battleEnemy = hurt.GetComponent<RoleEnemy>();
					if(battleEnemy != null)
					{
						battleEnemy.HpBarFadeIn = true;
						ChangeCrossHairColor(Color.red);
					}
					break;
					// These roles are not enemies with HP bars, but aiming at them still turns the
					// crosshair red.
					case RoundRoleType.ExplodeBody://自爆兵，油桶
					case RoundRoleType.OilDrum:
					case RoundRoleType.Hostage://人质
					ChangeCrossHairColor(Color.red);
					break;
					default:
					//公有 | 路障，固定路障，Identity 无角色类型 | 武器类型，炸药 Player,Merc,
					ChangeCrossHairColor(Color.white);
					break;
				}
			}
			else
			{
				ChangeCrossHairColor(Color.white);
			}
		}

		switch(role.currentState)
		{
		case PlayerStates.AttackIdle2://狙击走
		case PlayerStates.Attack2://狙击跑
			goSniperMask.SetActive(true);
			break;
		default:
			goSniperMask.SetActive(false);
			break;
		}
        // A stopped game overrides the state check above, so no sniper mask shows over result or
        // pause screens.
        if(!BattleUIController.instance.IsGameRunning()){
            goSniperMask.SetActive(false);
        }

	}


	/// <summary>
	/// Only the aim crosshair widens. The width is the base width from Start plus the weapon's
	/// crosshairWidth scaled by crossHairShakeScaleRate.
	/// </summary>
	void ShakeCrossHair()
	{
		switch (currentCrossHair)
		{
		case CrossHairTypes.CrossHairCrouch:
			
			break;
		case CrossHairTypes.CrossHairAim:
			if(weaponController.CurrentWeapon == null)
			{
				RolePlayer role = BattleUIController.instance.GetRolePlayer();
				Debug.Log("使用瞄准准星，但是武器尚未初始化！状态="+role.currentState);
			}
			else
			{
				crossHairAim.width = (int)(weaponController.CurrentWeapon.crosshairWidth * crossHairShakeScaleRate) + crossHairAimWidth;
			}
			break;
		}
	}

	/// <summary>
	/// Tints only the sprites of currentCrossHair, so ChangeCrossHair must run first for the color
	/// to land on the visible one.
	/// </summary>
	void ChangeCrossHairColor(Color color)
	{
		switch (currentCrossHair)
		{
		case CrossHairTypes.CrossHairCrouch:
			crossHairCrouch.color = color;
			break;
		case CrossHairTypes.CrossHairAim:
			crossHairAim.color = color;
			crossHairAimPoint.color = color;
			
			break;
		}
	}

	/// <summary>
	/// Exactly one of the crouch and aim crosshair objects is active afterwards.
	/// </summary>
	public void ChangeCrossHair(CrossHairTypes crossHairType)
	{
		currentCrossHair = crossHairType;
		switch (currentCrossHair)
		{
		case CrossHairTypes.CrossHairCrouch:
			goCrossHairCrouch.SetActive(true);
			goCrossHairAim.SetActive(false);
			break;
		case CrossHairTypes.CrossHairAim:
			goCrossHairCrouch.SetActive(false);
			goCrossHairAim.SetActive(true);
			break;
		}
	}

	//集火位置计算
	bool QueryHitEnemyInfo(out RaycastHit hit, out RoleEnemy battleEnemy)
	{
		// Uses the same ray and the same head and HpDamage lookup as UpdateCrossHair. It reports
		// true only for the listed enemy types that have a RoleEnemy component. The hit output
		// holds whatever Physics.Raycast wrote.
		bool result = false;
		battleEnemy = null;
		Ray ray = new Ray(battleCamera.transform.position,battleCamera.transform.forward);
		if(Physics.Raycast(ray,out hit, 1000f))
		{
			GameObject go = hit.collider.gameObject;
			HpDamage hurt = null;
			if(go.CompareTag("RoleHead"))
			{
				hurt = go.GetComponentInParent<HpDamage>();
			}
			else
			{
				hurt = go.GetComponent<HpDamage>();
			}
			if(hurt != null && !hurt.IsDeath)
			{
				RoleBase role = hurt.gameObject.GetComponent<RoleBase>();
				switch(role.SkinData.RoleType)
				{
					case RoundRoleType.EnemyVip://vip	
					case RoundRoleType.EnemyBoss://Boss
					case RoundRoleType.EnemyRifle://步枪	
					case RoundRoleType.EnemySnipe://狙击手
					case RoundRoleType.EnemyGrenade://手雷	
					case RoundRoleType.EnemyRpg://RPG
					case RoundRoleType.EnemyTank://坦克	
					case RoundRoleType.EnemyHelicopter://直升机	
					case RoundRoleType.EnemyBox://宝箱怪
					battleEnemy = hurt.GetComponent<RoleEnemy>();
					if(battleEnemy != null)
					{
						result = true;
					}
					break;
					//公有 | 路障，固定路障，Identity 无角色类型 | 武器类型，炸药 Player,Merc,自爆兵，油桶，人质
					default:
					break;
				}
			}
		}
		// Dead targets, non-enemy roles and misses all return false with battleEnemy null.
		return result;
	}

	//能力--瞄准
	bool QueryPowerHitPos(out Vector3 aimPos)
	{
		RaycastHit hit;
		RoleEnemy battleEnemy;
		bool result = QueryHitEnemyInfo(out hit, out battleEnemy);
		if(result)
		{
			// Aims at the enemy's transform origin, not at the exact hit point; on failure the
			// zero vector is returned.
			aimPos = battleEnemy.transform.position;
		}
		else
		{
			aimPos = Vector3.zero;
		}
		return result;
	}

	/// <summary>
	/// Does nothing unless the crosshair is on a live enemy. SHOT_POS updates the shot target, and
	/// any other position type updates the aim target, with the hit point, collider object and
	/// enemy.
	/// </summary>
	public void UpdateConvergeFireInfo(ConvergeFireData.ConvergeFirePosType posType)
	{
		RaycastHit hit;
		RoleEnemy battleEnemy;
		bool result = QueryHitEnemyInfo(out hit, out battleEnemy);
		if(result)
		{
			switch(posType)
			{
			case ConvergeFireData.ConvergeFirePosType.SHOT_POS:
				PathController path = BattleUIController.instance.GetPathController();
				path.ConvergeFireTarget.UpdateShotTarget(hit.point,hit.collider.gameObject,battleEnemy);
				break;	
			case ConvergeFireData.ConvergeFirePosType.AIM_POS:
			default:
				PathController path2 = BattleUIController.instance.GetPathController();
				path2.ConvergeFireTarget.UpdateAimTarget(hit.point,hit.collider.gameObject,battleEnemy);
				break;	
			}
		}
	}

	/// <summary>
	/// Counts only enemy kills. A kill inside the 10 s window extends the combo, while one after it
	/// restarts at 1. The kill's damage info is marked as a combo from the second kill on.
	/// </summary>
	public void CheckComboKill(RoleKillInfo roleKillInfo)
	{
		RoundRoleType roleType = roleKillInfo.RoleInfo.SkinData.RoleType;
		if(!RoleData.IsEnemy(roleType))
		{
			return;
		}
		// With per-type combos enabled, killing a different enemy type than the last resets the
		// count to 1. It also hides the combo UI and returns before panelTryWeapon is told.
		if(DataCenter.comboKillWithEnemyType && comboLastRole != roleType && comboLastRole != RoundRoleType.Identity)
		{
			comboCount = 1;
			comboLastRole = roleType;
			comboTimed = 0;
			goCombo.SetActive(false);
			return;
		}
		DamageInfo roleDamage = roleKillInfo.RoleDamage;
		if(comboTimed >= comboTime)
		{
			comboCount = 1;
		}
		else
		{
			comboCount ++;
		}
		comboLastRole = roleType;
		comboTimed = 0;
		// With comboShowLimit 2, the second quick kill shows "x2". The previous label clone is
		// destroyed so only one count is on screen.
		if(comboCount >= comboShowLimit)
		{
			roleDamage.IsComboKill = true;
			roleDamage.ComboKillCount = comboCount;
			goCombo.SetActive(true);
			if(comboLabelShown != null)
			{
				DestroyObject(comboLabelShown.gameObject);
			}
			comboLabelShown = Instantiate(comboLabelTemplate, comboLabelTemplate.transform.position, comboLabelTemplate.transform.rotation) as UILabel;
			comboLabelShown.text = "x" + comboCount;
			comboLabelShown.transform.parent = comboLabelTemplate.transform.parent;
			comboLabelShown.transform.localScale = comboLabelTemplate.transform.localScale;
			comboLabelShown.gameObject.SetActive(true);
		}
		// panelTryWeapon.EnterShow receives every counted kill's running count, including 1.
		panelTryWeapon.EnterShow(comboCount);
	}

	/// <summary>
	/// Handles kill events from BattleUIController. Only enemy kills spawn a popup or grant drops.
	/// </summary>
	void OnRoleKilled(RoleKillInfo roleKillInfo)
	{
		RoundRoleType roleType = roleKillInfo.RoleInfo.SkinData.RoleType;
		//以下击杀类型计算，只针对敌人
		if(!RoleData.IsEnemy(roleType))
		{
			return;
		}

		DamageInfo roleDamage = roleKillInfo.RoleDamage;
		// Body, explosion, critical and skill kills clone the kill-plus popup, while head shots
		// clone the head-shot popup. Other damage types show neither.
		switch(roleDamage.DamageType)
		{
		//身杀
		case DamageTypes.DamageBody:
		case DamageTypes.DamageExplode:
		case DamageTypes.DamageCritical:
		case DamageTypes.DamageSkillAtk:
			GameObject goShot = Instantiate(goKillPlus, goKillPlus.transform.position, goKillPlus.transform.rotation) as GameObject;
			goShot.transform.parent = goKillPlus.transform.parent;
			goShot.transform.localScale = goKillPlus.transform.localScale;
			goShot.SetActive(true);
			break;
		//爆头
		case DamageTypes.DamageHead:
			GameObject goDie = Instantiate(goHeadShot, goHeadShot.transform.position, goHeadShot.transform.rotation) as GameObject;
			goDie.transform.parent = goHeadShot.transform.parent;
			goDie.transform.localScale = goHeadShot.transform.localScale;
			goDie.SetActive(true);
			break;
		}

		// Drops are read only when the skin data is EnemySkinData. Each positive drop amount is
		// granted first and then animated.
		EnemySkinData enemySkin = roleKillInfo.RoleInfo.SkinData as EnemySkinData;
		if(enemySkin != null)
		{
			if(enemySkin.DropDiamond > 0)
			{
				DataCenter.instance.AddGoods("63003", enemySkin.DropDiamond, GoodsReasons.BattleKillReward);
				// The same prop ID goes to AddGoods and to ShowDropCoin, so the flying icon uses
				// that prop's sprite.
				Vector3 from = ExtensionHelper.ConvertWorldPosToNGUI(gameCamera, uiCamera, roleKillInfo.RoleInfo.transform.position);
				ShowDropCoin("63003", killDropPrefab, from, dropDest.position);
			}
			if(enemySkin.DropCoin > 0)
			{
				DataCenter.instance.AddGoods("63002", enemySkin.DropCoin, GoodsReasons.BattleKillReward);
				Vector3 from = ExtensionHelper.ConvertWorldPosToNGUI(gameCamera, uiCamera, roleKillInfo.RoleInfo.transform.position);
				ShowDropCoin("63002", killDropPrefab, from, dropDest.position);
			}
		}
	}

	/// <summary>
	/// Takes an icon from the pool for this prefab, starts it at fromPos and sends it to toPos. A
	/// dead timer set to the move duration then returns it to the pool through OnDropDead.
	/// </summary>
	void ShowDropCoin(string propID, GameObject killDropPrefab, Vector3 fromPos, Vector3 toPos)
	{
		ReusePool killDropPool = BattlePoolManager.instance.GetKillDropPool(killDropPrefab);
		GameObject goDrop = killDropPool.GetUIGo(goPanelBattleKillDrop,killDropPrefab);
		
		PropData prop = DataCenter.instance.GetPropData(propID, true);

		ResourcesMove move = goDrop.GetComponent<ResourcesMove>();
		move.gameObject.transform.position = fromPos;
		move.StartMove(prop.Sprite, toPos);
		TriggerTimer triggerTimer = ExtensionHelper.AddDeadTimer(killDropPrefab, goDrop, move.DurTime);
		// Plain assignment, so this replaces any handler the timer already had.
		triggerTimer.OnTriggerDone = OnDropDead;
	}

	void OnDropDead(GameObject prefab, GameObject goDrop)
	{
		ReusePool killDropPool = BattlePoolManager.instance.GetKillDropPool(prefab);
		killDropPool.DeadGo(goDrop);
	}

	public void ShowRPGWarning()
	{
		rpgWarningTimer.gameObject.SetActive(true);
		rpgWarningTimer.RunTrigger();
	}

	/// <summary>
	/// The trigger is stopped before the object is deactivated.
	/// </summary>
	public void StopRPGWarning()
	{
		rpgWarningTimer.StopTrigger();
		rpgWarningTimer.gameObject.SetActive(false);
	}

	void OnRPGWarningDone(GameObject prefab, GameObject go)
	{
		rpgWarningTimer.gameObject.SetActive(false);
	}

	/// <summary>
	/// The boss panel gets its data and refresh before the warning becomes visible, so it never
	/// shows a previous boss.
	/// </summary>
	public void ShowBossWarning(EnemySkinData enemySkin)
	{
		panelBattleEnterBoss.BossSkinData = enemySkin;
		panelBattleEnterBoss.Rrefresh();
		bossWarningTimer.gameObject.SetActive(true);
		bossWarningTimer.RunTrigger();
	}

	void OnBossWarningDone(GameObject prefab, GameObject go)
	{
		bossWarningTimer.gameObject.SetActive(false);
	}

	public void ShowRoundWarning(int roundNum)
	{
		roundWarningLabel.text = "第" + roundNum + "波";
		roundWarningTimer.gameObject.SetActive(true);
		roundWarningTimer.RunTrigger();
	}

	void OnRoundWarningDone(GameObject prefab, GameObject go)
	{
		roundWarningTimer.gameObject.SetActive(false);
	}

	/// <summary>
	/// The counts are re-read from the player archive on every change. All refreshes the three
	/// labels, and each specific change refreshes its own. ReviveChange updates no label, and
	/// weapon bullets are re-synced in every case.
	/// </summary>
	void OnBattleUIChanged(BattleUIChanges change,BattleUIChangeReason reason,int amount)
	{
		int revive = DataCenter.instance.PlayerArchive.Revive;
		int aid = DataCenter.instance.PlayerArchive.Aid;
		int rpg = DataCenter.instance.PlayerArchive.Rpg;
		int grenade = DataCenter.instance.PlayerArchive.Grenade;
		Debug.Log("读取战斗武器配置 步枪id="+DataCenter.instance.PlayerArchive.WeaponSeqID1+" 狙击id="+DataCenter.instance.PlayerArchive.WeaponSeqID2
			+" 重生="+revive+" 医疗包="+aid+" 火箭弹="+rpg+" 手雷="+grenade+" 集火="+DataCenter.instance.IsConvergeFire);
		switch(change)
		{
		//创建UI
		case BattleUIChanges.All:
			aidLabel.text = string.Empty + aid;
			bulletsRpgLabel.text = string.Empty + rpg;
			bulletsGrenadeLabel.text = string.Empty + grenade;
			break;
		case BattleUIChanges.RpgChange:
			bulletsRpgLabel.text = string.Empty + rpg;
			break;
		case BattleUIChanges.GrenadeChange:
			bulletsGrenadeLabel.text = string.Empty + grenade;
			break;
		case BattleUIChanges.AidChange:
			aidLabel.text = string.Empty + aid;
			break;
		case BattleUIChanges.ReviveChange:
			break;
		}
		UpdateBullet();
	}

	/// <summary>
	/// Returns early until ConnectPlayer has set weaponController. Weapon slot 3's count comes from
	/// the archive's grenades and slot 4's from its rpgs.
	/// </summary>
	void UpdateBullet()
	{
		if(weaponController == null)
		{
			return;
		}
		//这里使用WeaponSeqID3 和 WeaponSeqID4，这是战斗界面UI
		string npcUsedWeapon3Id = DataCenter.instance.PlayerArchive.WeaponSeqID3;
		int npcGrenade =  DataCenter.instance.PlayerArchive.Grenade;
		weaponController.UpdateBullet(npcUsedWeapon3Id,npcGrenade);

		string npcUsedWeapon4Id = DataCenter.instance.PlayerArchive.WeaponSeqID4;
		int npcRpg = DataCenter.instance.PlayerArchive.Rpg;
		weaponController.UpdateBullet(npcUsedWeapon4Id,npcRpg);
	}

	void OnStatusChanged()
	{
		UpdateFortuneLabel();
	}

	/// <summary>
	/// Also decides whether the converge-fire button is shown, based on whether a mercenary is
	/// equipped.
	/// </summary>
	void OnDataLoaded()
	{
		UpdateFortuneLabel();
		UpdateConvergeFireBtn();
	}

	/// <summary>
	/// Must be called once the player exists. It hooks HP and weapon events and stores the weapon
	/// controller that Update, reload and power code dereference.
	/// </summary>
	public void ConnectPlayer()
	{
		//加载主角
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		if(player == null)
		{
			Debug.Log("Missing playerController!");
		}
		//订阅HAP改变事件
		player.OnHpChanged += OnPlayerHpChanged;
		player.OnChangeWeaponBegan += OnChangeWeaponBegan;

		weaponController = player.gameObject.GetComponent<WeaponControlPlayer>();
		if(weaponController == null)
		{
			Debug.Log("Missing weaponController!");
		}
		//订阅开火换枪事件
		weaponController.OnGunChanged += OnGunChanged;
		weaponController.OnGunBulletChanged += OnGunBulletChanged;
	}

	/// <summary>
	/// Resets the HP display and restarts the battle timer from the level's time. PassedTime is
	/// measured against this total.
	/// </summary>
	public void Birth()
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		//更新HAP显示
		hpProgressBar.value = 100;
		hpLabel.text = player.RoleHp.hp + "/" + player.RoleHp.hpTotal;
	
		RoundController roundController = BattleUIController.instance.GetRoundController();
		//现在时间控制放在UI上
		battleTotalTime = roundController.levelData.Time;
		battleTime = battleTotalTime;
	}

	void OnPlayerHpChanged(bool hurt)
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		//UILabel processbar的value属性不区分size的连续的0-1
		hpProgressBar.value = (float)player.RoleHp.hp / player.RoleHp.hpTotal;
		hpLabel.text = player.RoleHp.hp + "/" + player.RoleHp.hpTotal;
		//20%以下，屏幕四周包络背景
		if(hpProgressBar.value <= 0.2f)
		{
			goBloodWarning1.SetActive(true);
		}
		else
		{
			goBloodWarning1.SetActive(false);
		}

		// Each hit replays the flash tween from its start, and a non-hurt change hides the flash.
		if(hurt){
			goBloodWarning2.SetActive(true);
			UITweener tween = goBloodWarning2.GetComponent<UITweener>();
			tween.ResetToBeginning();
			tween.PlayForward();
		}else{
			goBloodWarning2.SetActive(false);
		}

	}

	void OnChangeWeaponBegan()
	{
		UITweener tween = changeGunFlag.GetComponent<UITweener>();
		tween.PlayForward();
	}

	/// <summary>
	/// Any game state change sends a fire-button release, so held fire stops when the state
	/// changes.
	/// </summary>
	void OnGameChanged(BattleGameStates state)
	{
		//停止开火
		OnFireBtnPress(goFireBtn, false);
	}

	void OnGunChanged(WeaponArmPlayer currentWeapon)
	{
		// The weapon archive is compared by reference to each main weapon's archive. The current
		// weapon's icon always goes in slot 1, and weapons matching neither archive change
		// nothing.
		if( currentWeapon.WeaponArchive == DataCenter.instance.GetWeaponArchive1())
		{
			changeGunWeapon1.spriteName = DataCenter.instance.GetWeapon1().WeaponBaseData.Sprite;
			changeGunWeapon2.spriteName = DataCenter.instance.GetWeapon2().WeaponBaseData.Sprite;
		}
		else if( currentWeapon.WeaponArchive == DataCenter.instance.GetWeaponArchive2())
		{
			changeGunWeapon1.spriteName = DataCenter.instance.GetWeapon2().WeaponBaseData.Sprite;
			changeGunWeapon2.spriteName = DataCenter.instance.GetWeapon1().WeaponBaseData.Sprite;
		}
		else
		{
			//雇佣兵换枪事件，不处理
		}
	}

	void OnGunBulletChanged(int bulletsLeft,int bulletsMax)
	{
		// Weapons with infinite bullets show the infinite text instead of the left/max counts.
		if(weaponController.CurrentWeapon.IsInfiniteBullet())
		{
			bulletsGunLabel.text = "无限";
		}
		else
		{
			bulletsGunLabel.text = bulletsLeft + "/" + bulletsMax;
		}
	}


	void OnTouchPadMoveStart(GameObject go)
	{
		lookAxis = Vector2.zero;
	}

	void OnTouchPadMove(GameObject go, Vector2 delta)
	{
		// Stores only the latest drag delta; if several drag events arrive before costLook, the
		// earlier ones are dropped.
		lookAxis = delta;
	}

	void OnTouchPadMoveEnd(GameObject go)
	{
		lookAxis = Vector2.zero;
	}

	
	/// <summary>
	/// Called from Update while the player is alive. It applies the stored delta once and clears
	/// it, so a finger that stops moving without lifting does not keep turning the camera.
	/// </summary>
	void costLook(){
		battleCamera.RotatePivotByTouch(lookAxis);
		lookAxis = Vector2.zero;
	}

	void OnRpgBtnClick(GameObject go)
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		player.OnRpgBtnClick(go);
	}

	void OnGrenadeBtnClick(GameObject go)
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		player.OnGrenadeBtnClick(go);
	}

	void OnAidBtnClick(GameObject go)
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		player.OnAidBtnClick(go);
	}

	/// <summary>
	/// Sets the flag, records the enemy under the crosshair as the aim target, then calls
	/// ChangeConvergeFire.
	/// </summary>
	void OnConvergeFireBtnClick(GameObject go)
	{
		DataCenter.instance.IsConvergeFire = true;
		UpdateConvergeFireInfo(ConvergeFireData.ConvergeFirePosType.AIM_POS);
		DataCenter.instance.ChangeConvergeFire();
	}

	//换弹按键,仅主角有效
	void OnChangeMagBtnClick(GameObject go)
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		player.OnChangeMagBtnClick(go);
	}

	//卧倒按键,仅主角有效,随时都有效果
	void OnCrouchBtnClick(GameObject go)
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		player.OnCrouchBtnClick(go);
	}


	//能力按键,仅主角有效（狙击，R能力）
	void OnPowerBtnClick(GameObject go)
	{
		// A weapon without a power-hit cap only gets a tip and no power hit.
		if(!weaponController.CurrentWeapon.IsPowerHitCap())
		{
			panelSkillWeapon.ShowEquipToUseTip();
			return;
		}
		if(panelSkillWeapon.IsPlaying)
		{
			//动画执行过程中老中
			return;
		}
		//记录能力次数
		weaponController.CurrentWeapon.PowerHit();
		GameObject goHit = null;
		Vector3 aimPoint = Vector3.zero;
		bool findEnemy = QueryPowerHitPos(out aimPoint);
		// With an enemy found, the aim marker is moved to the enemy; otherwise the panel's default
		// hit point is used.
		if(findEnemy)
		{
			goHit = panelSkillWeapon.GoHitPointAim;
			goHit.transform.position = aimPoint;
		}
		else
		{
			goHit = panelSkillWeapon.GoHitPointDefault;
		}
		panelSkillWeapon.PowerHit(weaponController.CurrentWeapon, goHit);
	}

	//开火按键
	void OnFireBtnClick(GameObject go)
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		player.OnFireBtnClick(go);
	}

	void OnFireBtnPress(GameObject go, bool isPressed)
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		player.OnFireBtnPress(go, isPressed);
	}
	//暂停按键
	void OnPauseBtnClick(GameObject go)
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		player.OnPauseBtnClick(go);
		BattleUIController.instance.ShowPausePanel();
	}

	//换枪按键
	void OnChangeWeaponBtnClick(GameObject go)
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		player.OnChangeWeaponBtnClick(go);
	}

	//围观换武器
	void OnTutorialWeaponBtnClick(GameObject go)
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		player.OnTutorialWeaponBtnClick(go);
		// After the tutorial weapon is used, the buy button becomes visible. Nothing in this class
		// hides it again.
		goGoldWeaponBuyBtn.SetActive(true);
	}

	void OnGoldWeaponBuyBtnClick(GameObject go)
	{
		GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S57_PayID13_SWeapon,true);
	}

	//向左按键
	void OnGoLeftBtnClick(GameObject go)
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		player.OnGoLeftBtnClick(go);
	}

	void OnGoRightBtnClick(GameObject go)
	{
		RolePlayer player = BattleUIController.instance.GetRolePlayer();
		player.OnGoRightBtnClick(go);
	}
}
