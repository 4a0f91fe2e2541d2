/*
 * Runs the battle screen as a state machine. The public Show methods and BattleExit each set
 * gameState, return early if already in that state, and then call ChangeGame, which raises
 * OnGameChanged. Start subscribes OnBattleUIGameChanged to that event; it hides the panels, shows
 * the one for the new state and sets Time.timeScale for Normal and Pause. On Exit it also submits
 * kill records, picks the menu to return to, unlocks the next level and loads the entry scene.
 * Other scripts reach the controller through the static instance and the Get accessors, which
 * forward to LevelLoader.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleUIController : MonoBehaviour {
	/// <summary>
	/// 战场UI控制器静态实例
	/// </summary>
	private static BattleUIController _instance;
	/// <summary>
	/// 当前战场游戏状态
	/// </summary>
	private BattleGameStates gameState = BattleGameStates.Normal;

	/// <summary>
	/// Invoked with the new state. Handlers run in subscription order, so any added before Start
	/// run before the panel switch.
	/// </summary>
	public GameChangeDelegate OnGameChanged;
	public RoleKillDelegate OnRoleKilled;

	[HideInInspector]
	public PanelBattleControl panelBattleControl;
	[HideInInspector]
	public PanelBattleHp panelBattleHp;
	[HideInInspector]
	public PanelBattleFail panelBattleFail;
	[HideInInspector]
	public PanelBattleWin panelBattleWin;
	[HideInInspector]
	public PanelBattleDungeonOver panelBattleDungeonOver;
	[HideInInspector]
	public PanelBattleUnchartedOver panelBattleUnchartedOver;
	[HideInInspector]
	public PanelBattlePause panelBattlePause;
	[HideInInspector]
	public PanelBattleRevive panelBattleRevive;
	[HideInInspector]
	public PanelBattleLoading panelBattleLoading;
	[HideInInspector]
	public PanelBattleLevelUp panelBattleLevelUp;
	[HideInInspector]
	public LevelLoader levelLoader;
	[HideInInspector]
	public ConfirmDialog confirmDialog;
	public ConfirmDialog reviveDialog;


	//单例
	public static BattleUIController instance{
		get{
			// Unity's overloaded == also reports a destroyed object as null, so the scene is
			// searched again after the cached controller is destroyed.
			if (_instance == null) {
				_instance = FindObjectOfType<BattleUIController>();
			}
			return _instance;
		}
	}

	public BattleGameStates GameState{
		get{
			return gameState;
		}
	}

	/// <summary>
	/// Written by BattleExit and read by UnlockNextLevel during the Exit handling.
	/// </summary>
	public BattleLevelOver LevelOverState{ get; set; }

	/// <summary>
	/// Every panel must sit on this same GameObject. A missing panel is only logged and left null.
	/// </summary>
	void Awake () {
		panelBattleControl = GetComponent<PanelBattleControl>();
		if (panelBattleControl == null) Debug.Log("Missing panelBattleControl!");

		panelBattleHp = GetComponent<PanelBattleHp>();
		if (panelBattleHp == null) Debug.Log ("Missing panelBattleHp!");

		panelBattleFail = GetComponent<PanelBattleFail>();
		if(panelBattleFail == null) Debug.Log ("Missing panelBattleFail!");

		panelBattleWin = GetComponent<PanelBattleWin>();
		if(panelBattleWin == null) Debug.Log ("Missing panelBattleWin!");

		panelBattleDungeonOver = GetComponent<PanelBattleDungeonOver>();
		if(panelBattleDungeonOver == null) Debug.Log ("Missing panelBattleDungeonOver!");

		panelBattleUnchartedOver = GetComponent<PanelBattleUnchartedOver>();
		if(panelBattleUnchartedOver == null) Debug.Log ("Missing panelBattleUnchartedOver!");

		panelBattlePause = GetComponent<PanelBattlePause>();
		if(panelBattlePause == null) Debug.Log ("Missing panelBattlePause!");

		panelBattleRevive = GetComponent<PanelBattleRevive>();
		if(panelBattleRevive == null) Debug.Log ("Missing panelBattleRevive!");

		panelBattleLoading = GetComponent<PanelBattleLoading>();
		if(panelBattleLoading == null) Debug.Log ("Missing panelBattleLoading!");

		panelBattleLevelUp = GetComponent<PanelBattleLevelUp>();
		if(panelBattleLevelUp == null) Debug.Log ("Missing panelBattleLevelUp!");

		// Not checked here; GetLevelLoader looks it up again if it is still null.
		levelLoader = GetComponent<LevelLoader>();
	}

	void Start () {
		Application.targetFrameRate = DataCenter.fpsBattle;
		// Panels only follow state changes raised after this subscription.
		OnGameChanged += OnBattleUIGameChanged;
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// 战斗是否在进行中
	/// </summary>
	/// <returns>true=在进行中; false=非进行中</returns>
	public bool IsGameRunning(){
		// Only Normal counts as running. Every other listed state, and any value not listed,
		// yields false.
		bool isRunning = false;
		switch (gameState) {
		case BattleGameStates.Normal:
			isRunning = true;
			break;
		case BattleGameStates.Identity:
		case BattleGameStates.Loading:
		case BattleGameStates.Pause:
		case BattleGameStates.BulletTime:
		case BattleGameStates.EnemyPose:
		case BattleGameStates.Revive:
		case BattleGameStates.Fail:
		case BattleGameStates.Win:
		case BattleGameStates.Exit:
			isRunning = false;
			break;
		}

		return isRunning;
	}

	/// <summary>
	/// 消灭敌人
	/// </summary>
	/// <param name="roleKillInfo">被消灭的敌人击杀信息</param>
	public void KillRole(RoleKillInfo roleKillInfo){
		// The combo check runs before outside listeners hear of the kill.
		panelBattleControl.CheckComboKill(roleKillInfo);
		if(OnRoleKilled != null){
			OnRoleKilled(roleKillInfo);
		}
	}

	/// <summary>
	/// 确认对话框UI
	/// </summary>
	public void ShowConfirmDialog(string title, string content){
		confirmDialog.EnterShow(title, content);
	}

	/// <summary>
	/// 切换至载入面板
	/// </summary>
	public void ShowLoadingPanel(){
		if (gameState == BattleGameStates.Loading) {
			return;
		}
		
		gameState = BattleGameStates.Loading;
		ChangeGame();
	}

	/// <summary>
	/// 切换至正常面板
	/// </summary>
	public void ShowNormalPanel(){
		if (gameState == BattleGameStates.Normal) {
			return;
		}

		gameState = BattleGameStates.Normal;
		ChangeGame();
	}

	/// <summary>
	/// 显示战斗失败
	/// </summary>
	public void ShowFailPanel(){
		// Reuses the reason already stored on the fail panel, for example one set earlier by
		// ShowRevivePanel.
		ShowFailPanel(panelBattleFail.currentFailType);
	}


	/// <summary>
	/// 显示战斗失败
	/// </summary>
	public void ShowFailPanel(BattleFailTypes failType){
		if (gameState == BattleGameStates.Fail) {
			return;
		}
		
		gameState = BattleGameStates.Fail;
		// Stored before ChangeGame so the value is in place when the fail panel is shown.
		panelBattleFail.currentFailType = failType;
		Debug.Log("战斗失败，失败原因=" + failType);
		ChangeGame();
	}

	/// <summary>
	/// 显示子弹时间
	/// </summary>
	public void ShowBulletTime(RoleKillInfo roleKillInfo){
		if (gameState == BattleGameStates.BulletTime) {
			return;
		}
		
		gameState = BattleGameStates.BulletTime;

		Debug.Log ("切换镜头");

		// ChangeGame runs first, so panels are hidden and HP text cleared before the camera
		// switch.
		ChangeGame();

		DamageInfo damage = roleKillInfo.RoleDamage;
		//默认使用击杀镜头表现
		CameraSwitchTypes cameraType = CameraSwitchTypes.KillCamera;
		if (damage != null) {
			if (damage.IsTriggerBulletTime ()) {
				//如果开启子弹时间，使用子弹镜头
				cameraType = CameraSwitchTypes.BulletTimeCamera;
			}
		} else {
			// With no damage info, the kill camera is kept and no bullet-time flag is written.
			Debug.LogWarning ("最后一击特效未得到伤害信息错误！");
		}
		//如果被击杀的是个人或人质，强制使用击杀镜头表现
		RoundRoleType role = roleKillInfo.RoleInfo.SkinData.RoleType;
		switch (role) {
		case RoundRoleType.Identity:
		case RoundRoleType.Hostage:
			cameraType = CameraSwitchTypes.KillCamera;
			break;
		}
		//切换摄像机
		switch (cameraType) {
		case CameraSwitchTypes.KillCamera:
			// The kill camera aims at the victim's current position.
			CameraManager.instance.KillCameraPoint = roleKillInfo.RoleInfo.transform.position;
			if (damage != null) {
				damage.IsBulletTimeKill = false;
			}
			break;
		case CameraSwitchTypes.BulletTimeCamera:
			// The bullet-time camera receives the whole kill info.
			CameraManager.instance.bulletTimeCamera.SetData (roleKillInfo);
			if (damage != null) {
				damage.IsBulletTimeKill = true;
			}
			break;
		}
		CameraManager.instance.SwitchCamera(cameraType);
	}

	/// <summary>
	/// 显示观察敌人
	/// </summary>
	public void ShowEnemyPose(NavPoseCamera navPoseInfo){
		if (gameState == BattleGameStates.EnemyPose) {
			return;
		}
		
		gameState = BattleGameStates.EnemyPose;
		
		Debug.Log("切换镜头");
		
		ChangeGame();

		// The tutorial is hidden during the close-up and shown again in OnEnemyPoseDone.
		if(DataCenter.instance.PlayerArchive.IsTutorialHandling){
			TutorialCenter.instance.TutorialPlayer.HideTutorial();
		}

		// The callback is set before the switch, so the pose camera can hand control back when it
		// times out.
		CameraManager.instance.enemyPoseCamera.OnTimeOut = OnEnemyPoseDone;
		CameraManager.instance.enemyPoseCamera.NavPoseInfo = navPoseInfo;
		CameraManager.instance.SwitchCamera (CameraSwitchTypes.EnemyPoseCamera);
	}

	/// <summary>
	/// 敌人特写完毕
	/// </summary>
	private void OnEnemyPoseDone(){
		// The camera returns first. ShowNormalPanel then restores timeScale and the control panel.
		CameraManager.instance.SwitchCamera (CameraSwitchTypes.PlayerCamera);

		if(DataCenter.instance.PlayerArchive.IsTutorialHandling){
			TutorialCenter.instance.TutorialPlayer.ShowTutorial();
		}

		ShowNormalPanel ();
	}

	/// <summary>
	/// 显示战斗胜利
	/// </summary>
	public void ShowWinPanel(){
		if (gameState == BattleGameStates.Win) {
			return;
		}
		
		gameState = BattleGameStates.Win;
		Debug.Log("战斗胜利");
		ChangeGame();
	}
	
	/// <summary>
	/// 显示战斗暂停
	/// </summary>
	public void ShowPausePanel(){
		if (gameState == BattleGameStates.Pause) {
			return;
		}
		
		gameState = BattleGameStates.Pause;
		Debug.Log("战斗暂停");
		ChangeGame();
	}

	/// <summary>
	/// 显示战斗复活
	/// </summary>
	public void ShowRevivePanel(BattleFailTypes failType){
		if (gameState == BattleGameStates.Revive) {
			return;
		}
		
		gameState = BattleGameStates.Revive;
		// Stored on the fail panel so a later parameterless ShowFailPanel shows the same reason.
		panelBattleFail.currentFailType = failType;
		Debug.Log("等待复活，失败原因=" + failType);
		ChangeGame();
	}

	/// <summary>
	/// 战斗离开
	/// </summary>
	/// <param name="state">关卡结束状态</param>
	public void BattleExit(BattleLevelOver state){
		if (gameState == BattleGameStates.Exit) {
			return;
		}
		
		gameState = BattleGameStates.Exit;
		// Set before ChangeGame because the Exit handler's UnlockNextLevel reads it.
		LevelOverState = state;

		// Analytics uses the default level's ID: Pass reports completion, Exit and Fail report
		// failure with a reason text.
		LevelData level = DataCenter.instance.GetDefaultLevelData();

		switch (state) {
		case BattleLevelOver.Pass:
			AnalyseUtil.LevelComplete(level.ID);
			break;
		case BattleLevelOver.Exit:
			AnalyseUtil.LevelFail(level.ID, "玩家退出");
			break;
		case BattleLevelOver.Fail:
			AnalyseUtil.LevelFail(level.ID, "挑战失败");
			break;
		}

		ChangeGame();
	}

	/// <summary>
	/// 战场游戏状态切换
	/// </summary>
	private void ChangeGame(){
		if(OnGameChanged != null){
			OnGameChanged(gameState);
		}
	}

	private void OnBattleUIGameChanged(BattleGameStates state){
		// Hiding everything first leaves only the new state's panel visible. BulletTime and
		// EnemyPose show no panel at all.
		HideAllPanel();
		switch (state) {
		case BattleGameStates.Loading:
			panelBattleLoading.goPanelBattleLoading.SetActive(true);
			break;
		case BattleGameStates.Normal:
			//恢复伸展时间
			Time.timeScale = 1;
			panelBattleControl.goPanelBattleControl.SetActive(true);
			break;
		case BattleGameStates.Pause:
			//停止时间伸展
			Time.timeScale = 0;
			panelBattlePause.goPanelBattlePause.SetActive(true);
			break;
		case BattleGameStates.BulletTime:
			panelBattleHp.HideAllText();
			break;
		case BattleGameStates.EnemyPose:
			break;
		case BattleGameStates.Revive:
			panelBattleRevive.goPanelBattleRevive.SetActive(true);
			panelBattleRevive.EnterShow();
			break;
		case BattleGameStates.Fail:
			//隐藏敌人
			BattlePoolManager.instance.GetTempGoRoot("PathBattleEnemys").SetActive(false);
			switch(DataCenter.instance.GameMode){
			case BattleGameModes.Normal:
				panelBattleFail.EnterShow();
				break;
			case BattleGameModes.Dungeon:
				panelBattleDungeonOver.EnterShow();
				break;
			case BattleGameModes.Uncharted:
				panelBattleUnchartedOver.EnterShow();
				break;
			}
			break;
		case BattleGameStates.Win:
			//隐藏敌人
			BattlePoolManager.instance.GetTempGoRoot("PathBattleEnemys").SetActive(false);
            switch(DataCenter.instance.GameMode)
            {
                case BattleGameModes.Normal:
                    panelBattleWin.EnterShow();
                 break;
			case BattleGameModes.Dungeon:
				panelBattleDungeonOver.EnterShow();
				break;
			case BattleGameModes.Uncharted:
				panelBattleUnchartedOver.EnterShow();
				break;
			}
			break;
		case BattleGameStates.Exit:
			// The loading panel stays visible while the entry scene loads in the background.
			panelBattleLoading.goPanelBattleLoading.SetActive(true);

			// Submits the pass controller's combo-kill total as a record and adds its normal-kill
			// total, under the given task keys.
			DataCenter.instance.PlayerArchive.SubmitTaskNewRecord("1001",GetPassController().TotalComboKill);
			DataCenter.instance.PlayerArchive.SubmitTaskAddUp("1002",GetPassController().TotalNormalKill);
			DataCenter.instance.PlayerArchive.UpdateTotalStar();


			//由于战场模式，过关难度，过关ID可能会被改变，所以退出战场之前，进行按钮界面值
			UpdateDefaultEntry();

			UnlockNextLevel();
			
			// Loads asynchronously, so this handler finishes before the scene changes.
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Scene_Entry");
			break;
		default:
			Debug.Log ("未知UI状态类型！");
			break;
		}
	}
	
	/// <summary>
	/// 隐藏所有战斗面板
	/// </summary>
	public void HideAllPanel(){
		// The HP and level-up panels are not touched here.
		panelBattleControl.goPanelBattleControl.SetActive(false);
		panelBattlePause.goPanelBattlePause.SetActive(false);
		panelBattleRevive.goPanelBattleRevive.SetActive(false);
		panelBattleFail.goPanelBattleFail.SetActive(false);
		panelBattleWin.goPanelBattleWin.SetActive(false);
		panelBattleDungeonOver.goPanelBattleDungeonOver.SetActive(false);
		panelBattleUnchartedOver.goPanelBattleUnchartedOver.SetActive(false);
		panelBattleLoading.goPanelBattleLoading.SetActive(false);
	}

	/// <summary>
	/// 获得战场加载控制器
	/// </summary>
	/// <returns>The level loader.</returns>
	public LevelLoader GetLevelLoader(){
		// Covers calls made before Awake, or when Awake found no LevelLoader.
		if (levelLoader == null) {
			levelLoader = GetComponent<LevelLoader>();
		}
		return levelLoader;
	}

	/// <summary>
	/// 获得关卡控制器
	/// </summary>
	/// <returns>关卡控制器</returns>
	public PassController GetPassController(){
		// This and the accessors below forward straight to LevelLoader properties.
		return GetLevelLoader().PassController;
	}

	/// <summary>
	/// 获得回合控制器
	/// </summary>
	/// <returns>回合控制器</returns>
	public RoundController GetRoundController(){
		return GetLevelLoader().RoundController;
	}

	/// <summary>
	/// 获得路径控制器
	/// </summary>
	/// <returns>路径控制器</returns>
	public PathController GetPathController(){
		return GetLevelLoader().PathController;
	}

	/// <summary>
	/// 获得操作者
	/// </summary>
	/// <returns>操作者</returns>
	public RolePlayer GetRolePlayer(){
		return GetLevelLoader().RolePlayer;
	}

	/// <summary>
	/// 获得佣兵
	/// </summary>
	/// <returns>佣兵</returns>
	public List<RoleMerc> GetRoleMercs(){
		return GetLevelLoader().RoleMercs;
	}

    //更新默认按钮界面，为闯关做准备
    private void UpdateDefaultEntry()
	{
		// Example: Normal mode with HardLevel 1 and Level 2 gives Main; with Level 4 it gives
		// LevelSelect; HardLevel 2 always gives LevelSelect. Modes not listed leave defaultEntry
		// unchanged.
		switch (DataCenter.instance.GameMode) {
		case BattleGameModes.Normal:
			LevelData level = DataCenter.instance.GetDefaultLevelData ();
			if (level.HardLevel == 1)
            {
				if (level.Level == 1 || level.Level == 2 || level.Level == 3)//新手三关
                {
                    DataCenter.defaultEntry = PanelStack.Main;
				}
                else
                {
					DataCenter.defaultEntry = PanelStack.LevelSelect;
				}
			}
            else
            {
                DataCenter.defaultEntry = PanelStack.LevelSelect;
            }
		break;
		case BattleGameModes.Dungeon:
			DataCenter.defaultEntry = PanelStack.DungeonSelect;
			break;
		case BattleGameModes.Uncharted:
			DataCenter.defaultEntry = PanelStack.Main;
			break;
		}
	}

	/// <summary>
	/// 解锁下一关（如果需要）
	/// </summary>
	private void UnlockNextLevel(){
		// The next level is selected only in gate mode and only after a pass.
		if (DataCenter.instance.IsGateMode () && LevelOverState == BattleLevelOver.Pass) {
			DataCenter.instance.TrySelectNextLevel ();
		}
	}
	
	/// <summary>
	/// Signature for OnGameChanged, which receives the state just entered.
	/// </summary>
	public delegate void GameChangeDelegate(BattleGameStates state);
	/// <summary>
	/// Signature for OnRoleKilled, raised from KillRole.
	/// </summary>
	public delegate void RoleKillDelegate(RoleKillInfo roleKillInfo);
}
