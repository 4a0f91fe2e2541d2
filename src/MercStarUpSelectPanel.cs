/*
 * Shows the player's unequipped mercenaries that can serve as star-up material for
 * `StarUpMercArchive` and lets the player pick up to the required number of them. `EnterShow`
 * shows the panel, fills a `ReuseGrid` through `LoadDatas`, then updates the count labels. Clicks
 * on grid items toggle the `IsSelected` flag, which lives on the archive objects held by
 * `DataCenter`, so the flag outlives this panel. After each toggle `selectedArchives` is rebuilt
 * from the visible grid items, and `OnSelectChanged` tells any listener.
 */
using UnityEngine;
using System.Collections.Generic;

public class MercStarUpSelectPanel : MonoBehaviour {
    
    /// <summary>
    /// Written only by `RefreshSelectInfo`: the first label shows how many materials the target's
    /// star needs, and the second shows how many are picked so far.
    /// </summary>
    public UILabel NeedMercNum = null;
    public UILabel SelectMercNum = null;
    
    public GameObject goOkBtn = null;
    public GameObject itemGroup = null;
    public GameObject itemTemp = null;
    public GameObject goGridContent = null;
    
    private ReuseGrid reuseGrid = null;
    /// <summary>
    /// This list is rebuilt from the grid on every accepted toggle. `GetSelectedCount` counts this
    /// list, not the `IsSelected` flags, so a flag set on an archive that is not in the grid is not
    /// counted.
    /// </summary>
    private List<MercDataArchive> selectedArchives = new List<MercDataArchive>();
    public List<MercDataArchive> SelectedArchives
    {
        get { return selectedArchives; }
    }

    public delegate void OnSelectChange(GridItemMerc goItem);
    /// <summary>
    /// Called once per item click after the grid and labels are refreshed. This also happens when
    /// the click was refused because the cap was already reached.
    /// </summary>
    public OnSelectChange OnSelectChanged = null;
    
    /// <summary>
    /// Must be set before `EnterShow`. `GetValidArchives`, `RefreshSelectInfo` and `SelectMerc` all
    /// read its `Star` or `MercID`, and `RefreshSelectInfo` does not check it for null.
    /// </summary>
    public MercDataArchive StarUpMercArchive { get; set; }
    
    void Awake()
    {
        // The grid callbacks and template are wired here, so `LoadDatas` and `RefreshMercs` depend
        // on `Awake` having run. Both return early while `reuseGrid` is still null.
        reuseGrid = new ReuseGrid();
        reuseGrid.OnGridCustomSort = OnGridCustomSort;
        reuseGrid.OnItemDataSave = OnItemDataSave;
        reuseGrid.OnItemRefresh = OnItemRefresh;
        reuseGrid.GridRoot = this.itemGroup;
        reuseGrid.ItemTemplate = this.itemTemp;
        
        UIEventListener.Get(this.goOkBtn).onClick += this.OnOkBtnClick;
    }
    
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
    }
    
    public void EnterShow()
    {
        this.gameObject.SetActive(true);

        this.LoadDatas();

        RefreshSelectInfo();
    }
    
    #region event
    private void OnOkBtnClick(GameObject go)
    {
        // Hiding the panel keeps the `IsSelected` flags and `selectedArchives`. Only
        // `ClearSelected` resets them.
        this.gameObject.SetActive(false);
    }
    #endregion
    
    #region grid
    public void LoadDatas()
    {
        if (reuseGrid == null)
        {
            return;
        }
        // Each `UpdateItem` call between `StartGrid` and `EndGrid` passes a `SeqID`, which reaches
        // `OnItemDataSave` as `itemKey`. Items are then ordered by `OnGridCustomSort`.
        reuseGrid.StartGrid();

        //-更新可用列表（排除已装备）
        var validArchives = GetValidArchives(this.StarUpMercArchive);
        for (int i = 0; i < validArchives.Count; i++)
        {
            MercDataArchive oneData = validArchives[i];

            reuseGrid.UpdateItem(oneData.SeqID);
        }

        reuseGrid.EndGrid();
    }

    /// <summary>
    /// An archive qualifies only if it is not equipped, has the same `MercID` as the target, and
    /// has exactly the star that `QueryMercStarUpMaterialStar` gives for the target's star. If
    /// nothing matches, the list comes back empty and the grid is built with no items.
    /// </summary>
    public static List<MercDataArchive> GetValidArchives(MercDataArchive starUpArchive)
    {
        var validArchives = new List<MercDataArchive>();

        var mercArchives = DataCenter.instance.PlayerArchive.MercDatas;
        var mercKeys = mercArchives.Keys;
        foreach (var mercKey in mercKeys)
        {
            var archive = mercArchives[mercKey];
            //排除已出战的
            if (archive.Equip)
            {
                continue;
            }

            //排除不是被升星佣兵
            if (archive.MercID != starUpArchive.MercID)
            {
                continue;
            }
            //排除不是被升星佣兵的下一等级佣兵
            if (archive.Star != WeaponQuality.QueryMercStarUpMaterialStar(starUpArchive.Star))
            {
                continue;
            }   

            validArchives.Add(archive);
        }
        
        return validArchives;
    }
    
    //-非引用
    void OnItemDataSave(GameObject goGridItem, string itemKey)
    {
        // Binds a grid item to its archive, looked up by the `SeqID` key, and to its config data.
        // It also routes the item's select button to `OnItemSelectBtnClick`.
        GridItemMerc gridItemMerc = goGridItem.GetComponent<GridItemMerc>();
        var mercArchive = DataCenter.instance.PlayerArchive.GetMercArchive(itemKey);

        gridItemMerc.dataArchive = mercArchive;

        gridItemMerc.configData = DataCenter.instance.GetMercData(mercArchive);

        gridItemMerc.OnSelectBtnClick = OnItemSelectBtnClick;

        goGridItem.name = mercArchive.MercID;
    }
    
    private void OnItemRefresh(GameObject goGridItem)
    {
        GridItemMerc gridItemMerc = goGridItem.GetComponent<GridItemMerc>();
        gridItemMerc.RefreshInWarehouse();
    }
    
    /// <summary>
    /// Sorts in descending order: first by base power at level 1, then by power at each archive's
    /// own level, then by star. For example, base powers of 120 and 100 return -1, so the 120 item
    /// comes first. Items that tie on all three keys return 0.
    /// </summary>
    public static int OnGridCustomSort(Transform a, Transform b)
    {
        var gridMerc1 = a.gameObject.GetComponent<GridItemMerc>();
        var gridMerc2 = b.gameObject.GetComponent<GridItemMerc>();
        MercDataArchive mercArchive1 = gridMerc1.dataArchive;
        MercDataArchive mercArchive2 = gridMerc2.dataArchive;
        //-查询MercData
        MercData model1 = gridMerc1.configData;
        MercData model2 = gridMerc2.configData;

        //-按佣兵基础战斗力排序
        float power1 = model1.P0Power(1);
        float power2 = model2.P0Power(1);

        if (power1 > power2)
        {
            return -1;
        }
        else if (power1 < power2)
        {
            return 1;
        }

        power1 = model1.P0Power(mercArchive1.Level);
        power2 = model2.P0Power(mercArchive2.Level);

        if (power1 > power2)
        {
            return -1;
        }
        else if (power1 < power2)
        {
            return 1;
        }

        int star1 = mercArchive1.Star;
        int star2 = mercArchive2.Star;
        if (star1 > star2)
        {
            return -1;
        }
        else if (star1 < star2)
        {
            return 1;
        }

        return 0;
    }
    
    public void RefreshMercs()
    {
        if (reuseGrid == null)
        {
            return;
        }
        reuseGrid.RefreshItems();
    }
    
    private void OnItemSelectBtnClick(GameObject goGridItem)
    {
        // Order matters here. The selection changes first, then the grid items redraw, then the
        // labels are updated, and only then are listeners told.
        Debug.Log("选择上阵佣兵！");
        
        GridItemMerc gridMerc = goGridItem.GetComponentInParent<GridItemMerc>();
        
        SelectMerc(gridMerc);
        
        RefreshMercs();
        
        RefreshSelectInfo();

        if (OnSelectChanged != null)
        {
            OnSelectChanged(gridMerc);
        }
    }
    
    /// <summary>
    /// Clicking a selected item always deselects it, even at the cap. Clicking an unselected item
    /// selects it only while fewer than the needed count are picked. For example, with a need of 2
    /// and 2 already picked, the click is logged and the method returns without rebuilding
    /// `selectedArchives`.
    /// </summary>
    private void SelectMerc(GridItemMerc gridItem)
    {
        if (StarUpMercArchive == null)
        {
            return;
        }
        //--选中与取消的过程
        int needCount = WeaponQuality.QueryMercStarUpMaterialCount(StarUpMercArchive.Star);
        if (gridItem.dataArchive.IsSelected)
        {
            gridItem.dataArchive.IsSelected = false;
        }
        else if(needCount > GetSelectedCount())
        {
            gridItem.dataArchive.IsSelected = true;
        }else{
            Debug.Log("已经选中所需数量的佣兵！");
            return;
        }
        
        //根据表现选择升级所用佣兵（需要遍历GridItems）
        selectedArchives.Clear();
        var gridItems = reuseGrid.GridItems;
        for (int i = 0; i < gridItems.Count; i++)
        {
            var goGrid = gridItems[i].GetComponent<GridItemMerc>();
            
            if (!gridItems[i].activeSelf)
            {
                continue;
            }
            
            if (!goGrid.dataArchive.IsSelected)
            {
                continue;                
            }
            
            selectedArchives.Add(goGrid.dataArchive);
        }
    }
    
    private void RefreshSelectInfo()
    {
        // Concatenating with `string.Empty` turns the integer counts into label text.
        NeedMercNum.text = string.Empty + WeaponQuality.QueryMercStarUpMaterialCount(StarUpMercArchive.Star);
        SelectMercNum.text = string.Empty + GetSelectedCount();
    }

    public int GetSelectedCount()
    {
        return selectedArchives.Count;
    }

    /// <summary>
    /// Clears the flag on each archive in the list before emptying the list. Without this the flags
    /// would stay set on the shared archives the next time the panel opens.
    /// </summary>
    public void ClearSelected()
    {
        for (int i = 0; i < selectedArchives.Count; i++)
		{
            var archive = selectedArchives[i];
            archive.IsSelected = false;
		}
        selectedArchives.Clear();
    }
    #endregion
}
