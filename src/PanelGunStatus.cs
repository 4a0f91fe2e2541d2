/*
 * Runs the gun upgrade dialogs. It opens the weapon enhance dialog, points its button callbacks at
 * the handlers here, and carries out level-up, one-click max level and star-up. Each upgrade
 * checks balances, spends goods through DataCenter, then refreshes the dialog and notifies the
 * warehouse and character views. Max level paid with cash is asynchronous: the click saves a pay
 * ID in payChecker and calls AtomAppUtil, and the upgrade only runs later in OnPayStateChanged
 * when that pay ID reports success. The part shortcut swaps the enhance dialog for a part level
 * dialog, which either sends the player to level select or returns to the enhance dialog.
 */
using UnityEngine;

/// <summary>
/// Gun status.
/// 炮的状态界面
/// </summary>
public class PanelGunStatus : MonoBehaviour
{
    // 升级面板
    public GameObject goDialogPanel;// 炮相关窗口的阴影板

    /// <summary>
    /// Swapped with goDialogPartGoLevel: the part shortcut hides this one, and the part dialog's
    /// close button shows it again.
    /// </summary>
    public GameObject goDialogWeaponUp;// 炮升级窗口
    public GameObject goDialogPartGoLevel;// 零件指向过关窗口

    // 正在计费的窗口
    private GameObject GoDialogPaying { get; set; }

    /// <summary>
    /// Must be on the same GameObject, because Awake fetches it there and every failure message
    /// below is shown through it.
    /// </summary>
    private EntryUIController entryController;
    /// <summary>
    /// Remembers the pay ID of the last cash request, so OnPayStateChanged can ignore pay state
    /// changes that belong to other purchases.
    /// </summary>
    private PayChecker payChecker = new PayChecker();

    // Use this for initialization
    void Awake()
    {
        entryController = GetComponent<EntryUIController>();
    }

    void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so the AtomAppUtil singleton stops calling
        // into this component once it is destroyed.
        AtomAppUtil.Instance.OnPayStateChanged += OnPayStateChanged;
    }
	
    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        AtomAppUtil.Instance.OnPayStateChanged -= OnPayStateChanged;
    }

    #region 武器升级

    /// <summary>
    /// Shows the gun enhance.
    /// 显示武器强化界面
    /// </summary>
    /// <param name="dataArchive">data archive.</param>
    public void ShowWeaponEnhance(WeaponDataArchive dataArchive)
    {
        // Hides the part level dialog so that only the enhance dialog shows under the shade panel.
        goDialogPanel.SetActive(true);
        goDialogPartGoLevel.SetActive(false);

        WeaponUpDialog weaponDetails = goDialogWeaponUp.GetComponent<WeaponUpDialog>();
        // The callbacks are reassigned every time the dialog opens, so its buttons always report
        // back to this panel.
        weaponDetails.OnLevelUpBtnClick = OnWeaponDetailLevelUpBtnClick;
        weaponDetails.OnLevelMaxBtnClick = OnWeaponDetailLevelMaxBtnClick;
        weaponDetails.OnStarUpCoinBtnClick = OnWeaponDetailStarUpCoinBtnClick;
        weaponDetails.OnStarUpDiamondBtnClick = OnWeaponDetailStarUpDiamondBtnClick;
        weaponDetails.OnCloseBtnClick = OnWeaponDetailCloseBtnClick;
        weaponDetails.OnPartGoBtnClick = OnWeaponDetailGoBtnClick;
        weaponDetails.WeaponArchive = dataArchive;
        weaponDetails.ShowDialog();
    }

    /// <summary>
    /// Raises the weapon detail level up button click event.
    /// 升级
    /// </summary>
    /// <param name="goWeaponDetailDialog">go weapon detail dialog.</param>
    private void OnWeaponDetailLevelUpBtnClick(GameObject goWeaponDetailDialog)
    {
        // Coins and all five parts are checked before anything is spent, so a failed check leaves
        // every balance unchanged; only after both checks pass are the parts and then the level-up
        // coin cost deducted.
        WeaponUpDialog weaponDetails = goDialogWeaponUp.GetComponent<WeaponUpDialog>();

        // 检查金币数量是否足够
        if (DataCenter.instance.PlayerArchive.Coin < weaponDetails.QueryLevelUpCoin())
        {
            entryController.ShowConfirmPayDialog(PayData.PayCategory.Coin, string.Empty, "升级失败，金币不足！");
            return;
        }

        // 检查零件数量是否足够
        WeaponPartUpItem partItem1 = weaponDetails.partItem1;
        WeaponPartUpItem partItem2 = weaponDetails.partItem2;
        WeaponPartUpItem partItem3 = weaponDetails.partItem3;
        WeaponPartUpItem partItem4 = weaponDetails.partItem4;
        WeaponPartUpItem partItem5 = weaponDetails.partItem5;
        if (!partItem1.IsPartEnough() ||
            !partItem2.IsPartEnough() ||
            !partItem3.IsPartEnough() ||
            !partItem4.IsPartEnough() ||
            !partItem5.IsPartEnough())
        {
            entryController.ShowConfirmDialog("升级失败，零件不足！");
            return;
        }

        // Looked up before the level changes, so the analytics event records the weapon name and
        // its current star.
        WeaponStarData weaponStarData = DataCenter.instance.GetWeaponStarData(weaponDetails.WeaponArchive.WeaponID, true);
        AnalyseUtil.CountEventLevelUpWeapon("升级" + weaponStarData.WeaponBaseData.Name + "_" + weaponStarData.Star);

        // 消费部件
        DataCenter.instance.CostGoods(partItem1.partID, partItem1.partReqAmount, GoodsCostReasons.WeaponLevelUp);
        DataCenter.instance.CostGoods(partItem2.partID, partItem2.partReqAmount, GoodsCostReasons.WeaponLevelUp);
        DataCenter.instance.CostGoods(partItem3.partID, partItem3.partReqAmount, GoodsCostReasons.WeaponLevelUp);
        DataCenter.instance.CostGoods(partItem4.partID, partItem4.partReqAmount, GoodsCostReasons.WeaponLevelUp);
        DataCenter.instance.CostGoods(partItem5.partID, partItem5.partReqAmount, GoodsCostReasons.WeaponLevelUp);

        // 消费金币
        DataCenter.instance.CostGoods("63002", weaponDetails.QueryLevelUpCoin(), GoodsCostReasons.WeaponLevelUp);

        // 更新武器，装备数据
        DataCenter.instance.ChangeStatus();

        // 任务计数
        DataCenter.instance.PlayerArchive.SubmitTaskAddUp("1005", 1);

        // 更新等级
        weaponDetails.WeaponArchive.Level++;

        // 刷新界面
        weaponDetails.RefreshDialog();

        // 更换炮界面也会更改
        DataCenter.instance.ChangeWareHouse(WareHouseChanges.WeaponEquip);
        // Each successful click raises the level by exactly one, for example from 7 to 8.
        // ChangeStatus runs before the level changes, and the warehouse and character info are
        // notified after it.
        DataCenter.instance.ChangeCharInfo();

        weaponDetails.ShowUpEffect();
    }

    /// <summary>
    /// Raises the weapon detail level max button click event.
    /// 一键满级
    /// </summary>
    /// <param name="goWeaponDetailDialog">go weapon detail dialog.</param>
    private void OnWeaponDetailLevelMaxBtnClick(GameObject goWeaponDetailDialog)
    {
        // Kept so that OnPayStateChanged has a dialog to pass on when the payment result arrives
        // later.
        GoDialogPaying = goWeaponDetailDialog;
        // 正在计费过程，不进行计费
        if (AtomAppUtil.Instance.IsPaying)
            return;

        // The ID is saved before CallPay, so payChecker can recognise the result when AtomAppUtil
        // reports it to OnPayStateChanged.
        payChecker.SavePayID("2015");

        // Nothing is upgraded here; the level change waits for a successful pay state for this ID.
        AtomAppUtil.Instance.CallPay("2015");
    }

    /// <summary>
    /// Levels the max by diamond.
    /// 钻石一键满级
    /// </summary>
    /// <param name="goWeaponDetailDialog">go weapon detail dialog.</param>
    private void LevelMaxByDiamond(GameObject goWeaponDetailDialog)
    {
        WeaponUpDialog weaponDetails = goDialogWeaponUp.GetComponent<WeaponUpDialog>();

        // Unlike the coin path, the level is set straight to the max level for the current star
        // instead of rising by one. For example, level 3 at a star whose max is 20 becomes 20, for
        // a single charge of QueryLevelUpMaxDiamond.
        if (DataCenter.instance.PlayerArchive.Diamond >= weaponDetails.QueryLevelUpMaxDiamond())
        {
            WeaponStarData weaponStarData = DataCenter.instance.GetWeaponStarData(weaponDetails.WeaponArchive.WeaponID, true);
            AnalyseUtil.CountEventLevelUpWeapon("一键升级" + weaponStarData.WeaponBaseData.Name + "_" + weaponStarData.Star);

            // 消费钻石
            DataCenter.instance.CostGoods("63003", weaponDetails.QueryLevelUpMaxDiamond(), GoodsCostReasons.WeaponLevelUp);

            // 更新武器，装备数据
            DataCenter.instance.ChangeStatus();

            // 任务计数
            DataCenter.instance.PlayerArchive.SubmitTaskAddUp("1005", 1);

            // 更新等级
            weaponDetails.WeaponArchive.Level = WeaponQuality.QueryMaxLevel(weaponDetails.QueryWeaponStar().Star);

            // 刷新界面
            weaponDetails.RefreshDialog();
            // 更换炮界面也会更改
            DataCenter.instance.ChangeWareHouse(WareHouseChanges.WeaponEquip);
            DataCenter.instance.ChangeCharInfo();

            weaponDetails.ShowUpEffect();
        }
        else
        {
            entryController.ShowConfirmPayDialog(PayData.PayCategory.Diamond, string.Empty, "升级失败，钻石不足！");
        }
    }

    /// <summary>
    /// Levels the max by cash.
    /// 现金一键满级
    /// </summary>
    /// <param name="goWeaponDetailDialog">go weapon detail dialog.</param>
    private void LevelMaxByCash(GameObject goWeaponDetailDialog)
    {
        // Reached from OnPayStateChanged after payChecker confirms success, so it spends no
        // in-game currency and checks no balance; the caller adds the paid goods afterwards.
        WeaponUpDialog weaponDetails = goDialogWeaponUp.GetComponent<WeaponUpDialog>();

        WeaponStarData weaponStarData = DataCenter.instance.GetWeaponStarData(weaponDetails.WeaponArchive.WeaponID, true);
        AnalyseUtil.CountEventLevelUpWeapon("一键升级" + weaponStarData.WeaponBaseData.Name + "_" + weaponStarData.Star);

        // 任务计数
        DataCenter.instance.PlayerArchive.SubmitTaskAddUp("1005", 1);

        // 更新等级
        weaponDetails.WeaponArchive.Level = WeaponQuality.QueryMaxLevel(weaponDetails.QueryWeaponStar().Star);

        // 刷新界面
        weaponDetails.RefreshDialog();
        // 更换炮界面也会更改
        DataCenter.instance.ChangeWareHouse(WareHouseChanges.WeaponEquip);
        DataCenter.instance.ChangeCharInfo();

        weaponDetails.ShowUpEffect();
    }

    /// <summary>
    /// Raises the weapon detail star up coin button click event.
    /// 金币进阶
    /// </summary>
    /// <param name="goWeaponDetailDialog">go weapon detail dialog.</param>
    private void OnWeaponDetailStarUpCoinBtnClick(GameObject goWeaponDetailDialog)
    {
        // The order matters: coins and materials are checked, the star-up is attempted, and only
        // if WeaponStarUp returns true are materials and coins taken. A weapon already at its top
        // star therefore costs nothing.
        WeaponUpDialog weaponDetails = goDialogWeaponUp.GetComponent<WeaponUpDialog>();

        // 检查金币数量是否足够
        if (DataCenter.instance.PlayerArchive.Coin < weaponDetails.QueryStarUpCoin())
        {
            entryController.ShowConfirmPayDialog(PayData.PayCategory.Coin, string.Empty, "进阶失败，金币不足！");
            return;
        }

        // 检查材料
        if (!weaponDetails.IsMaterialFull())
        {
            entryController.ShowConfirmDialog("进阶失败，枪支材料不足！");
            return;
        }

        // 升级
        var starUpCoin = weaponDetails.QueryStarUpCoin();
        // starUpCoin is read before this call, so the charge uses the pre-star-up cost even if
        // WeaponStarUp changes what QueryStarUpCoin returns.
        if (!DataCenter.instance.WeaponStarUp(weaponDetails.WeaponArchive))
        {
            entryController.ShowConfirmDialog("进阶失败，武器已经是最高阶！");
            return;
        }

        // 扣除材料
        weaponDetails.CostMaterials();

        // 扣除进阶所需金币
        DataCenter.instance.CostGoods("63002", starUpCoin, GoodsCostReasons.WeaponStarUp);

        // 更新武器，装备数据
        DataCenter.instance.ChangeStatus();

        // Looked up after the star-up, so the analytics event reports the new star.
        WeaponStarData weaponStarData = DataCenter.instance.GetWeaponStarData(weaponDetails.WeaponArchive.WeaponID, true);
        AnalyseUtil.CountEventStarUpWeapon("进阶" + weaponStarData.WeaponBaseData.Name + "_" + weaponStarData.Star);

        // The success dialog receives the updated archive before EnterShow.
        weaponDetails.starUpSucDailog.toArchiveData = weaponDetails.WeaponArchive;
        weaponDetails.starUpSucDailog.EnterShow();
        // 刷新界面
        weaponDetails.RefreshDialog();
        // 更换炮界面也会更改
        DataCenter.instance.ChangeWareHouse(WareHouseChanges.WeaponAddRemove);
        // Star-up reports WareHouseChanges.WeaponAddRemove, where the level changes report
        // WeaponEquip.
        DataCenter.instance.ChangeCharInfo();
    }

    /// <summary>
    /// Raises the weapon detail star up diamond button click event.
    /// 钻石进阶
    /// </summary>
    /// <param name="goWeaponDetailDialog">go weapon detail dialog.</param>
    private void OnWeaponDetailStarUpDiamondBtnClick(GameObject goWeaponDetailDialog)
    {
        // Follows the same order as the coin star-up but has no material check or material cost.
        // The diamond amount is read before WeaponStarUp for the same reason as the coin amount.
        WeaponUpDialog weaponDetails = goDialogWeaponUp.GetComponent<WeaponUpDialog>();

        // 检查钻石数量是否足够
        if (DataCenter.instance.PlayerArchive.Diamond < weaponDetails.QueryStarUpDiamond())
        {
            entryController.ShowConfirmPayDialog(PayData.PayCategory.Diamond, string.Empty, "进阶失败，钻石不足！");
            return;
        }

        // 升级
        var starUpDiamond = weaponDetails.QueryStarUpDiamond();
        if (!DataCenter.instance.WeaponStarUp(weaponDetails.WeaponArchive))
        {
            entryController.ShowConfirmDialog("进阶失败，武器已经是最高阶！");
            return;
        }

        // 扣除进阶所需钻石
        DataCenter.instance.CostGoods("63003", starUpDiamond, GoodsCostReasons.WeaponStarUp);

        // 更新武器，装备数据
        DataCenter.instance.ChangeStatus();

        WeaponStarData weaponStarData = DataCenter.instance.GetWeaponStarData(weaponDetails.WeaponArchive.WeaponID, true);
        AnalyseUtil.CountEventStarUpWeapon("一键进阶" + weaponStarData.WeaponBaseData.Name + "_" + weaponStarData.Star);

        weaponDetails.starUpSucDailog.toArchiveData = weaponDetails.WeaponArchive;
        weaponDetails.starUpSucDailog.EnterShow();
        // 刷新界面
        weaponDetails.RefreshDialog();
        // 更换炮界面也会更改
        DataCenter.instance.ChangeWareHouse(WareHouseChanges.WeaponAddRemove);
        DataCenter.instance.ChangeCharInfo();
    }

    /// <summary>
    /// Raises the weapon detail close button click event.
    /// 关闭炮窗口
    /// </summary>
    /// <param name="go">Go.</param>
    private void OnWeaponDetailCloseBtnClick(GameObject go)
    {
        // Hides the shade panel only; the enhance dialog's own active state is left as it is.
        goDialogPanel.SetActive(false);
    }

    /// <summary>
    /// Raises the weapon detail go button click event.
    /// 武器内零件快捷转关按钮
    /// </summary>
    /// <param name="goItem">go item.</param>
    private void OnWeaponDetailGoBtnClick(GameObject goItem)
    {
        // The part dialog replaces the enhance dialog instead of stacking on it;
        // OnGoLevelCloseBtnClick brings the enhance dialog back.
        goDialogPanel.SetActive(true);
        goDialogWeaponUp.SetActive(false);

        WeaponPartUpItem partItem = goItem.GetComponent<WeaponPartUpItem>();
        WeaponPartLevelDialog partLevelDialog = goDialogPartGoLevel.GetComponent<WeaponPartLevelDialog>();
        partLevelDialog.OnGoLevelBtnClick = OnGoLevelBtnClick;
        partLevelDialog.OnCloseBtnClick = OnGoLevelCloseBtnClick;
        // Passes in the part ID of the clicked WeaponPartUpItem, so the dialog knows which part it
        // is for.
        partLevelDialog.PartID = partItem.partID;
        partLevelDialog.ShowDialog();
    }

    /// <summary>
    /// Raises the go level button click event.
    /// 零件GO界面转关按钮
    /// </summary>
    /// <param name="goItem">go item.</param>
    private void OnGoLevelBtnClick(GameObject goItem)
    {
        // The clicked object must carry a WeaponPartLevelItem. Its level data is saved as the
        // default normal level before the panel switches to level select.
        goDialogPanel.SetActive(false);
        WeaponPartLevelItem partItem = goItem.GetComponent<WeaponPartLevelItem>();

        // 保存当前进入的关卡
        DataCenter.instance.SaveDefaultLevelNormal(partItem.ProduceLevelData);

        // 切换至选关界面
        entryController.ShowNextPanel(PanelStack.LevelSelect);
    }

    /// <summary>
    /// Raises the weapon detail go level close button click event.
    /// 零件GO界面关闭按钮
    /// </summary>
    /// <param name="go">Go.</param>
    private void OnGoLevelCloseBtnClick(GameObject go)
    {
        // Restores the state that ShowWeaponEnhance set: shade panel and enhance dialog on, part
        // dialog off.
        goDialogPanel.SetActive(true);
        goDialogWeaponUp.SetActive(true);
        goDialogPartGoLevel.SetActive(false);
    }

    #endregion

    private void OnPayStateChanged(string payID, PayStates state)
    {
        // Returns early for other pay IDs and for any state that MatchPayIDAndSuc rejects, so only
        // a matching successful payment changes anything here.
        if (!payChecker.MatchPayIDAndSuc(payID, state))
            return;

        // 计费成功，一键满级
        LevelMaxByCash(GoDialogPaying);
      
        // The weapon is raised to its max level first; then the goods tied to this pay ID are
        // granted and the pay history is updated.
        DataCenter.instance.AddGoodsByPayID(payID, GoodsReasons.CostCashOneKeyMax);

        // 更新统计信息
        SmartPosterItem.UpdatePayHistory(payID);
    }
}
