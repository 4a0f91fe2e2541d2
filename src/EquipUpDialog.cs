/*
 * Drives the equipment upgrade dialog, which has four parts. Category buttons pick an equipment
 * slot. A buff grid shows each stat now and at the next level. A material grid lists what the
 * current level costs. A go-level grid lists the levels that produce the selected material. All
 * equipment and role level reads and writes go through the EquipUpInfoBase returned by
 * GetRoleEquipInfo. Selection flows from category to material to the go-level panel. Each upgrade
 * checks, charges materials and coin, raises the level by one, then redraws through Refresh.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fallback level source whose methods only log an unsupported-call message; EquipLevel and
/// RoleLevel return 0 and EquipLevelUp changes nothing.
/// </summary>
public class EquipUpInfoBase
{
    public virtual int EquipLevel(string equipCategoryID)
    {
        Debug.Log("读取装备等级，不支持的接口方法！");
        return 0;
    }
    public virtual void EquipLevelUp(string equipCategoryID, int upLevel)
    {
        Debug.Log("装备提升等级，不支持的接口方法！");
    }
    public virtual int RoleLevel()
    {
        Debug.Log("读取角色等级，不支持的接口方法！");
        return 0;
    }
}

/// <summary>
/// Level source for a mercenary; with no ItemData assigned, both equipment and role level read as 1
/// and upgrades are refused with a log message.
/// </summary>
internal class EquipUpInfoMerc : EquipUpInfoBase
{
    public MercDataArchive ItemData { get; set; }
    public override int EquipLevel(string equipCategoryID)
    {
        if (ItemData == null)
        {
            // 没数据时，装备一级
            return 1;
        }
        return ItemData.GetEquipLevel(equipCategoryID);
    }
    public override void EquipLevelUp(string equipCategoryID, int upLevel)
    {
        if (ItemData == null)
        {
            Debug.Log("无法升级未知角色装备！");
            return;
        }
        // Each of the five known category IDs adds upLevel to one of EquipLevel1 to EquipLevel5;
        // an unknown ID only logs, but TotalData is still refreshed below.
        switch (equipCategoryID)
        {
            case "50001":
                ItemData.EquipLevel1 += upLevel;
                break;
            case "50002":
                ItemData.EquipLevel2 += upLevel;
                break;
            case "50003":
                ItemData.EquipLevel3 += upLevel;
                break;
            case "50004":
                ItemData.EquipLevel4 += upLevel;
                break;
            case "50005":
                ItemData.EquipLevel5 += upLevel;
                break;
            default:
                Debug.Log("佣兵未知装备升级！" + equipCategoryID);
                break;
        }
        // Recomputes the merc's aggregate data so it reflects the changed equipment level.
        ItemData.TotalData.Refresh();
    }
    public override int RoleLevel()
    {
        if (ItemData == null)
        {
            // 没数据时，为一级
            return 1;
        }
        return ItemData.Level;
    }
}

/// <summary>
/// Level source for the player character, reading and writing DataCenter's PlayerArchive.RoleData
/// directly.
/// </summary>
internal class EquipUpInfoPlayer : EquipUpInfoBase
{
    public override int EquipLevel(string equipCategoryID)
    {
        return DataCenter.instance.PlayerArchive.RoleData.GetEquipLevel(equipCategoryID);
    }
    public override void EquipLevelUp(string equipCategoryID, int upLevel)
    {
        DataCenter.instance.PlayerArchive.RoleData.EquipLevelUp(equipCategoryID, upLevel);
        // Refresh comes after the level change so the totals are derived from the new level.
        DataCenter.instance.PlayerArchive.RoleData.TotalData.Refresh();
    }
    public override int RoleLevel()
    {
        return DataCenter.instance.PlayerArchive.RoleData.RoleLevel;
    }
}

public class EquipUpDialog : MonoBehaviour
{
    public delegate void ItemBtnDelegate(GameObject item);
    public ItemBtnDelegate OnCategoryChoose;
    public UILabel equipName;
    public GameObject goBuffItemGroup;
    public GameObject goBuffItemTemp;

    public GameObject goEquipUpPanel;
    public GameObject goMaterialItemGroup;
    public GameObject goMaterialItemTemp;
    public UILabel equipUpCoinLabel;
    public GameObject equipUpBtn;
    public GameObject equipUpMaxBtn;

    public GameObject goGoLevelPanel;
    public UISprite materialBGSprite;
    public UISprite materialSprite;
    public UILabel materialName;
    public UILabel materialAmount;
    public GameObject goEquipDropGroup;
    public GameObject goEquipDropTemp;

    public GameObject goDismissBtn;

    /// <summary>
    /// Each button carries EquipUpCategoryBtn and UIToggle; list order defines the indices used by
    /// SelectCategory and QueryCategoryIndexByID.
    /// </summary>
    public List<GameObject> categoryBtns = new List<GameObject>();
    EquipUpCategoryBtn selectedCategory;
    public EquipUpCategoryBtn SelectedCategory
    {
        get { return selectedCategory; }
        set { selectedCategory = value; }
    }
    EquipUpMaterialItem selectedMaterial;
    public EquipUpMaterialItem SelectedMaterial
    {
        get { return selectedMaterial; }
        set { selectedMaterial = value; }
    }
    ReuseGrid reuseGridBuff;
    ReuseGrid reuseGridMaterial;
    ReuseGrid reuseGridGoLevel;
    /// <summary>
    /// Materials for the selected category at its current level; material grid keys are indices
    /// into this list, so it must not change between RefreshMaterialGrid and the item callbacks.
    /// </summary>
    List<EquipUpMaterialData> cachedMaterials;
    /// <summary>
    /// Rows of the buff grid, rebuilt by QueryBuffChangeList; buff grid keys are indices into it.
    /// </summary>
    List<EquipUpBuffPairData> buffChanges = new List<EquipUpBuffPairData>();
    /// <summary>
    /// Must be set before the dialog is used: level info, category buttons and all dialogs go
    /// through it.
    /// </summary>
    public EntryUIController EntryRoot { get; set; }

    /// <summary>
    /// Grids are built here so they exist before Start or EnterShow; the Refresh methods call the
    /// Load methods again, which do nothing once a grid exists.
    /// </summary>
    void Awake()
    {
        LoadReuseGridBuff();
        LoadReuseGridMaterial();
        LoadReuseGridGoLevel();
    }

    // Use this for initialization
    void Start()
    {
        // Click handlers are attached once, for the dismiss, category, upgrade and upgrade-max
        // buttons.
        UIEventListener.Get(goDismissBtn).onClick += OnDismissBtnClick;
        for (int i = 0; i < categoryBtns.Count; i++)
        {
            UIEventListener.Get(categoryBtns[i]).onClick += OnCategoryBtnClick;
        }
        UIEventListener.Get(equipUpBtn).onClick += OnEquipUpBtnClick;
        UIEventListener.Get(equipUpMaxBtn).onClick += OnEquipUpMaxBtnClick;
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region BuffGrid
    /// <summary>
    /// Binds the buff grid to buffChanges through the save and refresh callbacks, with no custom
    /// sort; the other two Load methods follow the same pattern.
    /// </summary>
    void LoadReuseGridBuff()
    {
        if (reuseGridBuff == null)
        {
            reuseGridBuff = new ReuseGrid();
            reuseGridBuff.OnGridCustomSort = null;
            reuseGridBuff.OnItemDataSave = OnItemDataSaveBuff;
            reuseGridBuff.OnItemRefresh = OnItemRefreshBuff;
            reuseGridBuff.GridRoot = goBuffItemGroup;
            reuseGridBuff.ItemTemplate = goBuffItemTemp;
        }
    }
    #endregion

    #region MaterialGrid
    void LoadReuseGridMaterial()
    {
        if (reuseGridMaterial == null)
        {
            reuseGridMaterial = new ReuseGrid();
            reuseGridMaterial.OnGridCustomSort = null;
            reuseGridMaterial.OnItemDataSave = OnItemDataSaveMaterial;
            reuseGridMaterial.OnItemRefresh = OnItemRefreshMaterial;
            reuseGridMaterial.GridRoot = goMaterialItemGroup;
            reuseGridMaterial.ItemTemplate = goMaterialItemTemp;
        }
    }
    #endregion

    #region GoLevelGrid
    void LoadReuseGridGoLevel()
    {
        if (reuseGridGoLevel == null)
        {
            reuseGridGoLevel = new ReuseGrid();
            reuseGridGoLevel.OnGridCustomSort = null;
            reuseGridGoLevel.OnItemDataSave = OnItemDataSaveGoLevel;
            reuseGridGoLevel.OnItemRefresh = OnItemRefreshGoLevel;
            reuseGridGoLevel.GridRoot = goEquipDropGroup;
            reuseGridGoLevel.ItemTemplate = goEquipDropTemp;
        }
    }
    #endregion

    /// <summary>
    /// If no category has been selected yet, Refresh leaves the buff and upgrade panels untouched,
    /// and SelectCategory then fills them for the requested category.
    /// </summary>
    public void EnterShow(string categoryID)
    {
        gameObject.SetActive(true);
        Refresh();

        //根据传入值自动选择相应的装备分类升级
        int index = QueryCategoryIndexByID(categoryID);
        // An unknown ID resolves to index 0, so the first category is shown.
        SelectCategory(index);
    }
    public void Refresh()
    {
        UpdateCategoryBtns();
        UpdateEquipUpBuff();//界面中，装备分类选择的是判断依据，需要在这里之前执行
        UpdateEquipUpPanel();
        UpdateGoLevelPanel();
    }

    /// <summary>
    /// An out-of-range index only logs and keeps the current selection.
    /// </summary>
    void SelectCategory(int index)
    {
        if (index < 0 || index >= categoryBtns.Count)
        {
            Debug.Log("分类选择错误！" + index);
            return;
        }
        GameObject btnItem = categoryBtns[index];
        // SelectedCategory is set before the toggle and the updates, which all read it.
        SelectedCategory = btnItem.GetComponent<EquipUpCategoryBtn>();
        UIToggle toggle = btnItem.GetComponent<UIToggle>();
        toggle.value = true;

        //强制刷新
        UpdateEquipUpBuff();
        UpdateEquipUpPanel();

        //装备分类刷新后，自动选择第一个材料进行刷新
        SelectMaterial(0);
    }

    /// <summary>
    /// Maps a clicked item back to its position in GridItems by reference; an item not found in the
    /// grid is ignored.
    /// </summary>
    void SelectMaterial(EquipUpMaterialItem materialItem)
    {
        for (int i = 0; i < reuseGridMaterial.GridItems.Count; i++)
        {
            if (reuseGridMaterial.GridItems[i] == materialItem.gameObject)
            {
                SelectMaterial(i);
                return;
            }
        }
    }

    /// <summary>
    /// The index is into the displayed grid items, not into cachedMaterials, since zero-amount
    /// materials get no item.
    /// </summary>
    void SelectMaterial(int index)
    {
        if (index < 0 || index >= reuseGridMaterial.GridItems.Count)
        {
            Debug.Log("材料选择错误！" + index);
            return;
        }
        GameObject goMaterialItem = reuseGridMaterial.GridItems[index];
        SelectedMaterial = goMaterialItem.GetComponent<EquipUpMaterialItem>();
        UpdateGoLevelPanel();
    }

    /// <summary>
    /// Matches equipCategoryID against each button in order; a miss logs and returns 0 rather than
    /// -1, so callers get a usable index whenever at least one button exists.
    /// </summary>
    int QueryCategoryIndexByID(string equipCategoryID)
    {
        for (int i = 0; i < categoryBtns.Count; i++)
        {
            if (equipCategoryID == categoryBtns[i].GetComponent<EquipUpCategoryBtn>().equipCategoryID)
            {
                return i;
            }
        }
        Debug.Log("查询装备分类错误！" + equipCategoryID);
        return 0;
    }

    void OnDismissBtnClick(GameObject go)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The level source comes from EntryRoot's character info panel, so the dialog acts on
    /// whichever role that panel holds.
    /// </summary>
    EquipUpInfoBase GetRoleEquipInfo()
    {
        return EntryRoot.panelCharInfo.EquipsPanel.EquipUpRole;
    }

    /// <summary>
    /// Performs one upgrade step for SelectedCategory and returns whether it happened; with
    /// showDialog false a failed check returns silently, as the repeat loop and the tutorial path
    /// need.
    /// </summary>
    bool TryEquipUp(bool showDialog = false)
    {
        //升级界面强制为（SelectedCategory，SelectedCategory，SelectedMaterial）
        //获取角色信息
        int failReason;
        EquipUpInfoBase roleInfo = GetRoleEquipInfo();
        //获取（EquipCategory, ItemData, EquipType, 装备等级）
        int equipLevel = roleInfo.EquipLevel(SelectedCategory.equipCategoryID);
        //人物等级
        int roleLevel = roleInfo.RoleLevel();
        //进行判断是否可以升级
        if (EquipData.CheckEquipUp(SelectedCategory.equipCategoryID, equipLevel, roleLevel, out failReason) == false)
        {
            if (showDialog)
            {
                bool costCoinDialog = false;
                string msg = "升级失败，未知原因！";
                // failReason 2 opens the coin pay dialog; 1, 3 and any other value show a plain
                // confirm dialog with the matching message.
                switch (failReason)
                {
                    case 1:
                        msg = "升级失败，装备等级不能大于人物等级！";
                        break;
                    case 2:
                        msg = "升级失败，金币不足！";
                        costCoinDialog = true;
                        break;
                    case 3:
                        msg = "升级失败，材料不足！";
                        break;
                }
                if (costCoinDialog)
                {
                    EntryRoot.ShowConfirmPayDialog(PayData.PayCategory.Coin, string.Empty, msg);
                }
                else
                {
                    EntryRoot.ShowConfirmDialog(msg);
                }
            }
            return false;
        }
        //升级，减少对应的材料
        List<EquipUpMaterialData> materials = EquipData.QueryEquipUpMaterials(SelectedCategory.equipCategoryID, equipLevel);
        CostMaterials(materials);
        //减少金币（扣钱必须要扣，否则一旦升满级会产生无穷大的财富traceData会报错，可能也会使玩家作弊产生大量财富之类的）
        int coinNum = EquipData.QueryEquipUpCoin(equipLevel);
        // The amount from QueryEquipUpCoin is charged against goods ID 63002 with the EquipLevelUp
        // reason.
        DataCenter.instance.CostGoods("63002", coinNum, GoodsCostReasons.EquipLevelUp);
        //提升等级（位置必须放在最后，会影响到数据属性计算）
        roleInfo.EquipLevelUp(SelectedCategory.equipCategoryID, 1);

        //刷新界面
        Refresh();
        // DataCenter is told about status and character info changes after the dialog has redrawn.
        DataCenter.instance.ChangeStatus();
        DataCenter.instance.ChangeCharInfo();
        return true;
    }

    /// <summary>
    /// In the tutorial the attempt runs without dialogs; either way the analytics event below is
    /// counted whether or not the upgrade succeeded.
    /// </summary>
    void OnEquipUpBtnClick(GameObject go)
    {
        // 引导中不出提示框
        if (DataCenter.instance.PlayerArchive.IsTutorialHandling)
        {
            TryEquipUp(false);
        }
        else
        {
            TryEquipUp(true);
        }

        EquipData equipData = DataCenter.instance.GetEquipData(SelectedCategory.equipCategoryID);
        AnalyseUtil.CountEventLevelUpEquip("升级" + equipData.Name);
    }

    void OnEquipUpMaxBtnClick(GameObject go)
    {
        //第一次点升级按钮进行扣钱操作，弹窗提示
        bool canLevelUp = TryEquipUp(true);
        // Only the first attempt may show a dialog; after it succeeds, upgrades repeat silently
        // until a check fails.
        if (canLevelUp)
        {
            //进行物品减少，不再弹出提示框
            while (TryEquipUp(false)) { }
        }

        //分析
        EquipData equipData = DataCenter.instance.GetEquipData(SelectedCategory.equipCategoryID);
        AnalyseUtil.CountEventLevelUpEquip("一键升级" + equipData.Name);
    }

    /// <summary>
    /// Re-clicking the selected button does nothing; otherwise the button is located by its ID, not
    /// by its list position.
    /// </summary>
    void OnCategoryBtnClick(GameObject go)
    {
        EquipUpCategoryBtn btn = go.GetComponent<EquipUpCategoryBtn>();
        if (btn == SelectedCategory)
        {
            return;
        }
        int index = QueryCategoryIndexByID(btn.equipCategoryID);
        SelectCategory(index);
    }

    #region CategoryBtns
    /// <summary>
    /// Each button gets EntryRoot before its own Refresh.
    /// </summary>
    void UpdateCategoryBtns()
    {
        for (int i = 0; i < categoryBtns.Count; i++)
        {
            EquipUpCategoryBtn ui = categoryBtns[i].GetComponent<EquipUpCategoryBtn>();
            ui.EntryRoot = EntryRoot;
            ui.Refresh();
        }
    }
    #endregion

    #region EquipUpBuffPanel
    /// <summary>
    /// Nothing is shown until a category is selected.
    /// </summary>
    void UpdateEquipUpBuff()
    {
        if (SelectedCategory == null)
        {
            return;
        }
        EquipData equipData = DataCenter.instance.GetEquipData(SelectedCategory.equipCategoryID);
        equipName.text = equipData.Name;
        RefreshBuffGrid();
    }

    /// <summary>
    /// Calls StartGrid, fills buffChanges, adds one item per row keyed by its index, then calls
    /// EndGrid.
    /// </summary>
    void RefreshBuffGrid()
    {
        LoadReuseGridBuff();
        reuseGridBuff.StartGrid();
        QueryBuffChangeList();
        for (int i = 0; i < buffChanges.Count; i++)
        {
            reuseGridBuff.UpdateItem(string.Empty + i);
        }
        reuseGridBuff.EndGrid();
    }

    void OnItemDataSaveBuff(GameObject goGridItem, string itemKey)
    {
        EquipUpBuffItem item = goGridItem.GetComponent<EquipUpBuffItem>();
        int index = 0;
        // Keys come from indices in RefreshBuffGrid, so parsing recovers the row; a failed parse
        // leaves row 0.
        int.TryParse(itemKey, out index);
        EquipUpBuffPairData data = buffChanges[index];
        item.buffPair = data;
        // Grid items are named after the equipment ID.
        goGridItem.name = data.equipData.ID;
    }

    void OnItemRefreshBuff(GameObject goGridItem)
    {
        EquipUpBuffItem item = goGridItem.GetComponent<EquipUpBuffItem>();
        item.Refresh();
    }
    #endregion

    #region BuffProperty
    /// <summary>
    /// 查询当前装备等级，如果有升级，属性变化列表
    /// </summary>
    void QueryBuffChangeList()
    {
        buffChanges.Clear();
        EquipData equipData = DataCenter.instance.GetEquipData(SelectedCategory.equipCategoryID);
        EquipUpInfoBase roleInfo = GetRoleEquipInfo();
        //获取（EquipCategory, ItemData, EquipType, 装备等级）
        int lastLevel = roleInfo.EquipLevel(SelectedCategory.equipCategoryID);
        // Compares the current level with the next one: at level 4 each stat's level-4 value is
        // shown beside its level-5 value, whether or not the upgrade is allowed.
        int nextLevel = lastLevel + 1;
        //装备的触发等级限时，大过15级会是属性为0的情况
        AddBuffChange(equipData, "战力", equipData.P0PowerOnLevel(lastLevel), equipData.P0PowerOnLevel(nextLevel));
        AddBuffChange(equipData, "攻击", equipData.P1AttackOnLevel(lastLevel), equipData.P1AttackOnLevel(nextLevel));
        AddBuffChange(equipData, "暴击", equipData.P2CriticalOnLevel(lastLevel), equipData.P2CriticalOnLevel(nextLevel));
        AddBuffChange(equipData, "防御", equipData.P3DefOnLevel(lastLevel), equipData.P3DefOnLevel(nextLevel));
        AddBuffChange(equipData, "血量", equipData.P4HpOnLevel(lastLevel), equipData.P4HpOnLevel(nextLevel));
        AddBuffChange(equipData, "填弹", equipData.P5ReloadOnLevel(lastLevel), equipData.P5ReloadOnLevel(nextLevel));
    }

    /// <summary>
    /// A stat is listed only when both values are non-zero, so stats the equipment lacks and stats
    /// that are 0 at the next level are hidden; 120 and 0 adds no row.
    /// </summary>
    void AddBuffChange(EquipData equipData, string buffName, float currentPorperty, float nextPorperty)
    {
        if (currentPorperty == 0.0f || nextPorperty == 0.0f)
        {
            return;
        }
        EquipUpBuffPairData pairData = new EquipUpBuffPairData();
        pairData.CreateData(equipData, buffName, currentPorperty, nextPorperty);
        buffChanges.Add(pairData);
    }
    #endregion

    #region EquipUpPanel
    /// <summary>
    /// The coin label shows the cost for the current level, the same value TryEquipUp charges.
    /// </summary>
    void UpdateEquipUpPanel()
    {
        if (SelectedCategory == null)
        {
            return;
        }
        RefreshMaterialGrid();
        EquipUpInfoBase roleInfo = GetRoleEquipInfo();
        int equipLevel = roleInfo.EquipLevel(SelectedCategory.equipCategoryID);
        equipUpCoinLabel.text = string.Empty + EquipData.QueryEquipUpCoin(equipLevel);
    }
    void RefreshMaterialGrid()
    {
        LoadReuseGridMaterial();
        reuseGridMaterial.StartGrid();
        EquipUpInfoBase roleInfo = GetRoleEquipInfo();
        int equipLevel = roleInfo.EquipLevel(SelectedCategory.equipCategoryID);
        // Keys are indices into the full list, so skipped zero-amount entries leave gaps: with
        // amounts 2, 0, 5 the grid gets keys "0" and "2".
        cachedMaterials = EquipData.QueryEquipUpMaterials(SelectedCategory.equipCategoryID, equipLevel);
        for (int i = 0; i < cachedMaterials.Count; i++)
        {
            EquipUpMaterialData material = cachedMaterials[i];
            if (material.amount == 0)//不显示需求为0的材料
            {
                continue;
            }
            reuseGridMaterial.UpdateItem(string.Empty + i);
        }
        reuseGridMaterial.EndGrid();
    }

    /// <summary>
    /// Parses the key back into a cachedMaterials index and routes the item's click back to this
    /// dialog.
    /// </summary>
    void OnItemDataSaveMaterial(GameObject goGridItem, string itemKey)
    {
        EquipUpMaterialItem item = goGridItem.GetComponent<EquipUpMaterialItem>();
        int index = 0;
        int.TryParse(itemKey, out index);
        EquipUpMaterialData data = cachedMaterials[index];
        item.materialData = data;
        item.OnMaterailClick = OnMaterailClick;
        goGridItem.name = data.propData.ID;
    }

    void OnItemRefreshMaterial(GameObject goGridItem)
    {
        EquipUpMaterialItem item = goGridItem.GetComponent<EquipUpMaterialItem>();
        item.Refresh();
    }

    /// <summary>
    /// Deducts each non-zero material through DataCenter with the EquipLevelUp reason.
    /// </summary>
    void CostMaterials(List<EquipUpMaterialData> materials)
    {
        for (int i = 0; i < materials.Count; i++)
        {
            EquipUpMaterialData data = materials[i];
            if (data.amount == 0)
            {
                continue;
            }
            DataCenter.instance.CostGoods(data.propData.ID, data.amount, GoodsCostReasons.EquipLevelUp);
        }
    }
    /// <summary>
    /// A click on a material selects it and redraws the go-level panel for it.
    /// </summary>
    void OnMaterailClick(GameObject goMaterial)
    {
        EquipUpMaterialItem item = goMaterial.GetComponent<EquipUpMaterialItem>();
        SelectMaterial(item);
    }
    #endregion

    #region GoLevelPanel
    /// <summary>
    /// Needs a selected material; shows its quality colour, icon, name and the amount the player
    /// holds, then lists the levels that produce it.
    /// </summary>
    void UpdateGoLevelPanel()
    {
        if (SelectedMaterial == null)
        {
            return;
        }
        PropData propData = SelectedMaterial.materialData.propData;
        materialBGSprite.color = WeaponQuality.GetPropColor(propData.Star);
        materialSprite.spriteName = propData.Sprite;
        materialName.text = propData.Name;
        materialAmount.text = string.Empty + DataCenter.instance.PlayerArchive.GetPropAmount(propData.ID);
        RefreshGoLevelGrid();
    }

    void RefreshGoLevelGrid()
    {
        LoadReuseGridGoLevel();
        reuseGridGoLevel.StartGrid();
        // ProduceLevels keys become grid keys directly, and OnItemDataSaveGoLevel looks each one
        // up in the same dictionary.
        Dictionary<string, LevelData> levelDatas = selectedMaterial.materialData.propData.ProduceLevels;
        foreach (string key in levelDatas.Keys)
        {
            reuseGridGoLevel.UpdateItem(key);
        }
        reuseGridGoLevel.EndGrid();
    }

    void OnItemDataSaveGoLevel(GameObject goGridItem, string itemKey)
    {
        EquipDropLevelItem item = goGridItem.GetComponent<EquipDropLevelItem>();
        Dictionary<string, LevelData> levelDatas = selectedMaterial.materialData.propData.ProduceLevels;
        LevelData data = levelDatas[itemKey];
        item.levelData = data;
        item.OnGoLevelBtnClick = OnGoLevelBtnClicked;
        goGridItem.name = data.ID;
    }

    void OnItemRefreshGoLevel(GameObject goGridItem)
    {
        EquipDropLevelItem item = goGridItem.GetComponent<EquipDropLevelItem>();
        item.Refresh();
    }

    /// <summary>
    /// Closes the dialog, stores the chosen level as the default normal level and opens the level
    /// select panel.
    /// </summary>
    void OnGoLevelBtnClicked(GameObject goItem)
    {
        gameObject.SetActive(false);
        EquipDropLevelItem item = goItem.GetComponent<EquipDropLevelItem>();
        DataCenter.instance.SaveDefaultLevelNormal(item.levelData);
        EntryRoot.ShowNextPanel(PanelStack.LevelSelect);
    }
    #endregion
}
