/*
 * The mercenary tab, which lists mercenary configs in a reusable grid of GridItemMerc cells sorted
 * by level-1 power, highest first. Awake builds the ReuseGrid and hands it three callbacks:
 * OnItemDataSave binds a cell to a MercData key and its button delegates, OnItemRefresh redraws it
 * in shop mode, and OnGridCustomSort orders the cells. Detail clicks open mercDetail, and buy
 * clicks go to the panel's BuyMerc.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商城佣兵
/// </summary>
public class ShopMerc : ShopCategoryBase
{
    public MercDetailDialog mercDetail;
    /// <summary>
    /// 物品容器组（滚动容器不要挂在其他Panel之下）
    /// </summary>
    public GameObject goItemGroup;
    /// <summary>
    /// 物品模板
    /// </summary>
    public GameObject goItemTemp;
    /// <summary>
    /// 物品滚动容器（重用模式下需要该组件进行重置）
    /// </summary>
    public GameObject goGridContent;

    private ReuseGrid reuseGrid;

    private WeaponTypes showCategoryType = WeaponTypes.All;

    public ShopMerc()
    {

    }

    public override void Awake()
    {
        base.Awake();

        reuseGrid = new ReuseGrid();
        reuseGrid.OnGridCustomSort = OnGridCustomSort;
        reuseGrid.OnItemDataSave = OnItemDataSave;
        reuseGrid.OnItemRefresh = OnItemRefresh;
        reuseGrid.GridRoot = goItemGroup;
        reuseGrid.ItemTemplate = goItemTemp;
    }

    void Start()
    {
        LoadDatas();
    }

    private void Update()
    {
    }

    #region Private Functions

    /// <summary>
    /// Resets the scroll view only when the content has moved away from startPoint; goContent must
    /// carry a UIScrollView.
    /// </summary>
    private void ResetScrollPosition(Vector3 startPoint, GameObject goContent)
    {
        if (startPoint != goContent.transform.position) {
            UIScrollView scrollView = goContent.GetComponent<UIScrollView>();
            scrollView.ResetPosition();
        }
    }

    #endregion

    #region Public Functions

    public override void EnterShow()
    {
        base.EnterShow();
        LoadDatas();
    }

    /// <summary>
    /// 加载佣兵
    /// </summary>
    public void LoadDatas()
    {
        // Returns early if Awake has not yet built the grid.
        if (reuseGrid == null) {
            return;
        }
        // Every UpdateItem call must fall between StartGrid and EndGrid.
        reuseGrid.StartGrid();

        Dictionary<string, MercData> allDatas = DataCenter.instance.MercDatas;
        foreach (string key in allDatas.Keys) {
            MercData weaponData = allDatas[key];
            // showCategoryType keeps its initial value All in this class, so every entry in
            // MercDatas passes the filter.
            if (showCategoryType != WeaponTypes.All && weaponData.WeaponType != showCategoryType) {
                continue;
            }

            reuseGrid.UpdateItem(key);
        }

        reuseGrid.EndGrid();
    }

    /// <summary>
    /// 格子数据转存
    /// </summary>
    /// <param name="goGridItem"></param>
    /// <param name="itemKey"></param>
    private void OnItemDataSave(GameObject goGridItem, string itemKey)
    {
        GridItemMerc gridItem = goGridItem.GetComponent<GridItemMerc>();
        MercData configData = DataCenter.instance.GetMercData(itemKey, true);
        // Shop cells have no archive; RefreshInShop reads only configData.
        gridItem.dataArchive = null;             //缺失数据为null
        gridItem.configData = configData;
        gridItem.OnDetailBtnClick = OnItemDetailBtnClick;       //按钮-详细
        gridItem.OnBuyBtnClick = OnItemBuyBtnClick;     //按钮-购买
        goGridItem.name = configData.ID;
    }

    private void OnItemRefresh(GameObject goGridItem)
    {
        GridItemMerc gridItem = goGridItem.GetComponent<GridItemMerc>();

        gridItem.RefreshInShop();
    }

    /// <summary>
    /// 作为列表排序
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int OnGridCustomSort(Transform a, Transform b)
    {
        // Sorts by floored level-1 power in descending order: a at 120.7 and b at 95 give 120 >
        // 95, so -1 puts a first; equal floored values give 0.
        GridItemMerc aItem = a.gameObject.GetComponent<GridItemMerc>();
        int aCombat = Mathf.FloorToInt(aItem.configData.P0Power(1));
        GridItemMerc bItem = b.gameObject.GetComponent<GridItemMerc>();
        int bCombat = Mathf.FloorToInt(bItem.configData.P0Power(1));

        if (aCombat > bCombat) {
            return -1;
        }

        if (aCombat < bCombat) {
            return 1;
        }

        return 0;
    }

    #endregion

    #region Ui Event 

    /// <summary>
    /// 点击详情
    /// </summary>
    /// <param name="goGridItem"></param>
    private void OnItemDetailBtnClick(GameObject goGridItem)
    {
        Debug.Log("佣兵详情！");

        // GridItemMerc passes its own GameObject, so the lookup finds the component on it or on a
        // parent.
        GridItemMerc gridItem = goGridItem.GetComponentInParent<GridItemMerc>();

        mercDetail.configData = gridItem.configData;
        mercDetail.EnterShow();
    }

    /// <summary>
    /// 点击购买
    /// </summary>
    /// <param name="goGridItem"></param>
    private void OnItemBuyBtnClick(GameObject goGridItem)
    {
        Debug.Log("购买佣兵！");
        GridItemMerc gridItem = goGridItem.GetComponentInParent<GridItemMerc>();
        MercData mercData = gridItem.configData;
        // Payment and the result dialogs are handled by BuyMerc.
        EntryController.panelShop.BuyMerc(mercData);
    }

    #endregion

}
