/*
 * The magic-crystal tab, whose items are bought for cash through the AtomAppUtil pay call. Each
 * item's price, title and amount come from DataCenter pay data and are reloaded on entry and on
 * DataCenter's pay-data event. A purchase records its pay id in a PayChecker, and goods are
 * granted only when a pay-state callback passes that checker.
 */
using UnityEngine;

/// <summary>
/// 商城魔晶
/// </summary>
public class ShopMagic : ShopCategoryBase
{
    /// <summary>
    /// 购买道具容器
    /// </summary>
    public GameObject goGontainerBuyItems;

    private PayChecker payChecker = new PayChecker();   //支付校验

    public ShopMagic()
    {

    }

    public override void Awake()
    {
        base.Awake();

        DataCenter.instance.OnPayChanged += OnPayDataChanged;
    }

    private void Start()
    {
        // Pay-data changes are subscribed in Awake, but pay-state changes only here in Start;
        // OnDestroy removes both.
        AtomAppUtil.Instance.OnPayStateChanged += OnPayStateChanged;

        // Handlers are attached once, to the items of the tab whether it is shown yet or not.
        BuyDiamondItem[] buyDiamondItems = goGontainerBuyItems.GetComponentsInChildren<BuyDiamondItem>(true);
        foreach (BuyDiamondItem buyDiamondItem in buyDiamondItems) {
            buyDiamondItem.OnBuyBtnClick = OnBuyBtnClick;
        }

        RefreshItems();
    }

    private void Update()
    {

    }

    private void OnDestroy()
    {
        DataCenter.instance.OnPayChanged -= OnPayDataChanged;
        AtomAppUtil.Instance.OnPayStateChanged -= OnPayStateChanged;
    }

    #region Public Functions

    public override void EnterShow()
    {
        base.EnterShow();
        RefreshItems();
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// 刷新物品
    /// </summary>
    private void RefreshItems()
    {
        // Without the includeInactive flag used in Start, only items active at that moment are
        // refreshed.
        BuyDiamondItem[] buyDiamondItems = goGontainerBuyItems.GetComponentsInChildren<BuyDiamondItem>();
        foreach (BuyDiamondItem buyDiamondItem in buyDiamondItems) {
            //加载价钱
            PayData payData = DataCenter.instance.GetPayData(buyDiamondItem.payID);

            // The price is divided by 100 for display, so 600 is shown as 6; the SP channel uses a
            // different suffix.
            if (DataCenter.IsChannelSP) {
                //sp特殊用语
                buyDiamondItem.SetPrice((payData.Price / 100f) + "元购买");
            }
            else {
                buyDiamondItem.SetPrice((payData.Price / 100f) + "元");
            }

            buyDiamondItem.SetTitle(payData.Name);
            //加载数量
            buyDiamondItem.SetAmount("x" + payData.Amount1);
        }
    }

    #endregion

    #region Ui Click

    /// <summary>
    /// 按下购买按钮
    /// </summary>
    private void OnBuyBtnClick(GameObject goBuyDiamondItem)
    {
        // A click while a payment is still in progress is ignored.
        if (AtomAppUtil.Instance.IsPaying) {
            return;
        }

        BuyDiamondItem buyDiamondItem = goBuyDiamondItem.GetComponent<BuyDiamondItem>();
        // The id is saved before CallPay so the state callback can be matched to this request.
        payChecker.SavePayID(buyDiamondItem.payID);

        AtomAppUtil.Instance.CallPay(buyDiamondItem.payID);
    }

    #endregion

    #region DataChange

    private void OnPayDataChanged()
    {
        RefreshItems();
    }

    #endregion

    #region Pay State

    private void OnPayStateChanged(string payID, PayStates state)
    {
        // Callbacks that PayChecker.MatchPayIDAndSuc does not accept grant nothing.
        if (!payChecker.MatchPayIDAndSuc(payID, state)) {
            return;
        }

        EntryController.ShowConfirmDialog(string.Empty, "恭喜！道具获取成功！");
        DataCenter.instance.AddGoodsByPayID(payID, GoodsReasons.CostCashBuyMagic);
        SmartPosterItem.UpdatePayHistory(payID);
    }

    #endregion

}
