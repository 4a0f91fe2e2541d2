/*
 * Shows the player's energy, coin and diamond totals, regenerates energy over time and sells
 * energy or coins for diamonds. Awake subscribes OnStatusChanged to the data center, and that
 * handler rewrites the three labels and sets refreshEnergy whenever energy is below the role's
 * maximum. Start wires the click and dialog handlers, fills both dialog texts from the fixed
 * prices, and schedules UpdateEnergyArchive every 30 seconds. Each regeneration tick and each
 * successful purchase writes to the player archive and then calls DataCenter.ChangeStatus.
 */
using UnityEngine;

public class PanelStatus : MonoBehaviour
{
    public GameObject goEnergy;
    public UILabel energyLabel;
    public ConfirmDialog energyDialog;
    public UILabel energyTimeLabel;
    public UIProgressBar energyTimeProgress;

    public GameObject goCoin;
    public UILabel coinLabel;
    public BuyCoinDialog coinDialog;

    public GameObject goDiamond;
    public UILabel diamondLabel;

    /// <summary>
    /// Fixed prices: 500 diamonds buy 120 energy, and 100 diamonds buy 5000 coins; Start builds the
    /// dialog texts from these same values, so the texts follow any change to them.
    /// </summary>
    private int CostDiamondEnergy { get { return 500; } }
    private int GainEnergy { get { return 120; } }

    private int CostDiamondCoin { get { return 100; } }
    private int GainCoin { get { return 5000; } }

    private EntryUIController entryController;

    /// <summary>
    /// Set only by OnStatusChanged, and cleared by UpdateEnergyArchive once energy reaches the
    /// maximum; while false, a tick just redraws the full-state timer and does no archive work.
    /// </summary>
    private bool refreshEnergy = false;
    /// <summary>
    /// Seconds between regeneration ticks and UI ticks, passed to InvokeRepeating; the energy timer
    /// label and bar therefore change at most once per archive tick.
    /// </summary>
    private int refreshIntervalArchive = 30;
    private int refreshIntervalUI = 1;

    void Awake() {
        entryController = GetComponent<EntryUIController> ();
        DataCenter.instance.OnStatusChanged += (OnStatusChanged);
    }

    // Use this for initialization
    void Start ()
    {
        UIEventListener.Get(goEnergy).onClick += OnEnergyClick;
        UIEventListener.Get(goCoin).onClick += OnCoinClick;
        UIEventListener.Get(goDiamond).onClick += OnDiamondClick;

        energyDialog.OnOkBtnClick += OnEnergyDialogOkBtnClick;
        energyDialog.OnCloseBtnClick += OnEnergyDialogCloseClick;

        coinDialog.OnOkBtn1Click += OnCoinDialogOkBtn1Click;
        coinDialog.OnOkBtn2Click += OnCoinDialogOkBtn2Click;
        coinDialog.OnCloseBtnClick += OnCoinDialogCloseClick;

        energyDialog.contentLabel.text = "是否花费"+CostDiamondEnergy+"钻石购买"+GainEnergy+"体力?";
        coinDialog.contentLabel.text = "是否花费"+CostDiamondCoin+"钻石购买"+GainCoin+"金币?";

        // The 0.001 s first delay makes the first regeneration tick run almost at once, which
        // catches up energy earned while the game was closed.
        InvokeRepeating ("UpdateEnergyArchive", 0.001f, refreshIntervalArchive);
        InvokeRepeating ("UpdateEnergyUI", 0.001f, refreshIntervalUI);
    }

    void Update()
    {

    }

    /// <summary>
    /// Converts time elapsed since EnergyLastTime into whole energy points and keeps the leftover
    /// seconds. Example with a 300 s interval, last time 1000 and now 1750: 750 s pass, 2 points
    /// are added, 150 s remain, and EnergyLastTime becomes 1600, so those 150 s count toward the
    /// next point. The interval must be positive because it is used as a divisor.
    /// </summary>
    void UpdateEnergyArchive() {
        if (!refreshEnergy) {
            UpdateTimeProgress();
            return;
        }

        PlayerArchive playerArchive = DataCenter.instance.PlayerArchive;
        RoleData roleData = DataCenter.instance.GetDefaultRoleData();
        int energyValue = playerArchive.Energy;
        int energyMax = roleData.Energy;
        if (energyValue >= energyMax)
        {
            refreshEnergy = false;
            UpdateTimeProgress();
            return;
        }

        RoleDataArchive roleDataArchive = DataCenter.instance.PlayerArchive.RoleData;
        int energyLastTime = roleDataArchive.EnergyLastTime;
        int energyIntervalTime = roleDataArchive.EnergyIntervalTime;

        int currTime = DataCenter.SecondsSince();
        // A stored time of zero or less means no timestamp yet; using now gives zero elapsed time,
        // so this tick adds nothing and only stores the timestamp.
        if (energyLastTime <= 0)
        {
            energyLastTime = currTime;
        }
        int spendTime = currTime - energyLastTime;
        int addEnergy = spendTime / energyIntervalTime;
        // Caps the gain at the maximum. Example: 118 of 120 with 5 points due adds only 2, and the
        // timestamp resets to now so no leftover seconds carry over while energy is full.
        if (energyValue + addEnergy >= energyMax)
        {
            addEnergy = energyMax - energyValue;
            energyLastTime = currTime;

            UpdateTimeProgress();
        }
        else
        {
            int remindTime = spendTime % energyIntervalTime;
            energyLastTime = currTime - remindTime;

            UpdateTimeProgress(false, remindTime, energyIntervalTime);
        }

        roleDataArchive.EnergyLastTime = energyLastTime;

        playerArchive.AddEnergy(addEnergy);

        // Lets status listeners, including OnStatusChanged here, redraw the totals and recheck
        // refreshEnergy after the archive changes.
        DataCenter.instance.ChangeStatus();
    }

    void UpdateEnergyUI() {

    }

    /// <summary>
    /// The full state, or a zero elapsed or interval value, clears the label. Otherwise the label
    /// shows whole minutes left. Example: a 300 s interval with 150 s elapsed gives 5 − 2 = 3
    /// minutes, formatted as 180 s, and the bar is 150/300 = 0.5. Minutes are floored separately,
    /// so the label has whole-minute precision.
    /// </summary>
    void UpdateTimeProgress(bool full = true, float remaindSeconds = 0, float intervalSeconds = 0) {
        if (full || remaindSeconds == 0 || intervalSeconds == 0)
        {
            energyTimeLabel.text = string.Empty;
            energyTimeProgress.value = 100;
            return;
        }

        int globalMinutes = Mathf.FloorToInt(intervalSeconds /60f);
        int remindMinutes = Mathf.FloorToInt(remaindSeconds/60f);
        int energyTimeMinutes = globalMinutes - remindMinutes;
        energyTimeLabel.text = ExtensionHelper.FormatSecondsMS(energyTimeMinutes*60);
        energyTimeProgress.value = remaindSeconds/intervalSeconds;
    }

    void OnDestroy() {
        // Pairs with the subscription in Awake so the data center keeps no handler on a destroyed
        // panel.
        DataCenter.instance.OnStatusChanged -= (OnStatusChanged);
    }

    /// <summary>
    /// Runs on every status change, so it is the only place that turns regeneration back on after
    /// energy is spent.
    /// </summary>
    void OnStatusChanged() {
        PlayerArchive playerArchive = DataCenter.instance.PlayerArchive;
        RoleData roleData = DataCenter.instance.GetDefaultRoleData();
        int energyValue = playerArchive.Energy;
        int energyMax = roleData.Energy;
        if (energyValue >= energyMax)
        {
            refreshEnergy = false;
        }
        else
        {
            refreshEnergy = true;
        }

        energyLabel.text = energyValue+"/"+energyMax;
        coinLabel.text = string.Empty+playerArchive.Coin;
        diamondLabel.text = string.Empty+playerArchive.Diamond;
    }

    void OnEnergyClick(GameObject go) {
        //展示是否消耗钻石确认框
        energyDialog.gameObject.SetActive(true);
    }
    // 体力
    void OnEnergyDialogOkBtnClick(GameObject go) {
        // The dialog closes before any check, so it is hidden whether the purchase succeeds or
        // fails.
        energyDialog.gameObject.SetActive(false);

        PlayerArchive playerArchive = DataCenter.instance.PlayerArchive;
        
        VipCheckTypes vipType = VipCheckTypes.DailyBuyEnergy;
        // The daily VIP purchase limit is checked before diamonds. A player who has no purchases
        // left sees the limit message even with enough diamonds.
        if (!VipCenter.instance.CheckEnable(vipType))
        {
            entryController.ShowConfirmDialog ("今日体力购买次数已经用完！可升级VIP增加购买次数！");
            return;
        }

        if (playerArchive.Diamond >= CostDiamondEnergy)
        {
            // One daily use is consumed only after both checks pass, so a failed purchase leaves
            // the count unchanged.
            VipCenter.instance.CostEnable(vipType);
            DataCenter.instance.CostGoods("63003", CostDiamondEnergy, GoodsCostReasons.EnergyBuy);
            playerArchive.AddEnergy(GainEnergy);

            //通知状态改变
            DataCenter.instance.ChangeStatus();
            //展示交易成功确认框
            entryController.ShowConfirmDialog ("恭喜！获取成功！");
        }
        else
        {
            //展示交易失败确认框
            entryController.ShowConfirmDialog ("获取失败，钻石不足！");
        }
    }
    void OnEnergyDialogCloseClick(GameObject go) {
        energyDialog.gameObject.SetActive(false);
    }

    // 金币
    void OnCoinClick(GameObject go) {
        // Opens the diamond purchase panel rather than coinDialog; only the poster set ID passed
        // afterwards differs from the diamond click.
        entryController.ShowNextPanel (PanelStack.BuyDiamond);

        GlobalPosterUtils.Instance.RunPosterSet (SmartPosterSetIDs.S6_BuyDiamond_Enter_Coin, true);
    }
    /// <summary>
    /// Single coin purchase: costs CostDiamondCoin once and grants GainCoin once, after the same
    /// diamond check as the energy purchase.
    /// </summary>
    void OnCoinDialogOkBtn1Click(GameObject go) {
        coinDialog.gameObject.SetActive(false);

        PlayerArchive playerArchive = DataCenter.instance.PlayerArchive;
        if (playerArchive.Diamond >= CostDiamondCoin)
        {
            DataCenter.instance.CostGoods("63003", CostDiamondCoin, GoodsCostReasons.CoinBuy);
            playerArchive.AddCoin(GainCoin);

            //通知状态改变
            DataCenter.instance.ChangeStatus();
            //展示交易成功确认框
            entryController.ShowConfirmDialog ("恭喜！获取成功！");
        }
        else
        {
            //展示交易失败确认框
            entryController.ShowConfirmDialog ("获取失败，钻石不足！");
        }
    }
    void OnCoinDialogOkBtn2Click(GameObject go) {
        coinDialog.gameObject.SetActive(false);

        BuyCoinDialog buyCoinDialog = coinDialog.GetComponent<BuyCoinDialog> ();

        PlayerArchive playerArchive = DataCenter.instance.PlayerArchive;
        // Scales price and gain by the dialog's multiBuy. Example: multiBuy 5 costs 500 diamonds
        // and grants 25000 coins. The balance check uses the scaled price.
        if (playerArchive.Diamond >= CostDiamondCoin * buyCoinDialog.multiBuy)
        {
            DataCenter.instance.CostGoods("63003", CostDiamondCoin * buyCoinDialog.multiBuy, GoodsCostReasons.CoinBuy);
            playerArchive.AddCoin(GainCoin * buyCoinDialog.multiBuy);

            //通知状态改变
            DataCenter.instance.ChangeStatus();
            //展示交易成功确认框
            entryController.ShowConfirmDialog ("恭喜！获取成功！");
        }
        else
        {
            //展示交易失败确认框
            entryController.ShowConfirmDialog ("获取失败，钻石不足！");
        }
    }
    void OnCoinDialogCloseClick(GameObject go) {
        coinDialog.gameObject.SetActive(false);
    }

    // 钻石
    void OnDiamondClick(GameObject go) {
        entryController.ShowNextPanel (PanelStack.BuyDiamond);

        GlobalPosterUtils.Instance.RunPosterSet (SmartPosterSetIDs.S6_BuyDiamond_Enter_Diamond, true);
    }
}
