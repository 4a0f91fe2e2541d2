/*
 * Builds the task list from the player's task archive. Awake subscribes to task and day change
 * events and configures a ReuseGrid with callbacks that bind each key to a TaskGridItem, refresh
 * it and order rows. On either event, OnTaskChanged resets the scroll view if it has moved, resets
 * expired tasks, rebuilds shownArchiveDatas with one entry per SubID, and then pushes those keys
 * through the grid. Clicking a row's draw button marks the task drawn, grants its rewards and
 * calls DataCenter.ChangeTask.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PanelTask : MonoBehaviour
{
    public UnityEngine.GameObject backBtn;

    public UnityEngine.GameObject goContent;
    public UnityEngine.GameObject goGrid;
    public UnityEngine.GameObject goItemTemp;

    private EntryUIController entryController;
    /// <summary>
    /// World position of the content at Awake; ResetScrollPosition compares against it to tell
    /// whether the list was scrolled.
    /// </summary>
    private Vector3 contentPoint = Vector3.zero;

    /// <summary>
    /// Keyed by task SubID, so tasks that share a SubID show as one row, the one that
    /// TaskCustomSortImpl ranks first.
    /// </summary>
    private Dictionary<string, TaskDataArchive> shownArchiveDatas = new Dictionary<string, TaskDataArchive>();
    private ReuseGrid reuseGrid;

    void Awake() {
        entryController = GetComponent<EntryUIController> ();
        contentPoint = goContent.transform.position;

        DataCenter.instance.OnTaskChanged += (OnTaskChanged);
        DataCenter.instance.OnDayChanged += (OnDayChanged);

        reuseGrid = new ReuseGrid ();
        reuseGrid.OnGridCustomSort = OnGridCustomSort;
        reuseGrid.OnItemDataSave = OnItemDataSave;
        reuseGrid.OnItemRefresh = OnItemRefresh;

        reuseGrid.GridRoot = goGrid;
        reuseGrid.ItemTemplate = goItemTemp;
    }

    // Use this for initialization
    void Start ()
    {
        UIEventListener.Get (backBtn).onClick += OnBackBtnClick;
    }
	
    // Update is called once per frame
    void Update ()
    {

    }

    void OnDestroy() {
        DataCenter.instance.OnTaskChanged -= (OnTaskChanged);
        DataCenter.instance.OnDayChanged -= (OnDayChanged);
    }

    /// <summary>
    /// Only activates the panel; the list contents come from the task and day change handlers.
    /// </summary>
    public void EnterShow() {
        entryController.goPanelTask.SetActive (true);
    }

    void OnBackBtnClick(GameObject go)
    {
        entryController.BackPrevPanel ();
    }

    private void ResetScrollPosition() {
        Vector3 currPoint = goContent.transform.position;
        // Resets the scroll view only when the content has moved from its Awake position.
        if (contentPoint != currPoint) {
            UIScrollView uiScrollView = goContent.GetComponent<UIScrollView> ();
            uiScrollView.ResetPosition ();
        }
    }

    void OnTaskChanged() {
        ResetScrollPosition ();
        RefreshTaskDatas ();

        LoadTasks ();
    }

    void OnDayChanged() {
        OnTaskChanged ();
    }

    /// <summary>
    /// Also rebuilds the task data, so calling it can reset expired tasks as a side effect. It
    /// returns true as soon as any shown task is completed but not yet drawn.
    /// </summary>
    public bool HasNewTask() {
        RefreshTaskDatas ();

        foreach (string subID in shownArchiveDatas.Keys) {
            TaskDataArchive one = shownArchiveDatas [subID];
            if (!one.IsDraw && one.IsCompeleted) {
                return true;
            }
        }

        return false;
    }

    void RefreshTaskDatas() {
        CheckTaskExpired ();
        SortShownTasks ();
    }

    void CheckTaskExpired() {
        DateTime currTime = DataCenter.instance.PhoneCachedNetTime;
        string currDay = currTime.ToString("yyyy-MM-dd");

        Dictionary<string, TaskDataArchive> allArchiveData = DataCenter.instance.PlayerArchive.TaskDatas;
        foreach (string archiveID in allArchiveData.Keys) {
            TaskDataArchive archiveData = allArchiveData [archiveID];
            TaskData taskData = DataCenter.instance.GetTaskData (archiveData.ID);
            // Completed-show tasks never expire here; every other task is reset for the current
            // day once IsExpired reports it past its ExpireDay.
            if (taskData.IsCompletedShowTask())
            {
                //continue skip
            }
            else if (archiveData.IsExpired ( currTime, taskData.ExpireDay ))
            {
                archiveData.ResetTask (currDay);
            }
        }
    }

    void SortShownTasks() {
        Dictionary<string, TaskData> allData = DataCenter.instance.TaskDatas;
        // Rebuilt from scratch on each call, so tasks that no longer qualify drop out of the list.
        shownArchiveDatas.Clear ();
        foreach (string taskID in allData.Keys) {
            TaskData taskData = allData [taskID];

            TaskDataArchive archiveData = null;

            TaskDataArchive cachedArchiveData = DataCenter.instance.PlayerArchive.GetTaskArchive (taskData.ID);
            TaskDataArchive visitedArchiveData;

            archiveData = cachedArchiveData;
            // A completed-show task is listed only while it is completed and not yet drawn.
            if (taskData.IsCompletedShowTask () && ( !archiveData.IsCompeleted || archiveData.IsDraw)) {
                //continue skip
            } else {
                if (shownArchiveDatas.TryGetValue (taskData.SubID, out visitedArchiveData)) {
                    int compareInt = TaskCustomSortImpl (cachedArchiveData, visitedArchiveData);
                    // A tie or a better rank keeps the task currently being visited. Example: a
                    // drawn task already stored and a completed, undrawn one arriving with the
                    // same SubID gives −1, so the undrawn one replaces it.
                    if (compareInt <= 0) {
                        archiveData = cachedArchiveData;
                    } else {
                        archiveData = visitedArchiveData;
                    }
                }

                shownArchiveDatas [taskData.SubID] = archiveData;
            }
        }
    }

    /// <summary>
    /// Binds a grid row to the archive for its SubID key and names the GameObject after the task
    /// ID.
    /// </summary>
    void OnItemDataSave(GameObject goGridItem, string itemKey) {
        TaskGridItem taskGridItem = goGridItem.GetComponent<TaskGridItem> ();
        TaskDataArchive archiveData = shownArchiveDatas [itemKey];
        taskGridItem.archiveData = archiveData;
        taskGridItem.OnDrawBtnClick = OnDrawBtnClick;

        goGridItem.name = archiveData.ID;
    }

    void OnItemRefresh(GameObject goGridItem) {
        TaskGridItem taskGridItem = goGridItem.GetComponent<TaskGridItem> ();

        taskGridItem.Refresh ();
    }

    /// <summary>
    /// Each key of shownArchiveDatas is passed to the grid between StartGrid and EndGrid.
    /// </summary>
    void LoadTasks() {
        reuseGrid.StartGrid ();

        foreach (string taskID in shownArchiveDatas.Keys) {
            reuseGrid.UpdateItem (taskID);
        }

        reuseGrid.EndGrid ();
    }

    /// <summary>
    /// Grid sort callback; it reads the archives already bound to the rows by OnItemDataSave, so it
    /// needs rows that have been bound.
    /// </summary>
    public static int OnGridCustomSort(Transform a, Transform b)
    {
        TaskGridItem uiTaskA = a.gameObject.GetComponent<TaskGridItem>();
        TaskDataArchive taskA = uiTaskA.archiveData;

        TaskGridItem uiTaskB = b.gameObject.GetComponent<TaskGridItem>();
        TaskDataArchive taskB = uiTaskB.archiveData;

        return TaskCustomSortImpl (taskA, taskB);
    }

    /// <summary>
    /// A negative result places archiveData1 first. Equal ranks fall back to string.Compare on the
    /// IDs. Example: a completed, undrawn task against an incomplete one returns −1, and an
    /// incomplete task against a drawn one also returns −1.
    /// </summary>
    public static int TaskCustomSortImpl (TaskDataArchive archiveData1, TaskDataArchive archiveData2)
    {
        // 任务有如下状态，排序优先级如下
        // 1. 已完成未领取 最高优先级
        // 2. 未完成且未领取 次高优先级
        // 3. 已完成已领取 最低优先级
        if (archiveData1.IsDraw)
        {
            if (archiveData2.IsDraw)
            {
                return string.Compare(archiveData1.ID, archiveData2.ID);
            }
            else
            {
                return 1;
            }
        }
        else if (archiveData1.IsCompeleted)
        {
            if (archiveData2.IsCompeleted && ! archiveData2.IsDraw)
            {
                return string.Compare(archiveData1.ID, archiveData2.ID);
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (archiveData2.IsDraw)
            {
                return -1;
            }
            else if (archiveData2.IsCompeleted)
            {
                return 1;
            }
            else
            {
                return string.Compare(archiveData1.ID, archiveData2.ID);
            }
        }
    }

    void OnDrawBtnClick (GameObject goItem)
    {
        TaskGridItem uiTask = goItem.GetComponent<TaskGridItem>();
        TaskDataArchive archiveData = uiTask.archiveData;
        TaskData taskData = DataCenter.instance.GetTaskData(archiveData.ID);

        string eventTask = taskData.Name;
        // 领取待领取的任务奖励
        archiveData.IsDraw = true;

        if (taskData.IsCompletedShowTask())
        {
            if ( taskData.IsVipTask() ) 
            {
                // A VIP task grants every remaining daily use at once and consumes that same
                // count, leaving none for the day.
                int drawTimes = VipCenter.instance.QueryLeftAmount(VipCheckTypes.DailyRakeCard);
                VipCenter.instance.CostEnable(VipCheckTypes.DailyRakeCard, drawTimes);

                DataCenter.instance.AddGoods("62003", drawTimes, GoodsReasons.DailyRewardVip);
            }
            else if ( taskData.IsMonthCardTask() )
            {
                // The progress text is read before CostMonthCard, so the analytics event records
                // the progress as it was before this draw.
                eventTask = taskData.Name + DataCenter.instance.PlayerArchive.RoleMonthCardData.DrawProgressString();
                MonthCardData monthCardData = DataCenter.instance.MonthCard;
                DataCenter.instance.CostMonthCard();

                if (monthCardData.GiftAmount1 > 0) {
                    DataCenter.instance.AddGoods(monthCardData.GiftID1, monthCardData.GiftAmount1, GoodsReasons.DailyRewardMonthCard);
                }
                if (monthCardData.GiftAmount2 > 0) {
                    DataCenter.instance.AddGoods(monthCardData.GiftID2, monthCardData.GiftAmount2, GoodsReasons.DailyRewardMonthCard);
                }
                if (monthCardData.GiftAmount3 > 0) {
                    DataCenter.instance.AddGoods(monthCardData.GiftID3, monthCardData.GiftAmount3, GoodsReasons.DailyRewardMonthCard);
                }
                if (monthCardData.GiftAmount4 > 0) {
                    DataCenter.instance.AddGoods(monthCardData.GiftID4, monthCardData.GiftAmount4, GoodsReasons.DailyRewardMonthCard);
                }
            }
        }
        else
        {
            // Only reward slots with a positive amount are granted; empty slots are skipped.
            if (taskData.Reward1Amount > 0) {
                DataCenter.instance.AddGoods(taskData.Reward1, taskData.Reward1Amount, GoodsReasons.TaskReward);
            }
            if (taskData.Reward2Amount > 0) {
                DataCenter.instance.AddGoods(taskData.Reward2, taskData.Reward2Amount, GoodsReasons.TaskReward);
            }
            if (taskData.Reward3Amount > 0) {
                DataCenter.instance.AddGoods(taskData.Reward3, taskData.Reward3Amount, GoodsReasons.TaskReward);
            }
            if (taskData.Reward4Amount > 0) {
                DataCenter.instance.AddGoods(taskData.Reward4, taskData.Reward4Amount, GoodsReasons.TaskReward);
            }
        }

        AnalyseUtil.CountEventTask(eventTask);

        // 通知任务状态变化，客户端刷新当前显示任务列表
        DataCenter.instance.ChangeTask();
        entryController.ShowConfirmDialog("恭喜！奖励领取成功！");
    }
}
