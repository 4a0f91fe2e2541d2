/*
 * Drives the revive prompt shown when the player dies, with a five-second countdown that ends in a
 * failed revive. OK first spends a VIP free revive for the current game mode if one is enabled.
 * Otherwise it spends revive items from the bag, at a cost that rises with each paid revive. If
 * the player has too few items, it opens a purchase dialog whose result arrives through
 * AtomAppUtil.OnPayStateChanged. Success and failure both go through ReviveDone. Labels and the
 * free or charge button panel are refreshed on DataCenter battle UI change events.
 */
using UnityEngine;

public class PanelBattleRevive : MonoBehaviour 
{
    public delegate void ReviveDoneDelegate(bool succ);
    /// <summary>
    /// Raised at the end of ReviveDone with whether the player came back. It may be left null.
    /// </summary>
    public ReviveDoneDelegate OnReviveDone;

    public GameObject goPanelBattleRevive;
    public GameObject goReviveVip;
    public UILabel reviveFreeLabel;
    public GameObject goReviveCommon;
    public UILabel reviveCostLabel;
    public UILabel reviveHasLabel;
    public UILabel timerLabel;

    public GameObject goCloseBtn;
    public GameObject goCloseBtn2;
    public GameObject goOkBtnCharge;
    public GameObject goOkBtnFree;
	public GameObject goFreeReviveBtnPanel;
	public GameObject goChargeReviveBtnPanel;

    private BattleUIController battleController;
    private bool runTimer;
    /// <summary>
    /// Seconds left on the countdown. StartTimer sets it back to 5 on each show.
    /// </summary>
    private float leftTime = 5.0f;

	/// <summary>
	/// Counts the revives paid with bag items during this component's lifetime. QueryReviveCost
	/// turns it into the next price.
	/// </summary>
	private int reviveTimes;

    void Awake()
    {
        battleController = GetComponent<BattleUIController>();
        if (goPanelBattleRevive == null)
        {
            Debug.Log("Missing goPanelBattleRevive error!");
        }
        UIEventListener.Get(goCloseBtn).onClick += this.OnCloseBtnClick;
        UIEventListener.Get(goCloseBtn2).onClick += this.OnCloseBtnClick;
        UIEventListener.Get(goOkBtnCharge).onClick += this.OnOkBtnClick;
        UIEventListener.Get(goOkBtnFree).onClick += this.OnOkBtnClick;
        DataCenter.instance.OnBattleUIChanged += this.OnBattleUIChanged;
    }

    /// <summary>
    /// Holds the pay ID of the purchase started here, so OnPayStateChanged can ignore results for
    /// other purchases.
    /// </summary>
    PayChecker payChecker = new PayChecker();

    // Use this for initialization
    void Start () 
	{
        AtomAppUtil.Instance.OnPayStateChanged += this.OnPayStateChanged;
    }

    // Update is called once per frame
    void Update () 
	{
        if (!runTimer)
        {
            return;
        }
        leftTime -= Time.deltaTime;
        // The {0:0} format rounds to whole seconds; for example, 4.6 seconds left shows as 5.
        timerLabel.text = string.Format("{0:0}", leftTime);
        if (leftTime <= 0)
        {
            StopTimer();
            ReviveDone(false);
       }
    }
    
    void OnDestroy()
    {
        DataCenter.instance.OnBattleUIChanged -= this.OnBattleUIChanged;
        AtomAppUtil.Instance.OnPayStateChanged -= this.OnPayStateChanged;
    }

    public void EnterShow()
    {
        StartTimer();
        UpdateOKBtn();
    }

    private void UpdateOKBtn()
    {
		// The free panel appears if the player has VIP free revives left for this mode or holds at
		// least one revive item. Otherwise the charge panel appears.
		if (QueryLeftAmount() > 0 || DataCenter.instance.PlayerArchive.Revive > 0)
        {
			goFreeReviveBtnPanel.SetActive(true);
			goChargeReviveBtnPanel.SetActive(false);
        }
        else
		{
			goFreeReviveBtnPanel.SetActive(false);
			goChargeReviveBtnPanel.SetActive(true);
		}
    }

    private void StartTimer()
    {
        leftTime = 5;
        runTimer = true;
        timerLabel.text = string.Format("{0:0}", leftTime);
        timerLabel.gameObject.SetActive(true);
    }

    private void StopTimer()
    {
        leftTime = 0;
        runTimer = false;
        timerLabel.gameObject.SetActive(false);
    }

    private void ReviveDone(bool succ)
    {
        goPanelBattleRevive.SetActive(false);
        if (succ)
        {
            RolePlayer player = BattleUIController.instance.GetRolePlayer();
            player.Birth();
            battleController.ShowNormalPanel();
        }
        else
        {
            battleController.ShowFailPanel();
        }

        if (OnReviveDone != null)
        {
            OnReviveDone(succ);
        }
    }

    private void OnCloseBtnClick(GameObject go)
    {
		AnalyseUtil.CountEventRevive("复活取消次数");

        StopTimer();
        ReviveDone(false);
    }

    private void OnOkBtnClick(GameObject go)
    {
        StopTimer();

		//免费 vip剩余 和使用背包复活防 无复活使用要审核弹窗显示
		if (this.IsFreeReviveEnable())
		{
			AnalyseUtil.CountEventRevive("复活免费使用次数");//只增加次数
            this.CostFreeRevive();
            ReviveDone(true);
		}
        else
		{
            int amount = DataCenter.instance.PlayerArchive.Revive;
            int cost = this.QueryReviveCost();
			// When bag items cover the cost, reviveTimes rises before the items are spent, so the
			// next revive is priced higher.
			if (amount >= cost)
			{
				//计费点免费
				AnalyseUtil.CountEventRevive("复活币使用次数");
                this.reviveTimes++;
                DataCenter.instance.CostGoods("62002", cost, GoodsCostReasons.Battle);
				this.ReviveDone(true);
			}
			else
			{
                AnalyseUtil.CountEventRevive("复活弹窗出现次数");
                goPanelBattleRevive.SetActive(false);
                battleController.reviveDialog.OnOkBtnClick = this.OnBuyOkBtnClick;
                battleController.reviveDialog.OnCloseBtnClick = this.OnBuyCancelBtnClick;
                battleController.reviveDialog.IsBuyBtn = true;
                PayData payData = DataCenter.instance.GetPayData("2009");
                // The price is stored in hundredths; for example, 600 is shown as 6.
                float price = payData.Price / 100.0f;
                // The revive panel is hidden while the purchase dialog is up. The countdown was
                // already stopped at the top of this method.
                battleController.reviveDialog.EnterShow(string.Empty, payData.Desc +" 仅需"+price+"元，是否复活！");
			}
		}
    }

    private void OnBuyOkBtnClick(GameObject go)
    {
        // A click while a payment is still in progress is ignored.
        if (AtomAppUtil.Instance.IsPaying)
        {
            return;
        }
		AnalyseUtil.CountEventRevive("复活弹窗确定次数");

        payChecker.SavePayID("2009");
        AtomAppUtil.Instance.CallPay("2009");
    }

    private void OnBuyCancelBtnClick(GameObject go)
    {
        this.PayCancel();
    }

    private void PayCancel()
    {
		AnalyseUtil.CountEventRevive("复活弹窗取消次数");
        ReviveDone(false);
    }

    private void OnPayStateChanged(string payID, PayStates state)
    {
        // Results for other pay IDs are ignored. A matching result clears the saved ID, so the
        // same purchase is handled only once.
        if (!payChecker.MatchPayID(payID))
        {
            return;
        }
        payChecker.ResetPayID();

        if (state != PayStates.Succ)
        {
            PayCancel();
            return;
        }

        // On success, the purchased goods are granted and the revive then proceeds.
        DataCenter.instance.AddGoodsByPayID(payID, GoodsReasons.CostCashRevive);
        SmartPosterItem.UpdatePayHistory(payID);

        AnalyseUtil.CountEventRevive("复活弹窗成功次数");
        battleController.confirmDialog.gameObject.SetActive(false);
        ReviveDone(true);
    }


    private void OnBattleUIChanged(BattleUIChanges changeContent, BattleUIChangeReason reason, int amount)
    {
        switch (changeContent)
        {
            // All and ReviveChange share one refresh. CostFreeRevive raises ReviveChange, so
            // spending a free revive updates these labels and the button panels.
            case BattleUIChanges.All:
            case BattleUIChanges.ReviveChange:
                reviveFreeLabel.text = "" + this.QueryLeftAmount();
                reviveCostLabel.text = "" + this.QueryReviveCost();
                reviveHasLabel.text = "" + DataCenter.instance.PlayerArchive.Revive;
                this.UpdateOKBtn();
                if (this.IsFreeReviveEnable())
                {
                    goReviveVip.SetActive(true);
                    goReviveCommon.SetActive(false);
                }
                else
                {
                    goReviveVip.SetActive(false);
                    goReviveCommon.SetActive(true);
                }
                break;
        }
    }

    private int QueryLeftAmount()
    {
        VipCheckTypes checkType = this.QueryFreeCheckType();
        return VipCenter.instance.QueryLeftAmount(checkType);
    }

    private VipCheckTypes QueryFreeCheckType()
    {
        // Each game mode has its own VIP free-revive check. A mode not listed here falls back to
        // the Normal-mode check.
        VipCheckTypes checkType = VipCheckTypes.FreeRevive1;
        switch (DataCenter.instance.GameMode)
        {
            case BattleGameModes.Normal:
                checkType = VipCheckTypes.FreeRevive1;
                break;
            case BattleGameModes.Dungeon:
                checkType = VipCheckTypes.FreeRevive2;
                break;
            case BattleGameModes.Uncharted:
                checkType = VipCheckTypes.FreeRevive3;
                break;
        }
        return checkType;
    }

    private bool IsFreeReviveEnable()
    {
        VipCheckTypes checkType = this.QueryFreeCheckType();
        return VipCenter.instance.CheckEnable(checkType);
    }

    private void CostFreeRevive()
    {
        VipCheckTypes checkType = this.QueryFreeCheckType();
        VipCenter.instance.CostEnable(checkType);
        DataCenter.instance.ChangeBattleUI(BattleUIChanges.ReviveChange, BattleUIChangeReason.Cost, 1);
    }

    private int QueryReviveCost()
    {
        // The cost climbs 1, 3, 5 and 7 for the first four paid revives, then stays at 9. For
        // example, after two paid revives reviveTimes is 2, so the next revive costs 5.
        int cost = 1;
        switch (this.reviveTimes)
        {
            case 0:
                cost = 1;
                break;
            case 1:
                cost = 3;
                break;
            case 2:
                cost = 5;
                break;
            case 3:
                cost = 7;
                break;
            default:
                cost = 9;
                break;
        }
        return cost;
    }
}
