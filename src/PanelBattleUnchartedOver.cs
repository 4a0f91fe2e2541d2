/*
 * Settles an Uncharted run. EnterShow turns the kill counts per enemy skin into coin, diamond and
 * fragment scores, counting treasure-box enemies only. It converts those scores into rewards,
 * applies VIP boosts, grants the rewards and lists them in a grid. Fragment score buys at most one
 * rare fragment from the level's RandomDrop1 list first. What is left buys normal fragments from
 * RandomDrop2, split over up to three random draws. The OK button exits the battle as a pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelBattleUnchartedOver : MonoBehaviour 
{
    public GameObject goPanelBattleUnchartedOver;
    public GameObject goOkBtn;
    public GameObject goItemTemp;
    public UIGrid contentGrid;

    private BattleUIController battleController;

    /// <summary>
    /// Each kill scores 100, 200 or 500 for a small, medium or large box, in whichever score the
    /// box's sub-type selects.
    /// </summary>
    private int boxSmall = 100;
    private int boxMid = 200;
    private int boxBig = 500;
    /// <summary>
    /// Score needed for one unit of reward. For example, 1000 coin score gives 200 of the coin
    /// reward, and the fragment rates apply per fragment.
    /// </summary>
    private int rateCoin = 5;
    private int rateDiamond = 40;
    private int rateFragmentNormal = 500;
    private int rateFragmentRare = 1000;

    private int scoreCoin = 0;
    private int scoreDiamond = 0;
    private int scoreFragment = 0;

    void Awake()
    {
        battleController = GetComponent<BattleUIController>();
    }

    // Use this for initialization
    void Start () 
	{
        UIEventListener.Get(goOkBtn).onClick += this.OnOkBtnClick;
    }

    // Update is called once per frame
    void Update () 
	{
	
	}

    public void EnterShow()
    {
        goPanelBattleUnchartedOver.SetActive(true);
        PassController passController = BattleUIController.instance.GetPassController();
        Dictionary<string, int> detail = passController.KillDetail;
        ResetScore();
        foreach (string id in detail.Keys)
        {
            EnemySkinData enemySkinData = DataCenter.instance.GetEnemySkinData(id);
            this.AddScore(enemySkinData, detail[id]);
        }
        List<RewardData> dropInfos = new List<RewardData>();
        this.CalGoods(dropInfos);
        this.AddGoods(dropInfos);
        this.ShowDropInfos(dropInfos);
    }

    private void ResetScore()
    {
        scoreCoin = 0;
        scoreDiamond = 0;
        scoreFragment = 0;
    }

    private void AddScore(EnemySkinData enemySkinData, int rate)
    {
        if (enemySkinData.RoleType != RoundRoleType.EnemyBox)
        {
            return;
        }
        // The tens digit of the sub-type picks the score (1 for coin, 2 for diamond, 3 for
        // fragment) and the units digit picks the box size. Other sub-types add nothing. For
        // example, three kills of sub-type 21 add 600 diamond score.
        switch (enemySkinData.SubType)
        {
            case 10: scoreCoin += boxSmall * rate; break;
            case 11: scoreCoin += boxMid * rate; break;
            case 12: scoreCoin += boxBig * rate; break;

            case 20: scoreDiamond += boxSmall * rate; break;
            case 21: scoreDiamond += boxMid * rate; break;
            case 22: scoreDiamond += boxBig * rate; break;

            case 30: scoreFragment += boxSmall * rate; break;
            case 31: scoreFragment += boxMid * rate; break;
            case 32: scoreFragment += boxBig * rate; break;
        }
    }

    private void CalGoods(List<RewardData> dropInfos)
    {
        //Coin
        int getAmount = scoreCoin / rateCoin;
        // Integer division drops the remainder; for example, 1234 coin score gives 246. A reward
        // is added to the list even when its amount is zero.
        RewardData reward = new RewardData();
        reward.CreateData("63002", getAmount);
        dropInfos.Add(reward);
        //Diamond
        getAmount = scoreDiamond / rateDiamond;
        reward = new RewardData();
        reward.CreateData("63003", getAmount);
        dropInfos.Add(reward);
        //Fragment
        int infoCount = scoreFragment;
        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        // The rare pass has a cap of one fragment and one draw. The normal pass uses a cap of 0,
        // which means no cap, over up to three draws. For example, a fragment score of 2700 buys 1
        // rare fragment, leaving 1700, then 3 normal fragments, leaving 200.
        int maxCount = 1;
        int propCount = 1;
        infoCount = this.RandomDrops(infoCount, rateFragmentRare, maxCount, propCount, levelData.RandomDrop1, dropInfos);
        maxCount = 0;
        propCount = 3;
        infoCount = this.RandomDrops(infoCount, rateFragmentNormal, maxCount, propCount, levelData.RandomDrop2, dropInfos);
    }

    //p1-p2-p3
    private int RandomDrops(int leftScore, int exchangeRate, int maxExchange, int propTypeCount, string fragmentList, List<RewardData> dropInfos)
    {
        // getAmount is the number of fragments the score buys, capped only when maxExchange is
        // non-zero. Only the score actually spent is subtracted from the value returned.
        int getAmount = leftScore / exchangeRate;
        if (maxExchange != 0 && getAmount > maxExchange)
        {
            getAmount = maxExchange;
        }
        string[] propIDs = fragmentList.Split('-');
        if (propIDs.Length <= 0)
        {
            Debug.Log("可掉落枪碎片为空错误！" + fragmentList);
            return leftScore;
        }
        List<RewardData> fragmentDrops = this.RandomDrops(getAmount, propTypeCount, propIDs);
        dropInfos.AddRange(fragmentDrops);
        leftScore -= exchangeRate * getAmount;
        return leftScore;
    }

    private List<RewardData> RandomDrops(int totalAmount, int propTypeCount, string[] propIDs)
    {
        // Splits totalAmount over at most propTypeCount draws. Each draw picks a random ID,
        // repeats allowed, and a random amount from 1 up to what is left. The last draw takes the
        // rest. For example, 3 over three draws might go 2 then 1, and the loop stops early once
        // nothing is left.
        int leftTotalAmount = totalAmount;
        List<RewardData> list = new List<RewardData>();
        for (int i = 0; i < propTypeCount; i++)
        {
            if (leftTotalAmount <= 0)
            {
                break;
            }
            RewardData reward = new RewardData();
            int randomIndex = Random.Range(0, propIDs.Length);
            int randomAmount = Random.Range(1, leftTotalAmount + 1);
            if (i == (propTypeCount - 1))
            {
                randomAmount = leftTotalAmount;
            }
            reward.CreateData(propIDs[randomIndex], randomAmount);
            list.Add(reward);
            leftTotalAmount -= randomAmount;
        }
        return list;
    }

    //附加VIP加成
    private void AddGoods(List<RewardData> dropInfos)
    {
        for (int i = 0; i < dropInfos.Count; i++)
        {
            RewardData info = dropInfos[i];
            // The boosted amount is written back into the same RewardData, so the grid shows the
            // amount that was granted.
            info.amount = this.VipEnhance(info.goodsID, info.amount);
            DataCenter.instance.AddGoods(info.goodsID, info.amount, GoodsReasons.UnchartedReward);
        }
    }

    private int VipEnhance(string goodsID, int inAmount)
    {
        int enhancedAmount = inAmount;
        // Only the two listed reward IDs get VIP boosts; fragment drops pass through unchanged.
        switch (goodsID)
        {
            case "63002":
                enhancedAmount = VipCenter.instance.QueryEnhanceUnchartedPlus1(inAmount);
                break;
            case "63003":
                enhancedAmount = VipCenter.instance.QueryEnhanceUnchartedPlus2(inAmount);
                break;
        }
        return enhancedAmount;
    }

    private void ShowDropInfos(List<RewardData> dropInfos)
    {
        goItemTemp.SetActive(false);
        for (int i = 0; i < dropInfos.Count; i++)
	    {
            GameObject goItem = GameObject.Instantiate(goItemTemp) as GameObject;
            goItem.SetActive(true);
            RewardItem rewardItem = goItem.GetComponent<RewardItem>();
            rewardItem.ItemData = dropInfos[i];

            contentGrid.AddChild(goItem.transform);
            goItem.transform.localScale = goItemTemp.transform.localScale;
	    }
        // The custom sort compares goods ID strings with string.Compare, so drops that share an ID
        // end up next to each other.
        contentGrid.sorting = UIGrid.Sorting.Custom;
        contentGrid.onCustomSort = DropCustomSort;
        contentGrid.repositionNow = true;
        contentGrid.Reposition();
    }

    public static int DropCustomSort(Transform a, Transform b)
    {
        RewardItem itemA = a.gameObject.GetComponent<RewardItem>();
        RewardItem itemB = b.gameObject.GetComponent<RewardItem>();
        return string.Compare(itemA.ItemData.goodsID, itemB.ItemData.goodsID);
    }

    private void OnOkBtnClick(GameObject go)
    {
        battleController.BattleExit(BattleLevelOver.Pass);
    }

}
