/*
 * The hot-sell tab, which shows one discounted weapon and a countdown until the offer rolls over.
 * A repeating RefreshTime call, started in Awake, compares the current time with HotSellReadyTime
 * in the player archive. Once 24 hours have passed, it bumps HotSellCount, restarts the countdown
 * and reloads the weapon cell. The buy click charges the shop price scaled by the hot-sell
 * discount through the panel's BuyGoods.
 */
using UnityEngine;

/// <summary>
/// 商店热卖区
/// </summary>
public class ShopHotSell : ShopCategoryBase
{
    /// <summary>
    /// 倒计时持续刷新时间
    /// </summary>
    private int timeJumpInterval = 1;
    /// <summary>
    /// 武器刷新时间间隔
    /// </summary>
    private int weaponJumpInterval = 24 * 60 * 60;

    public WeaponGridItem weaponItem;

    public UILabel coolDownLabel;

    public GameObject goWeaponDetail;

    public UILabel labelBuy;

    public ShopHotSell()
    {

    }

    public override void Awake()
    {
        base.Awake();

        // The first tick runs almost at once (0.001 s), then repeats every timeJumpInterval
        // seconds.
        InvokeRepeating("RefreshTime", 0.001f, timeJumpInterval);
    }

    private void Start()
    {
        Refresh();
    }

    private void Update()
    {
    }

    private void OnDestroy()
    {

    }

    #region Public Functions

    public override void EnterShow()
    {
        base.EnterShow();
        Refresh();
    }

    public void LoadDatas()
    {
        Refresh();
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// 刷新时间
    /// </summary>
    private void RefreshTime()
    {
        int leftSec = 0;
        if (IsTimeOut(out leftSec)) {
            Debug.Log("倒计时结束，更换武器！");

            // The rollover is written to the archive first, so the countdown restarts from now
            // before the weapon cell is reloaded.
            DataCenter.instance.PlayerArchive.RoleData.HotSellCount++;
            DataCenter.instance.PlayerArchive.RoleData.HotSellReadyTime = DataCenter.SecondsSince();

            // After a rollover the label shows the full 86400 seconds.
            leftSec = weaponJumpInterval;

            RefreshWeapon();
        }

        coolDownLabel.text = "折扣结束倒计时: " + ExtensionHelper.FormatSecondsHMS(leftSec);
    }

    /// <summary>
    /// 刷新武器
    /// </summary>
    private void RefreshWeapon()
    {
        HotSellData hotSellData = DataCenter.instance.GetDefaultHotSellData();
        WeaponStarData weaponStarData = DataCenter.instance.GetWeaponStarData(hotSellData.PropID, true);
        weaponItem.weaponStarData = weaponStarData;
        // Plain assignment, not +=, so repeated refreshes leave exactly one handler on each
        // delegate.
        weaponItem.OnBuyBtnClick = OnWeaponBuyBtnClick;
        weaponItem.OnDetailBtnClick = OnWeaponDetailBtnClick;
        weaponItem.RefreshInHotSell(hotSellData.Discount);
    }

    /// <summary>
    /// 刷新按钮
    /// </summary>
    private void RefreshBtn()
    {
        CloudTriggerData cloudData = CloudUtil.instance.GetDefaultTriggerData();
        labelBuy.text = cloudData.GetBtnTextHotSellBuy();
    }

    private void Refresh()
    {
        RefreshTime();
        RefreshWeapon();
        RefreshBtn();
    }

    /// <summary>
    /// 是否时间结束（时间结束会刷新武器）
    /// </summary>
    /// <returns></returns>
    private bool IsTimeOut(out int leftSec)
    {
        // Example: a ready time of 1000 and a now of 50000 give 49000 elapsed seconds, so leftSec
        // is 86400 - 49000 = 37400 and the method returns false. At 87400 or later it returns true
        // with leftSec 0. A stored value of 0 or less is replaced by now, which starts a full
        // 24-hour countdown.
        int coolDownBeginTime = DataCenter.instance.PlayerArchive.RoleData.HotSellReadyTime;
        if (coolDownBeginTime <= 0) {
            //如果是脏数据初始化之
            DataCenter.instance.PlayerArchive.RoleData.HotSellReadyTime = DataCenter.SecondsSince();
            coolDownBeginTime = DataCenter.instance.PlayerArchive.RoleData.HotSellReadyTime;
        }
        int now = DataCenter.SecondsSince();

        int elapsedSec = now - coolDownBeginTime;
        if (elapsedSec >= weaponJumpInterval) {
            leftSec = 0;
            return true;
        }

        leftSec = weaponJumpInterval - elapsedSec;
        return false;
    }

    #endregion

    #region Ui Click

    private void OnWeaponBuyBtnClick(GameObject goWeaponGridItem)
    {
        // The WeaponGridItem is looked up on the given object or one of its parents.
        WeaponGridItem weaponGridItem = goWeaponGridItem.GetComponentInParent<WeaponGridItem>();
        WeaponStarData weaponStarData = weaponGridItem.weaponStarData;
        ShopWeaponData weaponData = DataCenter.instance.GetShopWeapon(weaponStarData.WeaponID, true);

        HotSellData hotSellData = DataCenter.instance.GetDefaultHotSellData();
        // The discount multiplies the shop price and the result is floored, e.g. 999 x 0.75 =
        // 749.25 becomes 749.
        int price = Mathf.FloorToInt(weaponData.Price * hotSellData.Discount);

        EntryController.panelShop.BuyGoods (weaponData.PriceType, price,
            EquipConfirmDialog.EquipTypes.EquipWeapon, weaponStarData.WeaponID, 1);
    }


    private void OnWeaponDetailBtnClick(GameObject goWeaponGridItem)
    {
        WeaponGridItem weaponGridItem = goWeaponGridItem.GetComponent<WeaponGridItem>();
        WeaponShopDialog weaponDetailDialog = goWeaponDetail.GetComponent<WeaponShopDialog>();
        weaponDetailDialog.OnCloseBtnClick = OnWeaponDetailCloseBtnClick;
        weaponDetailDialog.weaponStarData = weaponGridItem.weaponStarData;
        weaponDetailDialog.ShowDialog();
    }

    private void OnWeaponDetailCloseBtnClick(GameObject goWeaponDetailDialog)
    {
        goWeaponDetailDialog.SetActive(false);
    }

    #endregion

}
