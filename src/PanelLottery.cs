/*
 * Runs the lottery screen, which offers a single draw that is free once per cooldown and an
 * advanced draw that always costs. freeLotteryInterval is set in seconds from the single lottery's
 * Time when DataCenter raises OnDataLoaded. RefreshFreeBtn, invoked every second, compares that
 * interval with the seconds since the stored SingleTime and updates the cooldown label.
 * cdRefreshEnable gates that refresh: EnterShow and a free draw turn it on, while reaching the
 * free state or leaving the panel turns it off. Both draw handlers charge the player, grant the
 * purchase item, open random boxes into rewardDrops, grant those rewards, update counters and show
 * the reward dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelLottery : MonoBehaviour {

    public GameObject backBtn;

    private EntryUIController entryController;

    public GameObject goSingleBtn;
    public GameObject goAdvBtn;
    public UILabel coolDownLabel;//单抽CD时间提示
    public UILabel singlePriceLabel;
    public GameObject singleFreeTip;
    public UILabel advPriceLabel;
    public RewardDialog rewardDialog;

    //刷新
    private int singleBtnInterval = 1;
    /// <summary>
    /// Seconds between RefreshMainBtn calls; that method only calls ChangeLottery.
    /// </summary>
    private int mainInterval = 30;

    /// <summary>
    /// This stays zero until OnDataLoaded runs, and while it is zero any span of zero or more
    /// counts as free.
    /// </summary>
    private int freeLotteryInterval ;
    private bool cdRefreshEnable;

    private List<RewardData> rewardDrops = new List<RewardData>();

	// Use this for initialization
    void Awake()
    {
        entryController = GetComponent<EntryUIController>();

        DataCenter.instance.OnDataLoaded += OnDataLoaded;
    }
	
	// Use this for initialization
	void Start () {

        UIEventListener.Get(backBtn).onClick += OnBackBtnClick;

        UIEventListener.Get(goSingleBtn).onClick += OnSingleBtnClick;
        UIEventListener.Get(goAdvBtn).onClick += OnAdvBtnClick;

        // InvokeRepeating names its methods as strings, so renaming RefreshFreeBtn or
        // RefreshMainBtn breaks these calls without a compile error.
        base.InvokeRepeating("RefreshFreeBtn", 0.001f, singleBtnInterval);
        base.InvokeRepeating("RefreshMainBtn", 0.001f, mainInterval);
    }

    void Update()
    {

    }
    void OnDestroy()
    {
        DataCenter.instance.OnDataLoaded -= OnDataLoaded;
    }

    public void EnterShow()
    {
        entryController.goPanelLottery.SetActive(true);

        this.cdRefreshEnable = true;//console refresh and delay
        RefreshFreeBtn();

        var lotteryData = DataCenter.instance.GetLotteryData(LotteryTypes.Advanced);
        this.advPriceLabel.text = "x" + lotteryData.Price;
    }
	

    public bool IsFreeLottery()
    {
        int sec = 0;
        return IsFreeLottery(out sec);
    }

    private bool IsFreeLottery(out int leftSec)
    {
        var roleData = DataCenter.instance.PlayerArchive.RoleLotteryData;
        int timeNow = DataCenter.SecondsSince();
        // For example, with Time 5 the interval is 300 seconds. SingleTime 1000 and now 1120 give
        // a span of 120, so the draw is not free and leftSec is 180.
        int span = timeNow - roleData.SingleTime;
        if (span >= this.freeLotteryInterval)
        {
            leftSec = 0;
            return true;
        }

        leftSec = this.freeLotteryInterval - span;
        return false;
    }

    void ResetFreeLottery()
    {
        var roleData = DataCenter.instance.PlayerArchive.RoleLotteryData;
        roleData.SingleTime = DataCenter.SecondsSince();
        this.cdRefreshEnable = true;

        //save
        DataCenter.instance.ChangeLottery();
    }
    void RefreshMainBtn()
    {        
        DataCenter.instance.ChangeLottery();
    }
    void RefreshFreeBtn()
    {
        if (!this.cdRefreshEnable)
        {
            return;
        }

        int leftSec = 0;        
        if (IsFreeLottery(out leftSec))
        {            
            // Once the draw is free, the per-second refresh stops until ResetFreeLottery turns it
            // back on after a free draw.
            this.cdRefreshEnable = false;                      
            coolDownLabel.gameObject.SetActive(false);
            singleFreeTip.SetActive(true);

            this.singlePriceLabel.text = "免费";
            DataCenter.instance.ChangeLottery();
        }
        else
        {
            coolDownLabel.gameObject.SetActive(true);
            coolDownLabel.text = leftSec.FormatSecondsHMS() + "后免费";
            singleFreeTip.SetActive(false);

            var lotteryData = DataCenter.instance.GetLotteryData(LotteryTypes.Single);
            this.singlePriceLabel.text = "x" + lotteryData.Price;
        }
    }

    void OnBackBtnClick(GameObject go)
    {
        this.cdRefreshEnable = false;
        entryController.BackPrevPanel();
    }
    void OnSingleBtnClick(GameObject go)
    {
        LotteryData lotteryData = DataCenter.instance.GetLotteryData(LotteryTypes.Single);
        var roleLotteryData = DataCenter.instance.PlayerArchive.RoleLotteryData;

        bool isFreeLottery = IsFreeLottery();
        if (isFreeLottery)
        {
            //是否联网
            if (!DataCenter.instance.CheckNetTime())
            {
                System.DateTime phoneTime = DataCenter.PhoneTime();
                string cacheStr = phoneTime.ToString("yyyy-MM-dd") + "/" + DataCenter.instance.PhoneCachedNetTime.ToString("yyyy-MM-dd");
                entryController.ShowConfirmDialog("联网验证失败！请确认网络连接正常，稍后再试！" + cacheStr);
                return;
            }

            //只有免费抽的时候才重置CD
            ResetFreeLottery();
        }
        else
        {
            //非免费抽卡花钱和CD无关
            int has = DataCenter.instance.PlayerArchive.GetPropAmount(lotteryData.PriceType);
            // A paid single draw checks the balance first. When the balance is short, it opens the
            // pay dialog and leaves the cooldown untouched.
            if (lotteryData.Price > has)
            {
                entryController.ShowConfirmPayDialog(PayData.PayCategory.Diamond, string.Empty, "获取失败，钻石不足！");
                return;
            }
            else
            {
                DataCenter.instance.CostGoods(lotteryData.PriceType, lotteryData.Price, GoodsCostReasons.LotterySingle);
            }
        }
        // The purchase item is granted whether the draw was free or paid.
        DataCenter.instance.AddGoods(lotteryData.BuyPropsID, lotteryData.BuyPropsAmount, GoodsReasons.LotteryRewardSingle);

        //随机获取一条关卡随机掉落奖券
        JackpotSingleData single = DataCenter.instance.GetRandomSingleLotteryData();

        //计算抽奖结果
        this.rewardDrops.Clear();

        FillDropDatas(single.ItemID, single.ItemAmount);

        //真实发奖
        DrawRewardDatas(GoodsReasons.LotteryRewardSingle);

        //增填抽过的次数
        roleLotteryData.SingleCount = roleLotteryData.SingleCount + 1;

        //设置并显示奖品列表
        this.rewardDialog.SetRewardInfo(this.rewardDrops);
        this.rewardDialog.ShowRewardInfo();
    }
    /// <summary>
    /// Opens the box once and multiplies its amount by boxAmount. For example, a box yielding 2
    /// with boxAmount 3 adds one reward of 6.
    /// </summary>
    private void FillDropDatas(string boxID,int boxAmount)
    {
        RandomBoxData box = DataCenter.instance.GetRandomBoxData(boxID, true);
        box.OpenBox();
        RewardData reward = new RewardData();
        reward.CreateData(box.OpenedGoodsID, box.Amount * boxAmount);
        this.rewardDrops.Add(reward);
    }
    private void DrawRewardDatas(GoodsReasons reason)
    {
        // Rewards are granted in list order with the given reason, and the same list is then
        // handed to the reward dialog.
        for (int i = 0; i < this.rewardDrops.Count; ++i)
        {
            RewardData reward = this.rewardDrops[i];
            DataCenter.instance.AddGoods(reward.goodsID, reward.amount, reason);
        }
    }
    void OnAdvBtnClick(GameObject go)
    {
        LotteryData lotteryData = DataCenter.instance.GetLotteryData(LotteryTypes.Advanced);
        var roleLotteryData = DataCenter.instance.PlayerArchive.RoleLotteryData;
                
        //花钱
        int has = DataCenter.instance.PlayerArchive.GetPropAmount(lotteryData.PriceType);
        // The advanced draw has no free path, so it always needs enough of PriceType to cover
        // Price.
        if (lotteryData.Price > has)
        {
            entryController.ShowConfirmPayDialog(PayData.PayCategory.Diamond, string.Empty, "获取失败，钻石不足！");
            return;
        }
        else
        {
            DataCenter.instance.CostGoods(lotteryData.PriceType, lotteryData.Price, GoodsCostReasons.LotteryAdv);
        }      
        DataCenter.instance.AddGoods(lotteryData.BuyPropsID, lotteryData.BuyPropsAmount, GoodsReasons.LotteryRewardAdv);

        //随机获取一条关卡随机掉落奖券
        JackpotAdvData adv = DataCenter.instance.GetRandomAdvLotteryData();

        //计算抽奖结果
        this.rewardDrops.Clear();

        // Ten boxes, each opened once, give ten rewardDrops entries in order from Item1 to Item10.
        FillDropDatas(adv.Item1,adv.Item1Amount);
        FillDropDatas(adv.Item2,adv.Item2Amount);
        FillDropDatas(adv.Item3,adv.Item3Amount);
        FillDropDatas(adv.Item4,adv.Item4Amount);
        FillDropDatas(adv.Item5,adv.Item5Amount);
        FillDropDatas(adv.Item6,adv.Item6Amount);
        FillDropDatas(adv.Item7,adv.Item7Amount);
        FillDropDatas(adv.Item8,adv.Item8Amount);
        FillDropDatas(adv.Item9,adv.Item9Amount);
        FillDropDatas(adv.Item10,adv.Item10Amount);

        //真实发奖
        DrawRewardDatas(GoodsReasons.LotteryRewardAdv);

        //处理抽卡统计数据
        //“出大奖的几率”
        if (adv.Rank == 5)
        {
            roleLotteryData.AdvCountPotS = roleLotteryData.AdvCountPotS + 1;
        }

        //增填抽过的次数
        roleLotteryData.AdvCount = roleLotteryData.AdvCount + 1;

        //设置并显示奖品列表
        this.rewardDialog.SetRewardInfo(this.rewardDrops);
        this.rewardDialog.ShowRewardInfo();
    }
    void OnDataLoaded()
    {
        LotteryData lotteryData = DataCenter.instance.GetLotteryData(LotteryTypes.Single);
        // Time is in minutes, so for example a Time of 10 gives 600 seconds.
        this.freeLotteryInterval = lotteryData.Time * 60;
    }
}
