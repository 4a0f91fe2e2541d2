/*
 * Drives the main menu panel. It wires each menu button to a handler that opens another panel
 * through EntryUIController, runs a poster set, or shows a locked message, and it keeps badges,
 * locks and pay buttons in step with the game data. Awake fetches the EntryUIController on the
 * same object and subscribes to change events of DataCenter and CloudUtil, and OnDestroy removes
 * them one by one, so the two lists have to stay paired. EnterShow is the entry point: it
 * recomputes team power, shows the panel, refreshes tutorial hints, the version notice and the pay
 * and newbie buttons, applies the cloud trigger state and runs the start and battle-return poster
 * sets. After that, the event handlers update single parts of the view as data changes.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class PanelMain : MonoBehaviour {
  #region UI绑定部件
  public GameObject optionBtn;
  public GameObject contactBtn;
  public GameObject goVersionNotify;
  public UILabel versionLabel;
  public UIGrid btnListGrid;
  public GameObject goNewbiePosterBtn;
  public GameObject goPayPTBtn;
  public GameObject goPayDeluxeBtn;
  public GameObject goPaySeniorBtn;
  public GameObject goUnchartedBtn;
  public GameObject goUnchartedLock;
  public GameObject freeDiamondBtn;
  public GameObject charInfoBtn;
  public GameObject taskBtn;
  public GameObject battleBtn;
  public GameObject dungeonBtn;
  public GameObject goDungeonLock;
  public GameObject shopBtn;
  public GameObject wareHouseBtn;
  public GameObject posterBtn;
  public GameObject goDailyBtn;
  public GameObject goLotteryBtn;
  public GameObject goVipBtn;
  public GameObject goHeroWeaponBtn;
  public UILabel teamPowerLabel;
  public GameObject goComplainPhone;

  public UILabel testDataLabel;
  #endregion // UI绑定部件

  /// <summary>
  /// Gives access to the panels and dialogs this menu opens; it is read in Awake, so every handler
  /// relies on an EntryUIController on the same GameObject.
  /// </summary>
  private EntryUIController entryController;


  // Use this for initialization
  void Awake () {
    entryController = GetComponent<EntryUIController> ();
    DataCenter.instance.OnMainChanged += OnMainChanged;
    DataCenter.instance.OnWareHouseChanged += OnWareHouseChanged;
    DataCenter.instance.OnTaskChanged += OnTaskChanged;
    DataCenter.instance.OnDailyChanged += OnDailyChanged;
    DataCenter.instance.OnLotteryChanged += OnLotteryChanged;
    DataCenter.instance.OnDayChanged += OnDayChanged;
    DataCenter.instance.OnTeamNewChanged += OnTeamNewChanged;
    DataCenter.instance.OnPayPackChanged += OnPayPackChanged;
    CloudUtil.instance.OnTriggerChanged += OnTriggerChanged;
  }

  void Start () {
    UIEventListener.Get( optionBtn ).onClick += OnOptionBtnClick;
    UIEventListener.Get ( contactBtn ).onClick += OnContactBtnClick;

    UIEventListener.Get ( goNewbiePosterBtn ).onClick += OnNewbiePosterBtnClick;
    UIEventListener.Get ( goPayPTBtn ).onClick += OnPayPTBtn;
    UIEventListener.Get ( goPayDeluxeBtn ).onClick += OnPayDeluxeBtn;
    UIEventListener.Get ( goPaySeniorBtn ).onClick += OnPaySeniorBtn;
    UIEventListener.Get ( goUnchartedBtn ).onClick += OnUnchartedBtnClick;

    UIEventListener.Get ( freeDiamondBtn ).onClick += OnFreeDiamondBtnClick;
    UIEventListener.Get ( charInfoBtn ).onClick += OnCharInfoBtnClick;
    UIEventListener.Get ( taskBtn ).onClick += OnTaskBtnClick;
    UIEventListener.Get ( battleBtn ).onClick += OnBattleBtnClick;
    UIEventListener.Get ( dungeonBtn ).onClick += OnDungeonBtnClick;
    UIEventListener.Get ( shopBtn ).onClick += OnShopBtnClick;
    UIEventListener.Get ( wareHouseBtn ).onClick += OnWareHouseBtnClick;
    UIEventListener.Get ( posterBtn ).onClick += OnPosterBtnClick;
    UIEventListener.Get ( goDailyBtn ).onClick += OnDailyBtnClick;
    UIEventListener.Get ( goLotteryBtn ).onClick += OnLotteryBtnClick;
    UIEventListener.Get ( goVipBtn ).onClick += OnVipBtnClick;
    UIEventListener.Get ( goHeroWeaponBtn ).onClick += OnHeroWeaponBtnClick;
    UIEventListener.Get ( goComplainPhone ).onClick += OnComplainPhoneClick;


    // The debug label is hidden at start, yet OnMainChanged still writes the free coin and diamond
    // totals into it.
    testDataLabel.gameObject.SetActive( false );
  }

  // Update is called once per frame
  void Update () {
  }

  /// <summary>
  /// Each subscription made in Awake is removed here, because DataCenter and CloudUtil are reached
  /// through shared instances that would otherwise keep calling handlers of a destroyed panel.
  /// </summary>
  void OnDestroy() {
    DataCenter.instance.OnMainChanged -= OnMainChanged;
    DataCenter.instance.OnWareHouseChanged -= OnWareHouseChanged;
    DataCenter.instance.OnTaskChanged -= OnTaskChanged;
    DataCenter.instance.OnDailyChanged -= OnDailyChanged;
    DataCenter.instance.OnLotteryChanged -= OnLotteryChanged;
    DataCenter.instance.OnDayChanged -= OnDayChanged;
    DataCenter.instance.OnTeamNewChanged -= OnTeamNewChanged;
    DataCenter.instance.OnPayPackChanged -= OnPayPackChanged;
    CloudUtil.instance.OnTriggerChanged -= OnTriggerChanged;
  }

  // 第一入口
  public void EnterShow() {
    // 刷新相关信息
    DataCenter.instance.PlayerArchive.RoleData.TotalData.Refresh();
    // TotalData is refreshed just before this, so the TeamPower read here reflects the current
    // team.
    teamPowerLabel.text = DataCenter.instance.PlayerArchive.RoleData.TotalData.TeamPower.ToString();
    entryController.goPanelMain.SetActive( true );
    SoftTutorailUtil softTarget = gameObject.GetComponent<SoftTutorailUtil>();
    softTarget.Refresh();
    RefreshVersionTip();
    Refresh3rdPayBtn();
    RefreshNewbieBtn();
    RefreshPosterBtnGrid();
    // Called directly so the root visibility matches the trigger data on every entry, not only
    // when CloudUtil raises its event.
    OnTriggerChanged();


    GlobalPosterUtils.Instance.RunPosterSet( SmartPosterSetIDs.S1_Main_GameStart, true );
    GlobalPosterUtils.Instance.RunPosterSet( SmartPosterSetIDs.S2_Main_BattleBack, true );
    DataCenter.prevMainPanelStack = PanelStack.Main;
  }

  /// <summary>
  /// Re-applies the unlock state of the dungeon and uncharted buttons. A locked entry has its
  /// BoxCollider disabled so it takes no clicks, and its lock overlay is shown. Only the uncharted
  /// lock object is checked for null, so it may be left unassigned.
  /// </summary>
  void OnMainChanged() {
    PlayerArchive ar = DataCenter.instance.PlayerArchive;

    if ( ar.RoleData.IsDungeonUnlock() ) {
      dungeonBtn.GetComponent<BoxCollider>().enabled = true;
      goDungeonLock.SetActive( false );
    } else {
      dungeonBtn.GetComponent<BoxCollider>().enabled = false;
      goDungeonLock.SetActive( true );
    }

    if ( ar.RoleData.IsUnchartedUnlock() ) {
      goUnchartedBtn.GetComponent<BoxCollider>().enabled = true;
      if ( goUnchartedLock != null ) {
        goUnchartedLock.SetActive( false );
      }
    } else {
      goUnchartedBtn.GetComponent<BoxCollider>().enabled = false;
      if ( goUnchartedLock != null ) {
        goUnchartedLock.SetActive( true );
      }
    }

    testDataLabel.text = "累计免费金币:" + ar.RoleData.FreeCoin + " 累计免费钻石:" + ar.RoleData.FreeDiamond;
  }

  /// <summary>
  /// Only fragment additions, removals, amount changes or a full change trigger a recheck of
  /// whether a fragment exchange is possible; other change kinds leave the warehouse badge as it
  /// is.
  /// </summary>
  void OnWareHouseChanged( WareHouseChanges changeContent ) {
    bool bIdChange = false;
    switch( changeContent ) {
      case WareHouseChanges.FragmentAddRemove:
      case WareHouseChanges.FragmentAmountChange:
      case WareHouseChanges.All:
        bIdChange = true;
        break;
      default:
        break;
    }
    if ( !bIdChange ){
      return;
    }

    NotifyNewFlag notifyFlag = wareHouseBtn.GetComponent<NotifyNewFlag>();
    bool bShow = entryController.panelWarehouse.FragmentGroup.IsExchangeEnable();
    notifyFlag.Refresh( bShow );
  }

  void OnTaskChanged() {
    NotifyNewFlag notifyFlag = taskBtn.GetComponent<NotifyNewFlag>();
    notifyFlag.Refresh( entryController.panelTask.HasNewTask() );
  }
  void OnDailyChanged() {
    NotifyNewFlag notifyFlag = goDailyBtn.GetComponent<NotifyNewFlag>();
    notifyFlag.Refresh( entryController.panelDaily.HasNewDaily() );
  }
  void OnLotteryChanged() {
    NotifyNewFlag notifyFlag = goLotteryBtn.GetComponent<NotifyNewFlag>();
    notifyFlag.Refresh( entryController.panelLottery.IsFreeLottery() );
  }
  /// <summary>
  /// On a day change, both the task and daily badges are re-evaluated through their own handlers.
  /// </summary>
  void OnDayChanged() {
    OnTaskChanged();
    OnDailyChanged();
  }

  /// <summary>
  /// The character button badge shows when either the team equipment flag or the team mercenary
  /// flag is enabled, and hides only when both are false.
  /// </summary>
  void OnTeamNewChanged() {
    bool hasChanged = false;
    if ( ! DataCenter.instance.TeamNewEquipUpEnable ) {
      // 队伍装备不增加
    } else {
      hasChanged = true;
    }
    if ( ! DataCenter.instance.TeamNewMercUpEnable ) {
      // 队伍星级不增加
    } else {
      hasChanged = true;
    }

    NotifyNewFlag notifyFlag = charInfoBtn.GetComponent<NotifyNewFlag>();
    notifyFlag.Refresh( hasChanged );
  }

  /// <summary>
  /// A change in bought packs can hide the newbie button, so the button grid is laid out again
  /// afterwards.
  /// </summary>
  void OnPayPackChanged() {
    RefreshNewbieBtn();
    RefreshPosterBtnGrid();
  }

  //-----------------------------------
  void RefreshVersionTip() {
    // The notice appears, with the latest version code from the default trigger data, only when
    // that data approves a tip for the installed version code.
    CloudTriggerData triggerData = CloudUtil.instance.GetDefaultTriggerData();
    if ( triggerData.IsVersionCodeTipEnable( AtomAppUtil.Instance.GetVersionCode() ) ) {
      goVersionNotify.SetActive( true );
      versionLabel.text = triggerData.LatestVersionCode.ToString();
    } else {
      goVersionNotify.SetActive( false );
    }
  }

  // 修整新手专属钻石礼包按钮处理
  // 显示状态，
  // 1、当版本号高于配置servercode，
  // 2、从未购买过新手钻石包官方商品
  void RefreshNewbieBtn() {
    // The parent is hidden first and shown only once both checks pass: GetSupport10Penny must
    // return true and HasBuyHistory must find no purchase of the given item.
    GameObject parentObj = goNewbiePosterBtn.transform.parent.gameObject;
    parentObj.SetActive( false );
    if ( ! AtomAppUtil.Instance.GetSupport10Penny() ) {
      return;
    }
    if ( SmartPosterItem.HasBuyHistory( "2010" ) ) {
      // 验证10分钱服下是否有过充过
      return;
    }

    parentObj.SetActive( true );
    return;
  }

  /// <summary>
  /// Each of the three pay buttons is shown or hidden through its parent, following the result of
  /// its own PosterPopupChecker check, so a button and its parent change together.
  /// </summary>
  void Refresh3rdPayBtn() {
    GameObject parentObj = goPayPTBtn.transform.parent.gameObject;
    if ( PosterPopupChecker.S59_PayID16_PT_Check() ) {
      parentObj.SetActive( true );
    } else {
      parentObj.SetActive( false );
    }
    parentObj = goPayDeluxeBtn.transform.parent.gameObject;
    if ( PosterPopupChecker.S60_PayID17_Deluxe_Check() ) {
      parentObj.SetActive( true );
    } else {
      parentObj.SetActive( false );
    }
    parentObj = goPaySeniorBtn.transform.parent.gameObject;
    if ( PosterPopupChecker.S61_PayID18_Senior_Check() ) {
      parentObj.SetActive( true );
    } else {
      parentObj.SetActive( false );
    }
  }

  void RefreshPosterBtnGrid() {
    // Sets repositionNow and also calls Reposition at once, so the button list is laid out again
    // right after parents were shown or hidden.
    btnListGrid.repositionNow = true;
    btnListGrid.Reposition();
  }

  /// <summary>
  /// When CheckOpBS returns true, the whole root panel held by EntryUIController is hidden;
  /// otherwise it is shown. The free diamond button is hidden in both cases.
  /// </summary>
  void OnTriggerChanged() {
    if ( CheckOpBS() ) {
      entryController.goPanelRoot.SetActive( false );
    } else {
      entryController.goPanelRoot.SetActive( true );
    }

    freeDiamondBtn.SetActive( false );
  }

  // 判定是否是测试中的均富
  bool CheckOpBS() {
    // If both the role's OpBS flag and its forever flag hold, the result is true without
    // consulting cloud data. Otherwise, when the trigger data came from the network, its OpCode is
    // first copied into the role data, so the final IsEnableOpBS call runs with the cloud value.
    // Without network data, the stored OpCode is used.
    CloudTriggerData triggerData = CloudUtil.instance.GetDefaultTriggerData();
    RoleDataArchive roleData = DataCenter.instance.PlayerArchive.RoleData;
    if ( roleData.IsEnableOpBS() && roleData.IsEnableOpBSForever() ) {
      return true;
    }

    if (CloudUtil.instance.IsNetTriggerData) {
      roleData.OpCode = triggerData.OpCode;
    }
    return roleData.IsEnableOpBS();
  }

  void OnOptionBtnClick( GameObject go ){
    entryController.ShowNextPanel( PanelStack.Option );
  }

  void OnContactBtnClick( GameObject go ){
    entryController.ShowNextPanel( PanelStack.Contact );
  }

  void OnNewbiePosterBtnClick ( GameObject go ) {
    // When DataCenter.changeNetDay is set, each click moves the cached network time forward by one
    // day before the poster set runs.
    if ( DataCenter.changeNetDay ) {
      // 测试代码，改变网络日期
      DateTime tempDate = DataCenter.instance.PhoneCachedNetTime;
      DataCenter.instance.PhoneCachedNetTime = tempDate.AddDays( 1.0 );
      Debug.Log("测试网络日期改变！" + DataCenter.instance.PhoneCachedNetTime );
    }
    GlobalPosterUtils.Instance.RunPosterSet( SmartPosterSetIDs.S54_PayID10_Newbie, true );
  }

  void OnUnchartedBtnClick( GameObject go ){
    // The unlock is checked again here, besides the collider toggled in OnMainChanged; a locked
    // click shows the required level from DataCenter.unchartedUnlockLevel.
    if ( DataCenter.instance.PlayerArchive.RoleData.IsUnchartedUnlock() ) {
      entryController.panelUncharted.EnterShow();
    } else {
      entryController.ShowConfirmDialog( string.Empty, "秘境寻宝需要人物到达" + DataCenter.unchartedUnlockLevel + "级后解锁！" );
    }
  }

  void OnFreeDiamondBtnClick( GameObject go ){
    entryController.panelFreeDiamond.EnterShow();
  }

  void OnCharInfoBtnClick( GameObject go ){
    entryController.ShowNextPanel( PanelStack.CharInfo );
  }

  void OnTaskBtnClick( GameObject go ){
    entryController.ShowNextPanel( PanelStack.Task );
  }

  void OnBattleBtnClick( GameObject go ){
    entryController.ShowNextPanel( PanelStack.LevelSelect );
  }

  // 点击切磋按钮
  public void OnDungeonBtnClick( GameObject go ){
    // Same unlock rule as the dungeon collider; a locked click shows the level from
    // DataCenter.endlessUnlockLevel through the single-argument confirm dialog.
    if ( DataCenter.instance.PlayerArchive.RoleData.IsDungeonUnlock() ) {
      entryController.ShowNextPanel( PanelStack.DungeonSelect );
    } else {
      entryController.ShowConfirmDialog( "无尽模式需要人物到达" + DataCenter.endlessUnlockLevel + "级后解锁！" );
    }
  }

  void OnShopBtnClick( GameObject go ){
    entryController.ShowNextPanel( PanelStack.Shop );
  }

  void OnWareHouseBtnClick( GameObject go ){
    entryController.ShowNextPanel( PanelStack.Warehouse );
  }

  void OnPosterBtnClick( GameObject go ){
  }

  /// <summary>
  /// Opens the daily panel through its own EnterShow rather than ShowNextPanel, as the uncharted,
  /// free diamond and hero weapon panels are also opened.
  /// </summary>
  void OnDailyBtnClick( GameObject go ){
    entryController.panelDaily.EnterShow();
  }

  void OnLotteryBtnClick( GameObject go ){
    entryController.ShowNextPanel( PanelStack.Lottery );
  }

  void OnVipBtnClick( GameObject go ){
    entryController.ShowNextPanel( PanelStack.Vip );
  }

  // 英雄铠甲活动按钮
  void OnHeroWeaponBtnClick( GameObject go ) {
    entryController.heroWeaponDialog.EnterShow();
  }

  /// <summary>
  /// The three pay buttons run their poster sets with false as the second argument, unlike the true
  /// used in EnterShow and by the newbie button.
  /// </summary>
  void OnPayPTBtn( GameObject go ) {
    GlobalPosterUtils.Instance.RunPosterSet( SmartPosterSetIDs.S59_PayID16_PT, false );
  }

  void OnPayDeluxeBtn( GameObject go ) {
    GlobalPosterUtils.Instance.RunPosterSet( SmartPosterSetIDs.S60_PayID17_Deluxe, false );
  }

  void OnPaySeniorBtn( GameObject go ) {
    GlobalPosterUtils.Instance.RunPosterSet( SmartPosterSetIDs.S61_PayID18_Senior, false );
  }

  void OnComplainPhoneClick( GameObject go ) {
  }
}
