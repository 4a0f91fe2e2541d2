/*
 * Drives the daily sign-in reward window. Refresh first decides which reward is current: the one
 * whose archive carries today's date, otherwise the next undrawn one from TodayRewardData and
 * QueryDrawKey, which also restarts a week once every day has been drawn. On its first call it
 * builds one DailyGiftItem per day of that week from goItemTemp. On every call it rebinds those
 * items to the current week and sorts them by day. TodayDrawDone records a claim, while button
 * clicks are only forwarded through the public delegates, so the owner decides when to claim and
 * refresh.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 签到界面
/// </summary>
public class DailyGiftDialog : MonoBehaviour
{
    public delegate void DialogBtnDelegate(GameObject dialog);
    public DialogBtnDelegate OnSyncTimeBtnClick;
    public DialogBtnDelegate OnCloseBtnClick;
    public DialogBtnDelegate OnOkBtnClick;

    // 校准时间按钮
    public GameObject goSyncTimeBtn;

    // 确认按钮
    public GameObject goOkBtn;

    // 关闭按钮
    public GameObject goCloseBtn;

    // 奖励项模板
    public GameObject goItemTemp;

    // 每日奖励格子排版
    public UIGrid dailyGrid;

    // 领取的天数
    private int addDay;

    // 只在第一周显示
    public List<GameObject> specialWeek1 = new List<GameObject>();

    /// <summary>
    /// Filled by the first Refresh and reused afterwards, so the number of items stays that of the
    /// first week shown.
    /// </summary>
    private List<DailyGiftItem> items = new List<DailyGiftItem>();

    void Awake()
    {
    }

    void Start()
    {
        UIEventListener.Get(goSyncTimeBtn).onClick += OnSyncTimeClicked;
        UIEventListener.Get(goOkBtn).onClick += OnOkClicked;
        UIEventListener.Get(goCloseBtn).onClick += OnCloseClicked;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 查找今天领取的数据
    /// </summary>
    /// <returns></returns>
    public DailyData TodayDrawData()
    {
        DailyData data = null;
        // Dates are compared as yyyy-MM-dd strings built from the cached network time, so a claim
        // counts as today's only when TodayDrawDone stamped the same calendar string.
        string today = DataCenter.instance.PhoneCachedNetTime.ToString("yyyy-MM-dd");
        Dictionary<DailyKey, DailyDataArchive> datas = DataCenter.instance.PlayerArchive.DailyDatas;
        // Returns the config data for the first matching key in dictionary order; null means
        // nothing was claimed today.
        foreach (DailyKey key in datas.Keys)
        {
            DailyDataArchive dataArchive = datas[key];
            if (dataArchive.DrawTime == today)
            {
                data = DataCenter.instance.GetDailyData(key);
                break;
            }
        }

        return data;
    }

    /// <summary>
    /// 查找最近的一个领取奖励
    /// </summary>
    /// <returns></returns>
    public DailyData TodayRewardData()
    {
        DailyData data = TodayDrawData();
        if (data != null)
        {
            return data;
        }

        // 今天不是领取时间，取得最近的可以领取的奖励
        int weeks = 1;
        int days = 1;
        // weeks comes back as the largest week seen by QueryDrawKey, and it is used below as the
        // week to restart.
        DailyKey dataKey = QueryDrawKey(out weeks, out days);
        if (dataKey == null)
        {
            // 没有可以领取的，是已经领取了最后一个，准备开始新的一周
            // 将所有参与领取置为false

            Dictionary<DailyKey, DailyDataArchive> allDatas = DataCenter.instance.PlayerArchive.GetDailyWeekArchives(weeks);
            // Clearing IsDrawDone on every archive of that week makes all its days claimable
            // again. Example: if keys (1,1) to (1,7) are all drawn, weeks is 1, so week 1 is
            // cleared and the reward becomes day 1 of week 1.
            foreach (DailyKey key in allDatas.Keys)
            {
                DailyDataArchive dataArchive = allDatas[key];
                dataArchive.IsDrawDone = false;
            }

            // 准备新的一周的数据
            dataKey = new DailyKey() { Week = weeks, Day = 1 };
        }

        data = DataCenter.instance.GetDailyData(dataKey);
        return data;
    }

    // 查找即将可以领取的数据Key（如果没有则返回null）
    private DailyKey QueryDrawKey(out int weeks, out int days)
    {
        // Walks the archives in dictionary order and stops at the first one not yet drawn,
        // returning its key. weeks and days end as the largest Week and Day among the keys visited
        // up to that stop, or across all keys when every archive is drawn. Neither ever drops
        // below 1.
        DailyKey dataKey = null;
        weeks = 1;
        days = 1;

        // 周、天的总数
        Dictionary<DailyKey, DailyDataArchive> datas = DataCenter.instance.PlayerArchive.DailyDatas;
        foreach (DailyKey key in datas.Keys)
        {
            DailyDataArchive dataArchive = datas[key];

            if (weeks < key.Week)
            {
                weeks = key.Week;
            }

            if (days < key.Day)
            {
                days = key.Day;
            }

            if (!dataArchive.IsDrawDone)
            {
                if (dataKey == null)
                {
                    dataKey = key;
                }
                else if (key.Week < dataKey.Week)
                {
                    dataKey = key;
                }
                else if ((key.Week == dataKey.Week) && (key.Day < dataKey.Day))
                {
                    dataKey = key;
                }

                // 找到退出遍历
                break;
            }
        }

        return dataKey;
    }

    /// <summary>
    /// 当日数据领取完成
    /// </summary>
    /// <param name="dailyData"></param>
    public void TodayDrawDone(DailyData dailyData)
    {
        // 保存状态
        DailyDataArchive archive = DataCenter.instance.PlayerArchive.GetDailyArchive(dailyData.dataKey);
        // Setting the flag and today's date is what lets TodayDrawData recognise this claim on a
        // later Refresh the same day.
        archive.IsDrawDone = true;
        archive.DrawTime = DataCenter.instance.PhoneCachedNetTime.ToString("yyyy-MM-dd");

        // DataCenter is notified only after both archive fields have been set.
        DataCenter.instance.ChangeDaily();

        // 领取天数加1
        addDay += 1;
    }

    // 刷新签到界面
    public void Refresh()
    {
        // 计算当前可以领取的数据信息
        DailyData currDailyData = TodayDrawData();
        // If today's reward is already claimed, it is shown with the claim button hidden.
        // Otherwise the next claimable reward is shown together with the button.
        if (currDailyData != null)
        {
            // 隐藏领取按钮
            goOkBtn.SetActive(false);
        }
        else
        {
            currDailyData = TodayRewardData();

            // 显示领取按钮
            goOkBtn.SetActive(true);
        }

        // 当前周的列表信息
        Dictionary<DailyKey, DailyData> dailyDatas = DataCenter.instance.GetDailyWeekDatas(currDailyData.dataKey.Week);
        if (items.Count == 0)
        {
            // 第一次显示时创建物品（数量和配置表匹配）
            goItemTemp.SetActive(false);
            foreach (DailyKey key in dailyDatas.Keys)
            {
                GameObject go = GameObject.Instantiate(goItemTemp) as GameObject;
                go.SetActive(true);

                DailyGiftItem item = go.GetComponent<DailyGiftItem>();
                item.dailyData = dailyDatas[key];

                this.dailyGrid.AddChild(go.transform);
                // Copies the template's local scale onto the clone after it has been added to the
                // grid.
                go.transform.localScale = goItemTemp.transform.localScale;

                items.Add(item);
            }
        }

        // 刷新物品（物品显示状态中心控制）
        DailyKey dailyKey = new DailyKey();
        dailyKey.Week = currDailyData.dataKey.Week;

        for (int i = 0; i < items.Count; i++)
        {
            DailyGiftItem item = items[i];
            dailyKey.Day = item.dailyData.dataKey.Day;

            // Rebinding by day number lets the same item objects show another week's data and draw
            // state.
            item.dailyData = DataCenter.instance.GetDailyData(dailyKey);
            DailyDataArchive dataArchive = DataCenter.instance.PlayerArchive.GetDailyArchive(dailyKey);
            item.Refresh(dataArchive);
        }

        // 自定义排序
        // 自定义排序时需要设置项(Description)右下角的Depth
        dailyGrid.sorting = UIGrid.Sorting.Custom;
        dailyGrid.onCustomSort = DayCustomSort;
        dailyGrid.repositionNow = true;
        // With DayCustomSort, the items end in ascending day order whatever order they were
        // created in.
        this.dailyGrid.Reposition();

        Debug.Log("当前为第" + currDailyData.dataKey.Week + "周");

        // 摇钱树只在第一周出现
        bool isSpecial = true;
        // Week 1, or any week value at or below 1, keeps the special objects visible; week 2 and
        // later hide them.
        if (currDailyData.dataKey.Week > 1)
        {
            // 要大于1，避免出现0的情况
            isSpecial = false;
        }

        foreach (GameObject equip in specialWeek1)
        {
            equip.SetActive(isSpecial);
        }
    }

    // 动态排序
    public static int DayCustomSort(Transform a, Transform b)
    {
        // Orders by dataKey.Day ascending, and equal days compare as 0.
        DailyGiftItem item1 = a.gameObject.GetComponent<DailyGiftItem>();
        DailyGiftItem item2 = b.gameObject.GetComponent<DailyGiftItem>();
        if (item1.dailyData.dataKey.Day < item2.dailyData.dataKey.Day)
        {
            return -1;
        }
        else if (item1.dailyData.dataKey.Day > item2.dailyData.dataKey.Day)
        {
            return 1;
        }
        return 0;
    }

    // 立即校准时间按钮响应
    private void OnSyncTimeClicked(GameObject go)
    {
        // Forwards the click with the dialog's own GameObject; nothing happens if no handler is
        // assigned.
        if (OnSyncTimeBtnClick != null)
        {
            OnSyncTimeBtnClick(this.gameObject);
        }
    }

    // 确定签到按钮响应
    private void OnOkClicked(GameObject go)
    {
        if (OnOkBtnClick != null)
        {
            OnOkBtnClick(this.gameObject);
        }
    }

    // 关闭签到按钮响应
    private void OnCloseClicked(GameObject go)
    {
        if (OnCloseBtnClick != null)
        {
            OnCloseBtnClick(this.gameObject);
        }
    }
}
