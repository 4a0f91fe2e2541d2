/*
 * Runs a level "rake" dialog that spends tickets and energy to resolve several rounds of a level
 * at once. EnterShow opens the prepare panel, and each of the four rake buttons validates and
 * charges through TryToRake before Raking rolls the drops for every round. A 1.5-second timer
 * chain then shows one round at a time, and RakeFinish sums every round into totalGoodsInfo and
 * grants the goods. RakeFinish is reached after the last round or early through the finish button.
 * Two ReuseGrid instances fill the per-round and total reward lists through callbacks that read
 * rakeRoundDatas, currentRakeRound and totalGoodsInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelRakeDialog : MonoBehaviour
{
    /// <summary>
    /// Hook for an owner to display user-facing messages; ShowMsg only forwards through it, so with
    /// no subscriber failures are silent.
    /// </summary>
    public delegate void MsgChangeDelegate(GameObject rakeDialog, string msg);
    public MsgChangeDelegate OnMsgChange;
    public GameObject panelRakePrepare;
    public GameObject panelRaking;
    public GameObject panelRakeFinish;
    public GameObject closeBtn;

    public UILabel levelNameLabel;
    public UILabel rakeLeftLabel;
    public UILabel ticketAmountLabel;
    public UILabel energyLabel;
    public UILabel rakeTitleLabel1;
    public UILabel rakeTitleLabel2;
    public UILabel ticketCostLabel1;
    public UILabel ticketCostLabel2;
    public GameObject rakeBtn1;
    public GameObject rakeBtn2;

    public UILabel energyMultiLabel;
    public UILabel rakeTitleLabel3;
    public UILabel rakeTitleLabel4;
    public UILabel ticketCostLabel3;
    public UILabel ticketCostLabel4;
    public GameObject rakeBtn3;
    public GameObject rakeBtn4;

    public GameObject finishBtn;

    /// <summary>
    /// One entry per round of the current rake, rebuilt by SaveRakeInfo and read by the display,
    /// grid and totalling code.
    /// </summary>
    private List<RakeRoundData> rakeRoundDatas = new List<RakeRoundData>();
    private int currentRakeCount;
    /// <summary>
    /// Index into rakeRoundDatas of the round on screen; OnRoundRewardItemDataSave depends on it
    /// matching the round being drawn.
    /// </summary>
    private int currentRakeRound;

    public UILabel roundLabel;
    public UILabel coinAmountLabel;
    public UILabel expAmountLabel;
    public GameObject goRewardGrid;
    public GameObject goRewardItemTemplate;
    private ReuseGrid roundReuseGrid;

    public GameObject goEffectTemp;

    // 总共掉落信息
    private Dictionary<string, RewardData> totalGoodsInfo = new Dictionary<string, RewardData>();
    public UILabel totalCoinAmountLabel;
    public UILabel totalExpAmountLabel;
    public GameObject goTotalRewardGrid;
    public GameObject goTotalRewardItemTemplate;
    private ReuseGrid totalReuseGrid;

    void Start()
    {
        // Button wiring and grid setup run once; both grids share DropCustomSort, so items are
        // ordered by goodsID string comparison.
        UIEventListener.Get(closeBtn).onClick += OnCloseBtnClick;
        UIEventListener.Get(rakeBtn1).onClick += OnRakeBtn1Click;
        UIEventListener.Get(rakeBtn2).onClick += OnRakeBtn2Click;
        UIEventListener.Get(rakeBtn3).onClick += OnRakeBtn3Click;
        UIEventListener.Get(rakeBtn4).onClick += OnRakeBtn4Click;
        UIEventListener.Get(finishBtn).onClick += OnFinishBtnClick;

        roundReuseGrid = new ReuseGrid();
        roundReuseGrid.OnGridCustomSort = DropCustomSort;
        roundReuseGrid.OnItemDataSave = OnRoundRewardItemDataSave;
        roundReuseGrid.OnItemRefresh = OnRoundRewardItemRefresh;
        roundReuseGrid.GridRoot = goRewardGrid;
        roundReuseGrid.ItemTemplate = goRewardItemTemplate;

        totalReuseGrid = new ReuseGrid();
        totalReuseGrid.OnGridCustomSort = DropCustomSort;
        totalReuseGrid.OnItemDataSave = OnTotalRewardItemDataSave;
        totalReuseGrid.OnItemRefresh = OnTotalRewardItemRefresh;
        totalReuseGrid.GridRoot = goTotalRewardGrid;
        totalReuseGrid.ItemTemplate = goTotalRewardItemTemplate;
    }

    void Update()
    {
    }

    public void EnterShow()
    {
        gameObject.SetActive(true);
        // Every opening resets to the prepare panel and refreshes the counts and costs from the
        // archive.
        RakePrepare();
    }

    private void RakePrepare()
    {
        closeBtn.SetActive(true);
        panelRakePrepare.SetActive(true);
        panelRaking.SetActive(false);
        panelRakeFinish.SetActive(false);
        RefreshCostInfo();
    }

    private void Raking(int rakeCount, int ticketCost, bool isAdv)
    {
        closeBtn.SetActive(false);
        panelRakePrepare.SetActive(false);
        panelRaking.SetActive(true);
        panelRakeFinish.SetActive(false);
        // SaveRakeInfo must run first, because ShowRakeDropInfos reads rakeRoundDatas immediately.
        // RefreshCostInfo comes last so the labels show counts and tickets already reduced by
        // TryToRake.
        SaveRakeInfo(rakeCount, ticketCost, isAdv);
        ShowRakeDropInfos();
        RefreshCostInfo();
    }

    private void RakeFinish()
    {
        closeBtn.SetActive(true);
        // The prepare panel is re-enabled together with the finish panel, so both are active after
        // a rake completes.
        panelRakePrepare.SetActive(true);
        panelRaking.SetActive(false);
        panelRakeFinish.SetActive(true);
        // Stops the TriggerTimer component, which also covers the finish-button path where a round
        // timer may still be pending.
        StopRakeTimer();
     
        int totalCoinAmount = 0;
        int totalExpAmount = 0;
        totalGoodsInfo.Clear();
        // Totals cover every rolled round, including rounds never shown when finishing early.
        // Other drops with the same goodsID merge into a single entry.
        for (int i = 0; i < rakeRoundDatas.Count; i++)
        {
            RakeRoundData roundData = rakeRoundDatas[i];
            totalCoinAmount += roundData.CoinDrop.amount;
            totalExpAmount += roundData.ExpDrop.amount;
            for (int j = 0; j < roundData.OtherDrops.Count; j++)
            {
                RewardData reward = roundData.OtherDrops[j];
                RewardData tempData = null;
                if (totalGoodsInfo.TryGetValue(reward.goodsID, out tempData))
                {
                    tempData.amount += reward.amount;
                }
                else
                {
                    // The first occurrence of a goodsID gets its own RewardData built by
                    // CreateData, and later amounts for that ID are added to this entry.
                    tempData = new RewardData();
                    tempData.CreateData(reward);
                    totalGoodsInfo.Add(tempData.goodsID, tempData);
                }
            }
        }

        // 奖励完成，增加货币
        foreach(string key in totalGoodsInfo.Keys)
        {
            DataCenter.instance.AddGoods(totalGoodsInfo[key], GoodsReasons.GateRewardRake);
        }

        // Coin and experience totals are granted as plain amounts under fixed goods IDs,
        // separately from the merged item drops.
        DataCenter.instance.AddGoods("63002", totalCoinAmount, GoodsReasons.GateRewardRake);

        // 临界判断
        int lastLevel = DataCenter.instance.PlayerArchive.RoleData.RoleLevel;

        DataCenter.instance.AddGoods("63004", totalExpAmount, GoodsReasons.GateRewardRake);

        int nowLevel = DataCenter.instance.PlayerArchive.RoleData.RoleLevel;

        // 临界判断
        if (lastLevel == nowLevel)
        {
            ShowFinishEffect();
        }

        totalCoinAmountLabel.text = "x" + totalCoinAmount;
        totalExpAmountLabel.text = "x" + totalExpAmount;

        // Refills the total grid keyed by goodsID; OnTotalRewardItemDataSave resolves each key
        // back through totalGoodsInfo.
        totalReuseGrid.StartGrid();
        foreach(string key in totalGoodsInfo.Keys)
        {
            totalReuseGrid.UpdateItem(key);
        }
        totalReuseGrid.EndGrid();
    }

    public void ShowFinishEffect()
    {
        // Clones the effect template under the same parent with its position, rotation and scale,
        // then activates the clone. Each call adds another instance.
        GameObject goEffect = GameObject.Instantiate(goEffectTemp, goEffectTemp.transform.position, goEffectTemp.transform.rotation) as GameObject;
        goEffect.transform.parent = goEffectTemp.transform.parent;
        goEffect.transform.localScale = goEffectTemp.transform.localScale;
        goEffect.gameObject.SetActive(true);
    }

    private void RefreshCostInfo()
    {

        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        LevelDataArchive archive = DataCenter.instance.PlayerArchive.GetLevelArchive(levelData.ID,false);
        // rakeLeft is not clamped here, so a negative value would appear as is in the
        // remaining-count label.
        int rakeLeft = levelData.RakeCount - archive.RakeCount;
        int onkeyCount = QueryOnkeyCount();
        levelNameLabel.text = levelData.GetHardDsp() + " 关卡" + levelData.Level + " " + levelData.Name;
        rakeLeftLabel.text = rakeLeft + "/" + levelData.RakeCount;
        ticketAmountLabel.text = "" + DataCenter.instance.PlayerArchive.GetPropAmount("62003");
        energyLabel.text = "消耗体力 " +  levelData.RakeEnergy;
        energyMultiLabel.text = "消耗体力 " +  levelData.RakeEnergy;
        // At zero remaining, the multi-rake titles show 10, which matches what QueryOnkeyCount
        // returns in that case.
        if (rakeLeft == 0)
        {
            rakeTitleLabel1.text = "普通扫荡1次";
            rakeTitleLabel2.text = "普通扫荡10次";
            rakeTitleLabel3.text = "高倍扫荡1次";
            rakeTitleLabel4.text = "高倍扫荡10次";
        }
        else
        {
            rakeTitleLabel1.text = "普通扫荡1次";
            rakeTitleLabel2.text = "普通扫荡" + onkeyCount + "次";
            rakeTitleLabel3.text = "高倍扫荡1次";
            rakeTitleLabel4.text = "高倍扫荡" + onkeyCount + "次";
        }
        ticketCostLabel1.text = "x" + levelData.RakeCost;
        // Displayed costs use the same formulas as the click handlers. Example: RakeCost 2 with 7
        // rakes left gives x2, x14, x6 and x42.
        ticketCostLabel2.text = "x" + levelData.RakeCost * onkeyCount;
        ticketCostLabel3.text = "x" + levelData.RakeCost * QueryAdvRakeCostRate();
        ticketCostLabel4.text = "x" + levelData.RakeCost * onkeyCount * QueryAdvRakeCostRate();
    }

    /// <summary>
    /// Size of a multi-rake: the remaining count when it is between 1 and 9, otherwise 10. Example:
    /// 7 left returns 7; 0 or 15 left returns 10. At 0 this leaves TryToRake to reject the attempt.
    /// </summary>
    private int QueryOnkeyCount()
    {
        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        LevelDataArchive archive = DataCenter.instance.PlayerArchive.GetLevelArchive(levelData.ID,false);
        int rakeLeft = levelData.RakeCount - archive.RakeCount;
        if (rakeLeft < 0){
            rakeLeft = 0;
        }
        int onkeyCount = 10;
        if (rakeLeft >= 10 || rakeLeft == 0)
        {
            onkeyCount = 10;
        }
        else
        {
            onkeyCount = rakeLeft;
        }
        return onkeyCount;
    }

    /// <summary>
    /// Ticket multiplier for the two high-rate buttons.
    /// </summary>
    private int QueryAdvRakeCostRate()
    {
        return 3;
    }

    /// <summary>
    /// Reward multiplier stored on each round of a high-rate rake as RewardRate.
    /// </summary>
    private int QueryAdvRakeRewardRate()
    {
        return 2;
    }

    private void OnCloseBtnClick(GameObject go)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks run in order: remaining count, then ticket stock, then energy. Nothing is charged
    /// unless all three pass. Example: RakeEnergy 6 and rakeCount 10 need 60 energy. On success,
    /// the archive count is raised and tickets and energy are deducted before any drops are rolled.
    /// </summary>
    private bool TryToRake(int rakeCount, int ticketCost)
    {
        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        LevelDataArchive archive = DataCenter.instance.PlayerArchive.GetLevelArchive(levelData.ID,false);
        int rakeLeft = levelData.RakeCount - archive.RakeCount;
        // A negative rakeLeft also fails here, since it is always below a positive rakeCount.
        if (rakeLeft == 0 || rakeLeft < rakeCount)
        {
            ShowMsg("今日挑战次数已用完！");
            return false;
        }

        if (ticketCost > DataCenter.instance.PlayerArchive.GetPropAmount("62003"))
        {
            ShowMsg("扫荡券不足！");
            return false;
        }

        // 判断体力
        int needEnergy = levelData.RakeEnergy * rakeCount;
        if (needEnergy > DataCenter.instance.PlayerArchive.Energy)
        {
            ShowMsg("体力不足！");
            return false;
        }
        archive.RakeCount += rakeCount;
        DataCenter.instance.CostGoods("62003", ticketCost, GoodsCostReasons.RakeLevel);
        DataCenter.instance.CostGoods("63001", needEnergy, GoodsCostReasons.RakeLevel);
        Debug.Log("扫荡次数=" + rakeCount + " 消耗券=" + ticketCost);
        return true;
    }

    private void OnRakeBtn1Click(GameObject go)
    {
        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        int rakeCount = 1;
        int ticketCost = levelData.RakeCost * rakeCount;
        if (TryToRake(rakeCount, ticketCost))
        {
            Raking(rakeCount, ticketCost,false);
        }
    }

    private void OnRakeBtn2Click(GameObject go)
    {
        // The ten-rake buttons are gated by a VIP check before any cost is computed.
        VipCheckTypes vipCheckTypes = VipCheckTypes.RakeOneKey1;
        if (!VipCenter.instance.CheckEnable(vipCheckTypes))
        {
            ShowMsg("使用一键扫荡十次失败！功能开放需要达到VIP4！");
            return;
        }

        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        // The count adapts to the remaining rakes, so the ticket cost is RakeCost times that count
        // rather than a fixed ten.
        int rakeCount = QueryOnkeyCount();
        int ticketCost = levelData.RakeCost * rakeCount;
        if (TryToRake(rakeCount, ticketCost))
        {
            Raking(rakeCount, ticketCost, false);
        }
    }

    private void OnRakeBtn3Click(GameObject go)
    {
        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        int rakeCount = 1;
        // A high-rate single rake costs RakeCost times 3 tickets and passes isAdv true, so its
        // rounds get the reward multiplier.
        int ticketCost = levelData.RakeCost * QueryAdvRakeCostRate() * rakeCount;
        if (TryToRake(rakeCount, ticketCost))
        {
            Raking(rakeCount, ticketCost, true);
        }
    }
    private void OnRakeBtn4Click(GameObject go)
    {
        VipCheckTypes vipCheckTypes = VipCheckTypes.RakeOneKey2;
        if (!VipCenter.instance.CheckEnable(vipCheckTypes))
        {
            ShowMsg("使用高倍扫荡十次失败！功能开放需要达到VIP6！");
            return;
        }

        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        int rakeCount = QueryOnkeyCount();
        int ticketCost = levelData.RakeCost * QueryAdvRakeCostRate() * rakeCount;
        if (TryToRake(rakeCount, ticketCost))
        {
            Raking(rakeCount, ticketCost, true);
        }
    }
    
    /// <summary>
    /// VIP-gated early finish. It skips the remaining timed rounds and grants everything that was
    /// already rolled.
    /// </summary>
    private void OnFinishBtnClick(GameObject go)
    {
        VipCheckTypes vipCheckTypes = VipCheckTypes.RakeInstant;
        if (!VipCenter.instance.CheckEnable(vipCheckTypes))
        {
            ShowMsg("使用立刻完成功能失败！功能开放需要达到VIP5！");
            return;
        }

        RakeFinish();
    }

    // 存储扫荡奖励信息
    private void SaveRakeInfo(int rakeCount, int ticketCost, bool isAdv)
    {
        // The round count is stored separately because OnRoundTimeDone compares against it to
        // decide when to finish.
        currentRakeCount = rakeCount;
        int rate = 1;
        if (isAdv)
        {
            rate = QueryAdvRakeRewardRate();
        }
        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        // The list is cleared so a new rake never mixes with rounds from the previous one.
        rakeRoundDatas.Clear();
        for (int i = 0; i < rakeCount; i++)
        {
            RakeRoundData roundData = new RakeRoundData();
            roundData.Round = i;
            roundData.RewardRate = rate;
            // Drops are rolled per round when the rake starts, and coin and experience are then
            // passed through the VIP enhancement when present.
            roundData.DropInfos = levelData.QueryDropDatas();
            if (roundData.CoinDrop != null)
            {
                roundData.CoinDrop.amount = VipCenter.instance.QueryEnhanceCoinPlus1(roundData.CoinDrop.amount);
            }
            if (roundData.ExpDrop != null)
            {
                roundData.ExpDrop.amount = VipCenter.instance.QueryEnhanceExpPlus1(roundData.ExpDrop.amount);
            }
            rakeRoundDatas.Add(roundData);
        }
    }

    // 关闭计时器
    private void StopRakeTimer()
    {
        TriggerTimer trigger = gameObject.GetComponent<TriggerTimer>();
        trigger.StopTrigger();
    }

    // 显示每回合掉落信息
    private void ShowRakeDropInfos()
    {
        currentRakeRound = 0;
        TimeShowDropInfo(currentRakeRound);
    }

    private void TimeShowDropInfo(int round)
    {
        ShowRakeDropInfo(round);
        // Each round stays on screen for 1.5 seconds. With 3 rounds, they appear at 0, 1.5 and 3.0
        // seconds, and RakeFinish runs at 4.5 seconds.
        TriggerTimer trigger = gameObject.AddTimer(1.5f);
        trigger.OnTriggerDone = OnRoundTimeDone;
        trigger.RunTrigger();
    }
    
    private void OnRoundTimeDone(GameObject goPrefab, GameObject go)
    {
        // The counter advances before the check, so the last index shown is currentRakeCount minus
        // 1.
        currentRakeRound++;
        if (currentRakeRound >= currentRakeCount)
        {
            RakeFinish();
        }
        else
        {
            TimeShowDropInfo(currentRakeRound);
        }
    }

    private void ShowRakeDropInfo(int round)
    {
        // Guards against indexing past the rolled rounds; it logs and leaves the panel unchanged.
        if (round >= rakeRoundDatas.Count)
        {
            Debug.Log("超出扫荡回合数量错误！" + round);
            return;
        }
        RakeRoundData roundData = rakeRoundDatas[round];
        // Round is zero-based, so it is shown plus one.
        roundLabel.text = "第 " + (roundData.Round + 1) + " 战";
        coinAmountLabel.text = "x" +  roundData.CoinDrop.amount;
        expAmountLabel.text = "x" + roundData.ExpDrop.amount;
        roundReuseGrid.StartGrid();
        List<RewardData> otherDrops = roundData.OtherDrops;
        for (int i = 0; i < otherDrops.Count; i++ )
        {
            // Keys are the drop's list index as a string; OnRoundRewardItemDataSave parses them
            // back against the current round.
            roundReuseGrid.UpdateItem("" + i);
        }
        roundReuseGrid.EndGrid();
    }

    private void OnRoundRewardItemDataSave(GameObject goGridItem, string itemKey)
    {
        RewardItem itemMono = goGridItem.GetComponent<RewardItem>();
        RakeRoundData roundData = rakeRoundDatas[currentRakeRound];
        int idx = 0;
        // If parsing fails, idx stays 0 and the first drop is used.
        int.TryParse(itemKey, out idx);
        RewardData itemData = roundData.OtherDrops[idx];
        itemMono.ItemData = itemData;
        goGridItem.name = "" + idx;
    }

    private void OnRoundRewardItemRefresh(GameObject goGridItem)
    {
        
    }

    private void OnTotalRewardItemDataSave(GameObject goGridItem, string itemKey)
    {
        RewardItem itemMono = goGridItem.GetComponent<RewardItem>();
        RewardData itemData = null;
        // If the key is absent from totalGoodsInfo, the item keeps whatever data and name it had
        // before.
        if (totalGoodsInfo.TryGetValue(itemKey, out itemData))
        {
            itemMono.ItemData = itemData;
            goGridItem.name = itemKey;
        }
    }

    private void OnTotalRewardItemRefresh(GameObject goGridItem)
    {

    }

    /// <summary>
    /// Both transforms must carry a RewardItem with ItemData set, since the comparison reads
    /// goodsID from each.
    /// </summary>
    public static int DropCustomSort(Transform a, Transform b)
    {
        RewardItem aitem = a.gameObject.GetComponent<RewardItem>();
        RewardItem bitem = b.gameObject.GetComponent<RewardItem>();
        return string.Compare(aitem.ItemData.goodsID, bitem.ItemData.goodsID);
    }

    private void ShowMsg(string msg)
    {
        if (OnMsgChange != null)
        {
            OnMsgChange(gameObject, msg);
        }
    }
}
