/*
 * Drives the diamond shop panel. Month-card and diamond items pass their clicks here, and a click
 * starts a payment for that item's payID unless one is already running. Pay data and pack changes
 * from DataCenter rebuild prices, titles and month-card visibility. A pay-state callback accepted
 * by this panel's checker shows a confirmation, grants goods and records purchase history. The
 * DataCenter and pay-state subscriptions are removed in OnDestroy.
 */
using UnityEngine;

public class PanelBuyDiamond:MonoBehaviour
{
    private EntryUIController entryController;

    public GameObject backBtn;

    public GameObject goMonthCardBuyItem;

    public GameObject goMonthCardLeft;

    public UILabel monthCardLeftLabel;

    public GameObject goGridBuyItems;

    public GameObject goNewbiePosterBtn;

    public GameObject goSuperPosterBtn;

    private PayChecker payChecker = new PayChecker();

    void Awake()
    {
        entryController = this.GetComponent<EntryUIController>();
        
        // Refresh runs only from these two handlers; EnterShow does not call it, so texts stay as
        // last set until DataCenter raises one of the events.
        DataCenter.instance.OnPayPackChanged += OnPayPackChanged;
        DataCenter.instance.OnPayChanged += OnPayDataChanged;
    }

    void Start()
    {
        UIEventListener.Get(backBtn).onClick += OnBackClick;

        BuyDiamondItem[] items = QueryMonthCardItems();
        foreach (BuyDiamondItem item in items)
        {
            item.OnBuyBtnClick += OnBuyBtnClick;
        }

        BuyDiamondItem[] buyItems = QueryDiamondItems();
        foreach (BuyDiamondItem item in buyItems)
        {
            item.OnBuyBtnClick += OnBuyBtnClick;
        }

        UIEventListener.Get(goNewbiePosterBtn).onClick += OnNewbiePosterClick;
        UIEventListener.Get(goSuperPosterBtn).onClick += OnSuperPosterClick;

        AtomAppUtil.Instance.OnPayStateChanged += OnPayStateChanged;
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        DataCenter.instance.OnPayPackChanged -= OnPayPackChanged;
        DataCenter.instance.OnPayChanged -= OnPayDataChanged;
        AtomAppUtil.Instance.OnPayStateChanged -= OnPayStateChanged;
    }

    public void EnterShow()
    {
        entryController.goPanelBuyDiamond.SetActive(true);
    }
    
    private BuyDiamondItem[] QueryMonthCardItems()
    {
        // GetComponents on the single month-card object, so each BuyDiamondItem component on it
        // becomes a buy item.
        return goMonthCardBuyItem.GetComponents<BuyDiamondItem>();
    }

    private BuyDiamondItem[] QueryDiamondItems()
    {
        // Inactive items too: Start and the data events run while the panel is still hidden.
        return goGridBuyItems.GetComponentsInChildren<BuyDiamondItem>(true);
    }

    void OnBackClick(GameObject go)
    {
        entryController.BackPrevPanel();
    }

    void OnBuyBtnClick(GameObject goBuyDiamondItem)
    {
        // Ignores clicks while a payment is in progress, so one pay ID is saved and charged at a
        // time.
        if (AtomAppUtil.Instance.IsPaying)
        {
            return;
        }

        BuyDiamondItem item = goBuyDiamondItem.GetComponent<BuyDiamondItem>();

        // 即将支付时保存缓存的购买项
        this.payChecker.SavePayID(item.payID);

        // SavePayID comes before CallPay so the ID is already stored when OnPayStateChanged asks
        // the checker about it.
        AtomAppUtil.Instance.CallPay(item.payID);
    }

    void OnNewbiePosterClick(GameObject go)
    {
        GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S54_PayID10_Newbie, true);
    }

    void OnSuperPosterClick(GameObject go)
    {
        GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S55_PayID11_Super, true);
    }

    private void OnPayDataChanged()
    {
        Refresh();
    }
    
    private void OnPayPackChanged()
    {
        Refresh();
    }
    
    private void Refresh()
    {
        RefreshPosterBtn();
        RefreshBuyMonthCard();
        RefreshBuyDiamond();
    }

    private void RefreshPosterBtn()
    {
        // Both poster buttons are hidden on every refresh, whatever the data.
        goNewbiePosterBtn.SetActive(false);
        goSuperPosterBtn.SetActive(false);
    }

    private void RefreshBuyMonthCard()
    {
        int monthDay = DataCenter.instance.PlayerArchive.RoleMonthCardData.MonthDayLeft();
        // A positive day count shows the days left and hides the buy item; for example, 12 gives
        // "12天". Zero or a negative count shows the buy item with its price instead.
        if (monthDay > 0)
        {
            goMonthCardLeft.SetActive(true);
            goMonthCardBuyItem.SetActive(false);
            monthCardLeftLabel.text =  monthDay + "天";
        }
        else
        {
            goMonthCardBuyItem.SetActive(true);
            goMonthCardLeft.SetActive(false);

            BuyDiamondItem[] items = QueryMonthCardItems();
            foreach (BuyDiamondItem item in items)
            { 
                PayData data = DataCenter.instance.GetPayData(item.payID);

                if (DataCenter.IsChannelSP)
                {
                    // Price is divided by 100 for display. For example, 600 becomes 6 and reads
                    // "6元购买" on the SP channel or "6元" otherwise; 650 reads as 6.5.
                    item.SetPrice(data.Price / 100f + "元购买");
                }
                else
                {
                    item.SetPrice(data.Price / 100f + "元");
                }
                item.SetTitle(data.Name);
            }
        }
    }

    private void RefreshBuyDiamond()
    {
        BuyDiamondItem[] buyItems = QueryDiamondItems();
        foreach (BuyDiamondItem item in buyItems)
        {
            PayData data = DataCenter.instance.GetPayData(item.payID);
            if(DataCenter.IsChannelSP)
            {
                item.SetPrice(data.Price / 100f + "元购买");
            }
            else
            {
                item.SetPrice(data.Price / 100f + "元");
            }
            item.SetTitle(data.Name);
            // For example, an Amount1 of 500 shows "x500".
            item.SetAmount("x" + data.Amount1);
        }
    }

    private void OnPayStateChanged(string payID, PayStates state)
    {
        // Returns early unless payChecker accepts this ID and state; this is the checker filled by
        // OnBuyBtnClick, and each SmartPosterItem holds its own.
        if (!this.payChecker.MatchPayIDAndSuc(payID, state))
        {
            return;
        }
        switch (payID)
        { 
            // 月卡
            case "2007":
                entryController.ShowConfirmDialog("恭喜！月卡获取成功！请到任务列表中获取今日奖励！");
                break;

            // 其他
            default:
                entryController.ShowConfirmDialog("恭喜！道具获取成功！");
                break;
        }
        // Goods are granted after the dialog is requested, then history is recorded; for the month
        // card that also calls BuyMonthCard.
        DataCenter.instance.AddGoodsByPayID(payID, GoodsReasons.CostCashBuyDiamond);

        SmartPosterItem.UpdatePayHistory(payID);
    }
}
