/*
 * Drives the VIP panel: it shows the player's VIP level, recharge progress toward the next level,
 * and a browsable preview of each level's privileges and one-time gift rewards. Awake subscribes
 * to DataCenter events and OnDestroy removes the same four handlers; every event handler,
 * EnterShow and the page buttons all end up in Refresh, which redraws labels and buttons. Refresh
 * rebuilds the two ReuseGrid lists only when the previewed level differs from the last one built.
 * Drawing a reward grants each listed good, marks the level as drawn and opens the reward dialog.
 * The data-change handlers also run CheckTask, which marks two daily tasks complete when their
 * conditions hold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelVip : MonoBehaviour
{
    public GameObject backBtn;
    private EntryUIController entryController;

    public UILabel currentLevelLabel;
    public UILabel nextLevelLabel;
    public UISlider rechargeProgress;
    public UILabel rechargeLabel;
    public GameObject goRechargeBtn;
    public UILabel previewLevelLabel;
    public GameObject goPrevBtn;
    public GameObject goNextBtn;

    public GameObject goPrivilegeTemplate;
    public GameObject goPrivilegeGrid;
    /// <summary>
    /// Built lazily by LoadGrid and filled from privilegeDatas, one NGUI-formatted label string per
    /// item.
    /// </summary>
    private ReuseGrid reuseGridPrivilege;
    private List<string> privilegeDatas = new List<string>();
    
    public GameObject goDrawBtnEnable;
    public GameObject goDrawBtnDisable;

    public GameObject goRewardTemplate;
    public GameObject goRewardGrid;
    private ReuseGrid reuseGridReward;
    /// <summary>
    /// Gift rewards of the previewed level; also the exact list granted and shown by
    /// OnDrawBtnClick.
    /// </summary>
    private List<RewardData> rewardDatas = new List<RewardData>();
    public RewardDialog rewardDialog;
    
    /// <summary>
    /// Level whose grids were last built; -1 matches no level, so the first Refresh always builds
    /// both grids.
    /// </summary>
    private int cachedLevel = -1;
    /// <summary>
    /// Level being previewed, kept at 1 or above by EnterShow and the prev/next guards; independent
    /// of the player's real level.
    /// </summary>
    private int indexLevel = 1;

    private void Awake()
    {
        entryController = GetComponent<EntryUIController>();
        DataCenter.instance.OnPayPackChanged += OnPayPackChanged;
        DataCenter.instance.OnVipLevelChanged += OnVipLevelChanged;
        DataCenter.instance.OnDayChanged += OnDayChanged;
        DataCenter.instance.OnDataLoaded += OnDataLoaded;
    }

    private void Start()
    {
        UIEventListener.Get(backBtn).onClick += OnBackBtnClick;
        UIEventListener.Get(goRechargeBtn).onClick += OnRechargeBtnClick;
        UIEventListener.Get(goPrevBtn).onClick += OnPrevBtnClick;
        UIEventListener.Get(goNextBtn).onClick += OnNextBtnClick;
        UIEventListener.Get(goDrawBtnEnable).onClick += OnDrawBtnClick;

        // Grids are set up here and, through the same null-guarded call, again in the Show
        // methods, because a DataCenter event can reach Refresh before Start runs.
        LoadGrid();
    }

    private void Update()
    {

    }

    private void OnDestroy()
    {
        DataCenter.instance.OnPayPackChanged -= OnPayPackChanged;
        DataCenter.instance.OnVipLevelChanged -= OnVipLevelChanged;
        DataCenter.instance.OnDayChanged -= OnDayChanged;
        DataCenter.instance.OnDataLoaded -= OnDataLoaded;
    }

    public void EnterShow()
    {
        entryController.goPanelVip.SetActive(true);

        VipDataArchive roleVipData = DataCenter.instance.PlayerArchive.RoleVipData;
        // A player at level 0 previews level 1, since there is no level 0 page to browse.
        if(roleVipData.Level < 1)
        {
            indexLevel = 1;
        }else
        {
            indexLevel = roleVipData.Level;
        }
        Refresh();
    }

    private void LoadGrid()
    {
        if(reuseGridPrivilege == null)
        {
            reuseGridPrivilege = new ReuseGrid();
            reuseGridPrivilege.OnGridCustomSort = null;
            reuseGridPrivilege.OnItemDataSave = OnPrivilegeItemDataSave;
            reuseGridPrivilege.OnItemRefresh = OnPrivilegeItemRefresh;
            reuseGridPrivilege.GridRoot = this.goPrivilegeGrid;
            reuseGridPrivilege.ItemTemplate = this.goPrivilegeTemplate;
        }

        if(reuseGridReward == null)
        {
            reuseGridReward = new ReuseGrid();
            reuseGridReward.OnGridCustomSort = DropCustomSort;
            reuseGridReward.OnItemDataSave = OnRewardItemDataSave;
            reuseGridReward.OnItemRefresh = OnRewardItemRefresh;
            reuseGridReward.GridRoot = this.goRewardGrid;
            reuseGridReward.ItemTemplate = this.goRewardTemplate;
        }
    }

    private void Refresh()
    {
        VipDataArchive roleVipData = DataCenter.instance.PlayerArchive.RoleVipData;

        currentLevelLabel.text = roleVipData.Level.ToString();

        // At the top level nextLevel stays equal to the current level, so the bar measures against
        // the current level's price.
        int nextLevel = roleVipData.Level;
        if(HasNextLevel(roleVipData.Level))
        {
            nextLevel = roleVipData.Level + 1;
        }
        nextLevelLabel.text = nextLevel.ToString();

        VipData nextData = DataCenter.instance.GetVipData(nextLevel);
        // Price and Recharge are in hundredths: Recharge 2550 against Price 10000 gives a bar
        // value of 0.255.
        rechargeProgress.value = (float)roleVipData.Recharge / (float)nextData.Price;
        // Integer division drops the remainder, so the same numbers display as "25/100".
        rechargeLabel.text = (roleVipData.Recharge/100) + "/" + (nextData.Price/100);
        
        previewLevelLabel.text = indexLevel.ToString();
        if(HasPrevLevel(indexLevel))
        {
            goPrevBtn.SetActive(true);
        }else
        {
            goPrevBtn.SetActive(false);
        }

        if(HasNextLevel(indexLevel))
        {
            goNextBtn.SetActive(true);
        }else
        {
            goNextBtn.SetActive(false);
        }

        // Skipping the rebuild when the level is unchanged keeps the grids as they are when only
        // recharge or draw state changed.
        if(indexLevel != cachedLevel)
        {
            cachedLevel = indexLevel;
            LoadPrivilegeDatas(indexLevel);
            ShowVipPrivilegeInfo();

            LoadRewardDatas(indexLevel);
            ShowVipRewardInfo();
        }

        // The draw button is enabled only when the player has reached the previewed level and has
        // not yet drawn that level's reward.
        if(roleVipData.Level < indexLevel)
        {
            goDrawBtnEnable.SetActive(false);
            goDrawBtnDisable.SetActive(true);
        }else if(roleVipData.IsRewardDrawDone(indexLevel))
        {
            goDrawBtnEnable.SetActive(false);
            goDrawBtnDisable.SetActive(true);
        }else
        {
            goDrawBtnEnable.SetActive(true);
            goDrawBtnDisable.SetActive(false);
        }
    }

    private bool HasPrevLevel(int level)
    {
        // Level 1 gives prevLevel 0, so level 1 is the lowest page reachable.
        int prevLevel = level-1;
        if(prevLevel <= 0)
        {
            return false;
        }
        return true;
    }

    private bool HasNextLevel(int level)
    {
        int nextLevel = level+1;
        // Passes level+1, the candidate level itself, to the static check.
        if(VipData.HasNextLevel(nextLevel))
        {
            return true;
        }else
        {
            return false;
        }
    }

    private void OnBackBtnClick(GameObject go)
    {
        entryController.BackPrevPanel();
    }

    private void OnRechargeBtnClick(GameObject go)
    {
        entryController.ShowNextPanel(PanelStack.BuyDiamond);
    }

    private void OnPrevBtnClick(GameObject go)
    {
        // Guards repeat the visibility rules so a click on a button that should be hidden cannot
        // move indexLevel out of range.
        if(!HasPrevLevel(indexLevel))
        {
            return;
        }

        indexLevel--;
        Refresh();
    }

    private void OnNextBtnClick(GameObject go)
    {
        if(!HasNextLevel(indexLevel))
        {
            return;
        }

        indexLevel++;
        Refresh();
    }

    private void OnDrawBtnClick(GameObject go)
    {
        // Grants each reward of the previewed level; rewardDatas is current because Refresh
        // rebuilt it when indexLevel last changed.
        for(int i=0; i<rewardDatas.Count; i++){
            RewardData rd = rewardDatas[i];
            DataCenter.instance.AddGoods(rd.goodsID, rd.amount, GoodsReasons.OneTimeRewardVip);
        }

        VipDataArchive roleVipData = DataCenter.instance.PlayerArchive.RoleVipData;
        // Marked drawn before Refresh so the following Refresh switches to the disabled button,
        // which blocks a second draw.
        roleVipData.DrawReward(indexLevel);

        Refresh();
        rewardDialog.SetRewardInfo(rewardDatas);
        rewardDialog.ShowRewardInfo();
    }

    private void OnPayPackChanged()
    {
        Refresh();
        CheckTask();
    }

    private void OnVipLevelChanged()
    {
        Refresh();
        CheckTask();
    }

    /// <summary>
    /// Daily counters on both archives are reset first, so the Refresh and CheckTask that follow
    /// read the new day's state.
    /// </summary>
    private void OnDayChanged()
    {
        DataCenter.instance.PlayerArchive.RoleVipData.ResetDaily();
        DataCenter.instance.PlayerArchive.RoleMonthCardData.ResetDaily();
        Refresh();
        CheckTask();
    }

    private void OnDataLoaded()
    {
        Refresh();
        CheckTask();
    }

    /// <summary>
    /// Each satisfied condition resets its task for today's date and marks it completed; ChangeTask
    /// runs once at the end, and only if at least one task was touched.
    /// </summary>
    private void CheckTask()
    {
        bool hasChanged = false;

        bool b1 = VipCenter.instance.CheckEnable(VipCheckTypes.DailyRakeCard);
        if(b1)
        {
            TaskDataArchive ta = DataCenter.instance.PlayerArchive.GetTaskArchive("92023");
            DateTime dt = DataCenter.instance.PhoneCachedNetTime;
            // The date comes from PhoneCachedNetTime, formatted as a year-month-day string, and is
            // passed to ResetTask as its key.
            string val = dt.ToString("yyyy-MM-dd");
            ta.ResetTask(val);
            ta.IsCompeleted = true;
            hasChanged = true;
        }

        MonthCardDataArchive da = DataCenter.instance.PlayerArchive.RoleMonthCardData;
        if(da.HasMonthReward())
        {
            TaskDataArchive ta = DataCenter.instance.PlayerArchive.GetTaskArchive("92022");
            DateTime dt = DataCenter.instance.PhoneCachedNetTime;
            string val = dt.ToString("yyyy-MM-dd");
            ta.ResetTask(val);
            ta.IsCompeleted = true;
            hasChanged = true;
        }

        if(hasChanged)
        {
            DataCenter.instance.ChangeTask();
        }
    }

    /// <summary>
    /// Wraps text in an NGUI color tag; "[-]" closes it, restoring the previous color.
    /// </summary>
    private string GetDscString(string dsc)
    {
        string colorCode = "[00CAFF]";
        return colorCode + dsc + "[-]";
    }

    private string GetKeyString(string key)
    {
        string colorCode = "[FFC300FF]";
        return colorCode + key + "[-]";
    }

    /// <summary>
    /// The first line, the total recharge for the level, is always added; each later line appears
    /// only when its value is nonzero or its flag is set, so the list length varies by level.
    /// </summary>
    private void LoadPrivilegeDatas(int level)
    {
        privilegeDatas.Clear();
        VipData vipData = DataCenter.instance.GetVipData(level);

        // Dividing by 100f shows the price in whole units: 10000 becomes "100", 12345 becomes
        // "123.45".
        string str1 = GetDscString("累计充值") + GetKeyString((vipData.Price/100f).ToString()) + GetDscString("元可获得");
        privilegeDatas.Add(str1);

        if(vipData.DailyBuyEnergy != 0)
        {
            string str = GetDscString("每日可购买体力") + GetKeyString(vipData.DailyBuyEnergy.ToString()) + GetDscString("次");
            privilegeDatas.Add(str);
        }

        if(vipData.DailyRakeCard != 0)
        {
            string str = GetDscString("每日赠送扫荡券") + GetKeyString(vipData.DailyRakeCard.ToString()) + GetDscString("张");
            privilegeDatas.Add(str);
        }

        if(vipData.ExpPlus1 != 0)
        {
            string str = GetDscString("闯关额外获得经验") + GetKeyString("+" + vipData.ExpPlus1 + "%");
            privilegeDatas.Add(str);
        }

        if(vipData.CoinPlus1 != 0)
        {
            string str = GetDscString("闯关额外获得金币") + GetKeyString("+" + vipData.CoinPlus1 + "%");
            privilegeDatas.Add(str);
        }

        if(vipData.UnchartedCount != 0)
        {
            string str = GetDscString("秘境寻宝额外次数") + GetKeyString("+" + vipData.UnchartedCount) + GetDscString("次");
            privilegeDatas.Add(str);
        }

        if(vipData.UnchartedPlus1 != 0)
        {
            string str = GetDscString("秘境寻宝额外获得金币") + GetKeyString("+" + vipData.UnchartedPlus1 + "%");
            privilegeDatas.Add(str);
        }

        if(vipData.UnchartedPlus2 != 0)
        {
            string str = GetDscString("秘境寻宝额外获得钻石") + GetKeyString("+" + vipData.UnchartedPlus2 + "%");
            privilegeDatas.Add(str);
        }

        if(vipData.RakeOneKey1)
        {
            string str = GetKeyString("解锁一键扫荡十次功能");
            privilegeDatas.Add(str);
        }

        if(vipData.ExpPlus2 != 0)
        {
            string str = GetDscString("无尽模式额外获得经验") + GetKeyString("+" + vipData.ExpPlus2 + "%");
            privilegeDatas.Add(str);
        }

        if(vipData.RakeInstant)
        {
            string str = GetKeyString("解锁扫荡立刻完成功能");
            privilegeDatas.Add(str);
        }

        if(vipData.ReviveCount1 != 0)
        {
            string str = GetDscString("每日闯关可免费复活") + GetKeyString(vipData.ReviveCount1.ToString()) + GetDscString("次");
            privilegeDatas.Add(str);
        }

        if(vipData.RakeOneKey2)
        {
            string str = GetKeyString("解锁高倍扫荡功能");
            privilegeDatas.Add(str);
        }

        if(vipData.ReviveCount2 != 0)
        {
            string str = GetDscString("每日无尽模式可免费复活") + GetKeyString(vipData.ReviveCount2.ToString()) + GetDscString("次");
            privilegeDatas.Add(str);
        }
    }

    private void ShowVipPrivilegeInfo(){
        LoadGrid();

        // Each index becomes an item key; OnPrivilegeItemDataSave turns the key back into a
        // position in privilegeDatas.
        reuseGridPrivilege.StartGrid();

        for(int i=0; i<privilegeDatas.Count; i++){
            reuseGridPrivilege.UpdateItem(i.ToString());
        }

        reuseGridPrivilege.EndGrid();
    }

    private void OnPrivilegeItemDataSave(GameObject goGridItem, string itemKey){
        UILabel lblContent = goGridItem.GetComponent<UILabel>();

        int index = 0;
        // If the key does not parse, index stays 0 and the item shows the first entry.
        int.TryParse(itemKey, out index);

        string prvd = privilegeDatas[index];
        lblContent.text = prvd;

        // Naming the item by its index keeps the hierarchy order matching the data order.
        goGridItem.name = index.ToString();
    }

    private void OnPrivilegeItemRefresh(GameObject goGridItem){
    }

    private void LoadRewardDatas(int level)
    {
        rewardDatas.Clear();
        VipData vipData = DataCenter.instance.GetVipData(level);
        RewardData rd = null;
        // Up to four gift slots are read in order; a slot whose ID is empty is skipped, so the
        // list holds zero to four entries.
        if(!ExtensionHelper.IsEmptyString(vipData.GiftID1))
        {
            rd = new RewardData();
            rd.CreateData(vipData.GiftID1, vipData.GiftAmount1);
            rewardDatas.Add(rd);
        }

        if(!ExtensionHelper.IsEmptyString(vipData.GiftID2))
        {
            rd = new RewardData();
            rd.CreateData(vipData.GiftID2, vipData.GiftAmount2);
            rewardDatas.Add(rd);
        }

        if(!ExtensionHelper.IsEmptyString(vipData.GiftID3))
        {
            rd = new RewardData();
            rd.CreateData(vipData.GiftID3, vipData.GiftAmount3);
            rewardDatas.Add(rd);
        }

        if(!ExtensionHelper.IsEmptyString(vipData.GiftID4))
        {
            rd = new RewardData();
            rd.CreateData(vipData.GiftID4, vipData.GiftAmount4);
            rewardDatas.Add(rd);
        }
    }

    private void ShowVipRewardInfo(){
        LoadGrid();

        reuseGridReward.StartGrid();

        for(int i=0; i<rewardDatas.Count; i++){
            reuseGridReward.UpdateItem(i.ToString());
        }

        reuseGridReward.EndGrid();
    }

    /// <summary>
    /// Same key-to-index scheme as the privilege grid, binding a RewardData to the item's
    /// RewardItem component.
    /// </summary>
    private void OnRewardItemDataSave(GameObject goGridItem, string itemKey){
        RewardItem rwIcon = goGridItem.GetComponent<RewardItem>();

        int index = 0;
        int.TryParse(itemKey, out index);

        RewardData rwd = rewardDatas[index];
        rwIcon.ItemData = rwd;

        goGridItem.name = index.ToString();
    }

    private void OnRewardItemRefresh(GameObject goGridItem){
    }

    /// <summary>
    /// Used as the reward grid's sort callback: items are ordered by String.Compare on goodsID, so
    /// the displayed order follows the goods IDs rather than the gift slot order.
    /// </summary>
    public static int DropCustomSort(Transform a, Transform b){
        RewardItem ra = a.gameObject.GetComponent<RewardItem>();
        RewardItem rb = b.gameObject.GetComponent<RewardItem>();
        return String.Compare(ra.ItemData.goodsID, rb.ItemData.goodsID);
    }
}
