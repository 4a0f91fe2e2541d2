/*
 * Queues popup data added during a frame and, on the next Update, turns each entry into a shown
 * WidgetPopupItem under a UIGrid, then trims the grid to MaxCount. For each queued entry it reuses
 * an expired item with the same ItemID or instantiates the hidden prefab, renames it with a rising
 * counter, parents it to the grid, restores the prefab's scale and calls Show. Awake must run
 * before AddPopupItem because it creates the lists.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class WidgetPopupList : WidgetBase {
    public UIGrid popupGrid;
    public GameObject goPopupItemPrefab;
    /// <summary>
    /// 弹出项的命名计数
    /// </summary>
    private int popupName = 0;
    public int MaxCount { get; set; }
    public List<PopupItemData> PopupItemDatas { get; set; }
    public List<WidgetPopupItem> AllPopupItems { get; set; }

    // Use this for initialization
    void Awake() {
        // Default cap of six entries; a value set after Awake replaces it.
        MaxCount = 6;
        PopupItemDatas = new List<PopupItemData>();
        AllPopupItems = new List<WidgetPopupItem>();
        // 隐藏预置
        goPopupItemPrefab.SetActive(false);
    }

    // Use this for initialization
    void Start() {
    }

    void OnDestroy() {
    }

    // Update is called once per frame
    void Update() {
        UpdateItem();
    }

    public void AddPopupItem(PopupItemData itemData) {
        // Null data is dropped; nothing is built until the next Update.
        if (itemData == null) {
            return;
        }
        PopupItemDatas.Add(itemData);

    }

    void UpdateItem() {
        for (int i = 0, max = PopupItemDatas.Count; i < max; i++) {
            PopupItemData itemData = PopupItemDatas[i];
            GameObject goPopupItemPrefabs = goPopupItemPrefab;
            GameObject goNewItem = null;
            WidgetPopupItem newItem = null;
            
            for (int j = 0; j < AllPopupItems.Count; j++) {
                WidgetPopupItem item = AllPopupItems[j];
                // 同样的Item弹窗不需要生成多次
                if (item.ItemData.ItemID == itemData.ItemID && item.IsExpired) {
                    goNewItem = item.gameObject;
                    break;
                }
            }

            if (goNewItem == null) {
                // 没有则添加新的
                goNewItem = GameObject.Instantiate(goPopupItemPrefabs) as GameObject;
                // Each instantiated item stays in AllPopupItems for later reuse; this class never
                // destroys them.
                AllPopupItems.Add(goNewItem.GetComponent<WidgetPopupItem>());
            }
            popupName++;
            goNewItem.name = popupName.ToString();
            goNewItem.SetActive(true);

            // 处理列表GRID
            popupGrid.AddChild(goNewItem.transform);

            // 处理自身缩放，因为复制预置时被带过来了
            goNewItem.transform.localScale = goPopupItemPrefabs.transform.localScale;

            newItem = goNewItem.GetComponent<WidgetPopupItem>();
            newItem.OnItemShowDone = new WidgetPopupItem.ActionDelegate(OnItemShowDone);

            // 准备数据和播放效果
            newItem.ItemData = PopupItemDatas[i];
            newItem.Show();
        }

        // 弹出队列中如果有消息，则刷新列表
        if (PopupItemDatas.Count > 0) {
            popupGrid.repositionNow = true;
            popupGrid.Reposition();
            // The queue is emptied only after every entry has been shown, so each batch is handled
            // once.
            PopupItemDatas.Clear();

            // 执行移除机制，超处最大就移除顶部
            List<Transform> allChilds = popupGrid.GetChildList();
            if (allChilds.Count > this.MaxCount) {
                // Hides the oldest surplus: with 8 children and MaxCount 6, the first two in the
                // grid's child list are hidden.
                int i = allChilds.Count - this.MaxCount;
                for (int j = 0; j < i; j++) {
                    Transform t = allChilds[j];

                    WidgetPopupItem wpi = t.GetComponent<WidgetPopupItem>();
                    wpi.Hide();
                }
                // 执行重排
                popupGrid.repositionNow = true;
                popupGrid.Reposition();
            }
        }
    }

    void OnItemShowDone(WidgetPopupItem item) {
        // Flags the grid to lay out again after an entry hides.
        popupGrid.repositionNow = true;
    }
}
