/*
 * Shows the battle victory screen. EnterShow grants and lists the level's drop rewards and fills
 * the star, kill and attack statistics. It then either reveals the win panel at once or first
 * opens PanelChooseCard, revealing the panel when that card panel reports OK or close. The OK
 * button either opens the level-up panel on the same BattleUIController or exits the battle as
 * passed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 胜利界面
/// </summary>
public class PanelBattleWin : MonoBehaviour
{
    #region Field
    // GameObject
    public GameObject goPanelBattleWin;
    public GameObject goStar1;
    public GameObject goStar2;
    public GameObject goStar3;

    // Reward
    public UIGrid rewardGrid;
    public GameObject goRewardItemTemp;

    // Statistic
    public UILabel totalKill;
    public UILabel comboKill;
    public UILabel headKill;
    public List<WidgetAtkStatistic> atkStatistics = new List<WidgetAtkStatistic>();

    // OK btn
    public GameObject goWinOkBtn;

    // Gift upload tip
    public GiftUploadTip giftUploadTip;

    // Choose Card
    public PanelChooseCard chooseCard;

    /// <summary>
    /// Found on the same GameObject in Awake and used only by the OK button handler, to reach the
    /// level-up panel and exit the battle.
    /// </summary>
    private BattleUIController battleController;
    #endregion
    #region UnityCallback
    void Awake()
    {
        battleController = GetComponent<BattleUIController>();

        if (goPanelBattleWin == null)
        {
            Debug.Log("Missing goPanelBattleWin error!");
        }
    }

    void Start()
    {
        UIEventListener.Get(goWinOkBtn).onClick += OnWinOkBtnClick;
    }

    void Update()
    {

    }
    #endregion

    #region Method
    public void EnterShow()
    {
        // Kept hidden while rewards and statistics are filled; each exit path below re-activates
        // it, either directly or through OnChooseCardClose.
        goPanelBattleWin.SetActive(false);

        RefreshDropInfo();

        RefreshAtkInfo();

        int level_lower_bound = 3;
        int level_even_number = 2;

        // On this channel the card panel is offered only on even levels above 3: level 4 goes on
        // to the cloud check, while level 2 (at most 3) or level 5 (odd) shows the win panel and
        // returns.
        if (AtomAppUtil.Instance.IsUnicomChannel())
        {
            LevelData data_1 = DataCenter.instance.GetDefaultLevelData();
            if (data_1.Level <= level_lower_bound || data_1.Level % level_even_number != 0)
            {
                goPanelBattleWin.SetActive(true);

                return;
            }
        }

        CloudTriggerData data_2 = CloudUtil.instance.GetDefaultTriggerData();
        if (!data_2.IsChooseCardEnable())
        {
            goPanelBattleWin.SetActive(true);

            return;
        }

        // Both callbacks point to the same handler, so confirming or closing the card panel each
        // reveals the win panel.
        chooseCard.OnOkClicked = OnChooseCardClose;
        chooseCard.OnCloseClicked = OnChooseCardClose;
        chooseCard.EnterShow();
    }

    private void OnChooseCardClose()
    {
        goPanelBattleWin.SetActive(true);
    }

    private void RefreshDropInfo()
    {
        PassController pass_con = BattleUIController.instance.GetPassController();

        // Star Show
        SetStar(pass_con.PassStar);

        LevelData data = DataCenter.instance.GetDefaultLevelData();
        List<RewardData> drop_poss = data.QueryDropDatas();

        // Goods are granted first; ShowDropInfos then builds one reward item per entry of the same
        // list.
        AddGoods(drop_poss);
        ShowDropInfos(drop_poss);

        // Statistic
        totalKill.text = string.Empty + pass_con.TotalNormalKill;
        comboKill.text = string.Empty + pass_con.TotalComboKill;
        if (headKill != null)
        {
            headKill.text = string.Empty + pass_con.TotalHeadKill;
        }

        // 礼包活动，上传数据
        if (data.Level == DataCenter.giftEventDestLevel
        && DataCenter.HasGiftEvent()
        && !DataCenter.IsGiftNumEmpty()
        && !DataCenter.instance.PlayerArchive.RoleData.IsUploaded)
        {
            // The upload tip is shown only when the cleared level is the gift event's target
            // level, the event is running, gifts remain and the role has not uploaded yet.
            Debug.Log("正在上传玩家信息...");
            giftUploadTip.EnterShow();
        }
    }

    // 掉落道具渐进加入
    private void ShowDropInfos(List<RewardData> dropInfos)
    {
        // The template is hidden so it is never laid out as a reward itself; each clone is
        // activated explicitly.
        goRewardItemTemp.SetActive(false);
        for (int i = 0; i < dropInfos.Count; ++i)
        {
            GameObject item_go = GameObject.Instantiate(goRewardItemTemp) as GameObject;
            item_go.SetActive(true);

            RewardItem item = item_go.GetComponent<RewardItem>();
            item.ItemData = dropInfos[i];

            rewardGrid.AddChild(item_go.transform);
            // Copies the template's scale onto each clone after it is parented into the grid.
            item_go.transform.localScale = goRewardItemTemp.transform.localScale;
        }
        // Custom sorting through DropCustomSort orders the items by goods ID, and Reposition lays
        // them out at once.
        rewardGrid.sorting = UIGrid.Sorting.Custom;
        rewardGrid.onCustomSort = DropCustomSort;
        rewardGrid.repositionNow = true;
        rewardGrid.Reposition();
    }

    /// <summary>
    /// Compares goods ID strings with string.Compare, which orders them as culture-aware text, not
    /// as numbers: "63002" sorts before "63004", but "9" would sort after "10". Both transforms
    /// must carry a RewardItem with ItemData set.
    /// </summary>
    public static int DropCustomSort(Transform a, Transform b)
    {
        RewardItem item_a = a.gameObject.GetComponent<RewardItem>();
        RewardItem item_b = b.gameObject.GetComponent<RewardItem>();

        return string.Compare(item_a.ItemData.goodsID, item_b.ItemData.goodsID);
    }

    // 首先，将掉落道具写入数据
    private void AddGoods(List<RewardData> dropInfos)
    {
        for (int i = 0; i < dropInfos.Count; ++i)
        {
            RewardData info = dropInfos[i];
            info.amount = VipEnhance(info.goodsID, info.amount);
            DataCenter.instance.AddGoods(info.goodsID, info.amount, GoodsReasons.GateReward);
        }
    }

    private int VipEnhance(string goodsID, int inAmount)
    {
        int amountOut = inAmount;

        // Goods IDs other than the two cases pass through unchanged.
        switch (goodsID)
        {
            case "63004": // 经验
                {
					amountOut = VipCenter.instance.QueryEnhanceExpPlus1(inAmount);
					// The multiplier applies only when positive: if the VIP query returns 120 and
					// AddExpToRole is 2, 240 is granted, while 0 or below leaves 120.
					if(GlobalSetting.Instance.AddExpToRole > 0)
					{
						amountOut *= GlobalSetting.Instance.AddExpToRole;
					}
                }
                break;
            case "63002": // 金币
                {
                    amountOut = VipCenter.instance.QueryEnhanceCoinPlus1(inAmount);
                }
                break;
        }

        return amountOut;
    }

    private void RefreshAtkInfo()
    {
		PassController pass_con = BattleUIController.instance.GetPassController();
		// Entries without an icon are dropped, so the widgets show only entries that have one,
		// packed from the first widget.
		List<AtkStatisticData> datas = filterEmptyData(pass_con.AtkStatisticDatas);
		for(int i = 0, len = atkStatistics.Count; i < len; ++i)
		{
			WidgetAtkStatistic statistic = atkStatistics[i];
			// Widgets beyond the filtered count keep whatever ItemData they had before, but are
			// still refreshed.
			if(i< datas.Count)
			{
				statistic.ItemData = datas[i];
			}
			
			statistic.Refresh();
		}
    }
	
	private List<AtkStatisticData> filterEmptyData(List<AtkStatisticData> atkStatisticDatas)
	{
		List<AtkStatisticData> result = new List<AtkStatisticData>();
		foreach(AtkStatisticData data in atkStatisticDatas)
		{
			if(data.Icon.IsEmptyString() == false)
			{
				result.Add(data);
			}
		}
		
		return result;
	}

    /// <summary>
    /// Shows the first amount stars; amounts outside 0 to 3 match no case and leave the stars as
    /// they were.
    /// </summary>
    private void SetStar(int amount)
    {
        switch (amount)
        {
            case 0:
                {
                    goStar1.SetActive(false);
                    goStar2.SetActive(false);
                    goStar3.SetActive(false);
                }
                break;
            case 1:
                {
                    goStar1.SetActive(true);
                    goStar2.SetActive(false);
                    goStar3.SetActive(false);
                }
                break;
            case 2:
                {
                    goStar1.SetActive(true);
                    goStar2.SetActive(true);
                    goStar3.SetActive(false);
                }
                break;
            case 3:
                {
                    goStar1.SetActive(true);
                    goStar2.SetActive(true);
                    goStar3.SetActive(true);
                }
                break;
        }
    }
    #endregion

    #region CallBack
    private void OnWinOkBtnClick(GameObject go)
    {
        AnalyseUtil.CountEventOnceTutorial("战斗胜利点击确定");

        // A pending level-up takes precedence: its panel is shown and the battle is not exited
        // here.
        if (battleController.panelBattleLevelUp.IsLevelUp)
        {
            battleController.panelBattleLevelUp.EnterShow();
        }
        else
        {
            battleController.BattleExit(BattleLevelOver.Pass);
        }
    }
    #endregion
}
