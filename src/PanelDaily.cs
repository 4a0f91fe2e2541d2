/*
 * Drives the daily sign-in dialog. Awake wires the dialog's button callbacks and DataCenter's
 * daily and day change events, Start adds the pay state handler, and OnDestroy removes all three
 * subscriptions. The OK button checks network time, grants today's reward with a VIP multiplier,
 * and then marks it drawn. For payments, ForceDailyPay records the pay ID in payChecker before
 * calling pay. OnPayStateChanged grants goods only when the checker matches that ID and state.
 */
using System;
using UnityEngine;

public class PanelDaily : MonoBehaviour
{
    public GameObject goDialogPanel;

    private DailyGiftDialog dailyGiftDialog;

    private EntryUIController entryController;

    /// <summary>
    /// Holds the pay ID this panel started, so payment callbacks raised by other panels can be told
    /// apart.
    /// </summary>
    private PayChecker payChecker = new PayChecker();

    private string dailyPayID = "2011";

    // Use this for initialization
    void Awake()
    {
        entryController = GetComponent<EntryUIController>();
        dailyGiftDialog = goDialogPanel.GetComponent<DailyGiftDialog>();
        // Awake needs goDialogPanel to carry a DailyGiftDialog, or these assignments fail.
        dailyGiftDialog.OnSyncTimeBtnClick = OnSyncTimeBtnClick;
        dailyGiftDialog.OnCloseBtnClick = OnCloseBtnClick;
        dailyGiftDialog.OnOkBtnClick = OnOkBtnClick;
        DataCenter.instance.OnDailyChanged += OnDailyChanged;
        DataCenter.instance.OnDayChanged += OnDayChanged;
    }
	
    // Update is called once per frame
    void Update()
    {

    }
    void Start()
    {
        AtomAppUtil.Instance.OnPayStateChanged += OnPayStateChanged;
    }
    void OnDestroy()
    {
        DataCenter.instance.OnDailyChanged -= OnDailyChanged;
        DataCenter.instance.OnDayChanged -= OnDayChanged;
        AtomAppUtil.Instance.OnPayStateChanged -= OnPayStateChanged;
    }

    void OnSyncTimeBtnClick(GameObject go)
    {
        // Phone time is read before the check, and the failure message shows it next to the cached
        // network time.
        DateTime phoneTime = DataCenter.PhoneTime();
        bool succ = DataCenter.instance.CheckNetTime();
        if (succ)
        {
            string info = "刷新成功！" + phoneTime.ToString("yyyy-MM-dd");
            entryController.ShowConfirmDialog(string.Empty, info);
        }
        else
        {
            string info = "刷新失败！请确认网络连接正常，稍后再试！" + phoneTime.ToString("yyyy-MM-dd") + "/" + DataCenter.instance.PhoneCachedNetTime.ToString("yyyy-MM-dd");
            entryController.ShowConfirmDialog(string.Empty, info);
        }
    }
    void OnCloseBtnClick(GameObject go)
    {
        goDialogPanel.SetActive(false);
    }

    void ForceDailyPay()
    {
        // While a pay dialog is open, this returns without saving an ID or calling pay.
        if (AtomAppUtil.Instance.IsPaying == true)
        {
            //支付对话框当前在弹出
            return;
        }

        // The ID is saved before CallPay so OnPayStateChanged can match the result.
        payChecker.SavePayID(dailyPayID);

        AtomAppUtil.Instance.CallPay(dailyPayID);
    }

    void OnOkBtnClick(GameObject go)
    {
        // No reward is granted unless network time verifies; on failure the dialog closes and an
        // error message is shown.
        bool succ = DataCenter.instance.CheckNetTime();
        if (succ == false)
        {
            goDialogPanel.SetActive(false);
            entryController.ShowConfirmDialog(string.Empty, "联网验证失败！请确认网络连接正常，稍后再试！");
            return;
        }
        DailyData rewardData = dailyGiftDialog.TodayRewardData();
        // Null means there is nothing to grant today, and the dialog stays open.
        if (rewardData == null)
        {
            return;
        }
        DataCenter.instance.PlayerArchive.RoleData.LoginDays++;
        int amount = rewardData.Amount;
        VipData vipData = DataCenter.instance.GetDefaultVipData();
        if (vipData.Level >= rewardData.Vip)
        {
            // With Amount 3 and Double 1 the grant becomes 3 × 2 = 6; with Double 0 it stays 3.
            amount *= (rewardData.Double + 1);
        }
        if (DataCenter.instance.IsWeaponGoods(rewardData.RewardType) == true)
        {
            // Weapon goods are added one at a time, so a count of 6 makes six AddGoods calls of 1.
            for (int i = 0; i < amount; i++)
            {
                DataCenter.instance.AddGoods(rewardData.RewardType, 1, GoodsReasons.DailyRewardFree);
            }
        }
        else
        {
            DataCenter.instance.AddGoods(rewardData.RewardType, amount, GoodsReasons.DailyRewardFree);
        }
        // The draw is marked done only after the goods are added.
        dailyGiftDialog.TodayDrawDone(rewardData);
    }

    void OnDailyChanged()
    {
        dailyGiftDialog.Refresh();
    }
    void OnDayChanged()
    {
        OnDailyChanged();
    }
    void OnPayStateChanged(string payID, PayStates state)
    {
        if (payChecker.MatchPayIDAndSuc(payID, state) == false)
        {
            //不是本面板发起的支付或者支付状态不对
            return;
        }
        // Goods are granted by pay ID and the pay history is updated. An analytics event is then
        // counted using the pay data's name.
        DataCenter.instance.AddGoodsByPayID(payID, GoodsReasons.CostCashBuyPoster);
        SmartPosterItem.UpdatePayHistory(payID);

        PayData payData = DataCenter.instance.GetPayData(payID);
        AnalyseUtil.CountEventPack1("每日签到-" + payData.Name + "购买成功次数");
    }

    public void EnterShow()
    {
        goDialogPanel.SetActive(true);
    }
    public bool HasNewDaily()
    {
        // This uses TodayDrawData rather than TodayRewardData; null means today's draw has not
        // been recorded, so the method reports true.
        DailyData rewardData = dailyGiftDialog.TodayDrawData();
        if (rewardData == null)
        {
            return true;
        }
        return false;
    }
}
