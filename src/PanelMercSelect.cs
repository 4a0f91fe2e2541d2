/*
 * Lets the player choose which mercenary fills the team slot given by
 * `panelCharInfo.MercGroup.GetRoleCategoryBtn()`. The list shows every owned mercenary except
 * those equipped in other slots, and can be filtered by weapon type. Exactly one archive's
 * `IsSelected` flag is kept set at a time. `QueryArchive` reads the slot's current mercenary and
 * the newly picked one back out of `validArchives`. Those two drive the info labels, the compare
 * dialog and the battle button, which writes the choice into `PlayerArchive` and returns to the
 * previous panel. `EntryUIController` must sit on the same GameObject because `Awake` fetches it
 * there.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelMercSelect : MonoBehaviour
{
    /// <summary>
    /// Captured in `Awake` as the scroll content's resting position. `ResetScrollPosition` compares
    /// against it to decide whether a reset is needed.
    /// </summary>
    Vector3 gridContentPoint = Vector3.zero;
    
    private EntryUIController entryController = null;
    public GameObject backBtn = null;
    public UILabel battleMercName = null;
    public UILabel battleMercPower = null;
    public UILabel selectMercName = null;
    public UILabel selectMercPower = null;
    public GameObject goCompareBtn = null;
    public GameObject goBattleBtn = null;
    public MercCompareDialog mercCompareDialog = null;
    public GameObject itemGroup = null;
    public GameObject itemTemp = null;
    public GameObject goGridContent = null;
    public List<GameObject> goCategoryBtns = new List<GameObject>();

    private ReuseGrid reuseGrid = null;
    /// <summary>
    /// Holds every archive that is eligible for the current slot, whatever the active category
    /// filter. Because of this, a selection hidden by the filter is still found by `QueryArchive`.
    /// </summary>
    private List<MercDataArchive> validArchives = new List<MercDataArchive>();
    //默认显示全部
    private WeaponTypes showCategoryType = WeaponTypes.All;
    /// <summary>
    /// Set by `EnterShow` so that only the first `LoadDatas` after entering copies the `Equip`
    /// flags into the `IsSelected` flags. Later reloads from category changes keep the player's
    /// pick.
    /// </summary>
    public bool ResetSelected { get; set; }

    void Awake()
    {
        entryController = this.GetComponent<EntryUIController>();
        reuseGrid = new ReuseGrid();
        reuseGrid.OnGridCustomSort = OnGridCustomSort;
        reuseGrid.OnItemDataSave = OnItemDataSave;
        reuseGrid.OnItemRefresh = OnItemRefresh;
        reuseGrid.GridRoot = this.itemGroup;
        reuseGrid.ItemTemplate = this.itemTemp;

        for (int i = 0; i < goCategoryBtns.Count; i++)
        {
            // Every category button shares one handler, which finds the button's position in
            // `goCategoryBtns`. The list order therefore decides which weapon type each button
            // shows.
            UIEventListener.Get(goCategoryBtns[i]).onClick += OnCategoryBtnClick;
        }

        this.gridContentPoint = goGridContent.transform.position;

        //view
        this.mercCompareDialog.gameObject.SetActive(false);

        //controller
        UIEventListener.Get(this.backBtn).onClick += this.OnBackBtnClick;
        UIEventListener.Get(this.goCompareBtn).onClick += OnCompareBtnClick;
        UIEventListener.Get(this.goBattleBtn).onClick += OnBattleBtnClick;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
    }

    public void EnterShow()
    {
        // The panel is shown through the controller's reference rather than `this.gameObject`.
        // `ResetSelected` must be set before `LoadDatas` for the equip-to-select sync to run.
        this.entryController.goPanelMercSelect.SetActive(true);

        this.ResetSelected = true;
        this.LoadDatas();

        RefreshSelectInfo();
    }

    void SelectPlayerOnEnter()
    {
        // `None` points the character panel back at the player rather than at a mercenary slot.
        this.entryController.panelCharInfo.EnterSelectMerc = MercDataArchive.MercNoInTeam.None;
    }

    void SelectMercOnEnter()
    {
        var targetBtn = this.entryController.panelCharInfo.MercGroup.GetRoleCategoryBtn();
        this.entryController.panelCharInfo.EnterSelectMerc = targetBtn.EquipNoInTeam;
    }

    #region event
    private void OnBackBtnClick(GameObject go)
    {
        // If the slot has no mercenary, the character panel returns to the player. Otherwise it
        // returns to the slot's mercenary. Nothing is saved on back.
        MercDataArchive equipedArchive, selectedArchive;
        QueryArchive(out equipedArchive, out selectedArchive);

        if (equipedArchive == null)
        {
            SelectPlayerOnEnter();
        }
        else
        {
            SelectMercOnEnter();
        }

        this.entryController.BackPrevPanel();
    }

    private void OnCompareBtnClick(GameObject go)
    {
		// The dialog receives the slot's current mercenary and the new pick. The compare button is
		// only active when both exist and differ, as set by `RefreshSelectInfo`.
		MercDataArchive equipedArchive, selectedArchive; QueryArchive (out equipedArchive, out selectedArchive);

        mercCompareDialog.BattleArchive = equipedArchive;
        mercCompareDialog.SelectArchive = selectedArchive;
        mercCompareDialog.EnterShow();
    }

    /// <summary>
    /// Reachable only while `goBattleBtn` is active, which `RefreshSelectInfo` allows only when
    /// `selectedArchive` is not null. The pick's `SeqID` goes into the player-archive field that
    /// matches the slot number, and the slot button then shows the new archive.
    /// </summary>
    private void OnBattleBtnClick(GameObject go)
    {
        MercDataArchive equipedArchive, selectedArchive;
        QueryArchive(out equipedArchive, out selectedArchive);

         var targetBtn = this.entryController.panelCharInfo.MercGroup.GetRoleCategoryBtn();
        switch (targetBtn.EquipNoInTeam)
        {
            case MercDataArchive.MercNoInTeam.No1:
                DataCenter.instance.PlayerArchive.MercSeqID1 = selectedArchive.SeqID;
                break;
            case MercDataArchive.MercNoInTeam.No2:
                DataCenter.instance.PlayerArchive.MercSeqID2 = selectedArchive.SeqID;
                break;
            case MercDataArchive.MercNoInTeam.No3:
                DataCenter.instance.PlayerArchive.MercSeqID3 = selectedArchive.SeqID;
                break;
            case MercDataArchive.MercNoInTeam.No4:
                DataCenter.instance.PlayerArchive.MercSeqID4 = selectedArchive.SeqID;
                break;
            // An unrecognised slot writes no `SeqID` but only logs. The slot button's `ItemData`
            // is still replaced below.
            default:
                Debug.Log("佣兵上阵目标位置错误！" + targetBtn.EquipNoInTeam);
                break;
        }

        targetBtn.ItemData = selectedArchive;

        SelectMercOnEnter();

        //返回上一面板
        this.entryController.BackPrevPanel();
    }

    private void OnCategoryBtnClick(GameObject goToggleBtn)
    {
        // Stays -1 if the clicked object is not in the list. That falls through the switch and
        // leaves the type as `Identity`.
        int btnIndex = -1;
        for (int i = 0; i < goCategoryBtns.Count; i++)
        {
            if (goCategoryBtns[i] == goToggleBtn)
            {
                btnIndex = i;
                break;
            }
        }

        WeaponTypes newShowType = WeaponTypes.Identity;
        switch (btnIndex)
        {
            case 0:
                newShowType = WeaponTypes.All;
                break;
            case 1:
                newShowType = WeaponTypes.Rifle;
                break;
            case 2:
                newShowType = WeaponTypes.Snipe;
                break;
            case 3:
                newShowType = WeaponTypes.Scatter;
                break;
            case 4:
                newShowType = WeaponTypes.Gatling;
                break;
        }

        // Clicking the button for the type already shown does nothing, which avoids needless grid
        // rebuilds and scroll resets.
        if (showCategoryType == newShowType)
        {
            return;
        }

        this.showCategoryType = newShowType;
        ResetScrollPosition(gridContentPoint, this.goGridContent);

        this.LoadDatas();
    }

    private void ResetScrollPosition(Vector3 startPoint, GameObject goContent)
    {
        // The scroll view is reset only when the content has moved away from the position recorded
        // in `Awake`.
        if (startPoint != goContent.transform.position)
        {
            UIScrollView sc = goContent.GetComponent<UIScrollView>();
            sc.ResetPosition();
        }
    }
    #endregion

    #region grid
    public void LoadDatas()
    {
        if (reuseGrid == null)
        {
            return;
        }
        reuseGrid.StartGrid();

        // The slot button is fetched on every load, so the list always reflects the slot currently
        // chosen in the character panel.
        var equipedMerc = this.entryController.panelCharInfo.MercGroup.GetRoleCategoryBtn();
        
        //-更新可用列表（排除已装备，包括ResetSelect状态修改）
        UpdateValidArchives(equipedMerc);
        // The sync must run after `UpdateValidArchives`, because it walks the freshly built list.
        SyncEquipToSelect();

        for (int i = 0; i < validArchives.Count; i++)
        {
            MercDataArchive oneData = validArchives[i];

            MercData mercData = DataCenter.instance.GetMercData(oneData.MercID);
            //选择显示的武器分类
            if (showCategoryType != WeaponTypes.All)
            {
                if (mercData.WeaponType != showCategoryType)
                {
                    continue;
                }
            }

            reuseGrid.UpdateItem(oneData.SeqID);
        }

        reuseGrid.EndGrid();
    }

    private void UpdateValidArchives(CharSelectItemMerc equipedMerc)
    {
        this.validArchives.Clear();
        var mercArchives = DataCenter.instance.PlayerArchive.MercDatas;
        var mercKeys = mercArchives.Keys;
        foreach (var mercKey in mercKeys)
        {
            var archive = mercArchives[mercKey];
            //排除已出战的
            if (archive.Equip && equipedMerc.ItemData != archive)
            {
                continue;
            }

            this.validArchives.Add(archive);
        }
    }
    
    //-已装备状态的佣兵，加载列表时默认为选中状态
    private void SyncEquipToSelect()
    {
        if (!ResetSelected)
        {
            return;
        }
        // The flag is cleared before the loop, so this runs once per `EnterShow`. The slot's
        // equipped mercenary starts out selected and every other archive starts out deselected.
        ResetSelected = false;

        for (int i = 0; i < validArchives.Count; i++)
        {
            var archive = validArchives[i];
            archive.IsSelected = archive.Equip;
        }
    }

    //-非引用
    void OnItemDataSave(GameObject goGridItem, string itemKey)
    {
        // Binds a grid item to the archive found by its `SeqID` key and to its config data. It
        // also routes the item's select button here.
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
    /// Sorts in descending order by base power at level 1, then by power at the archive's level,
    /// then by star. For example, equal level-1 powers with level powers of 300 and 250 put the 300
    /// item first.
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
        Debug.Log("选择上阵佣兵！");

        // The item is looked up in the parents because the click can arrive from a child of the
        // grid item.
        GridItemMerc gridMerc = goGridItem.GetComponentInParent<GridItemMerc>();

        SelectMerc(gridMerc);

        RefreshMercs();

        RefreshSelectInfo();

        //播放语音
        DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("Event_" + gridMerc.dataArchive.MercID+"Voice",this.transform.position);
    }

    private void SelectMerc(GridItemMerc gridItem)
    {
        // Makes the selection exclusive. The clicked archive is set, and every other archive in
        // `validArchives` is cleared, including ones hidden by the filter. Clicking the same item
        // again leaves it selected.
        gridItem.dataArchive.IsSelected = true;
            for (int i = 0; i < validArchives.Count; i++)
            {
                if (gridItem.dataArchive != validArchives[i])
                { 
                  validArchives[i].IsSelected = false;
                }
            }
    }
    
    /// <summary>
    /// Scans all eligible archives. Any equipped archive, which can only be the slot's own, becomes
    /// `equipedArchive`. A selected archive that is not equipped becomes `selectedArchive`. When
    /// the equipped mercenary itself is the selected one, `selectedArchive` stays null. Either
    /// output is null when nothing matches.
    /// </summary>
    private void QueryArchive(out MercDataArchive equipedArchive, out MercDataArchive selectedArchive)
    {
        equipedArchive = null;
        selectedArchive = null;

        for (int i = 0; i < validArchives.Count; i++)
        {
            var archive = validArchives[i];
            if (archive.Equip)
            {
                equipedArchive = archive;
            }
            else if (archive.IsSelected)
            {
                selectedArchive = archive;
            }
        }
    }

    private void RefreshSelectInfo()
    {
        MercDataArchive equipedArchive, selectedArchive;
        QueryArchive(out equipedArchive, out selectedArchive);

        if (equipedArchive == null)
        {
            // These fixed texts and a power of "0" stand in when the slot has no mercenary or
            // nothing new is picked.
            this.battleMercName.text = "未出战";
            this.battleMercPower.text = "0";
        }
        else
        {
            var equipedMerc = DataCenter.instance.GetMercData(equipedArchive);
            this.battleMercName.text = equipedMerc.Name;
            this.battleMercPower.text = equipedMerc.P0Power(equipedArchive.Level)+"";
        }

        if (selectedArchive == null)
        {
            this.selectMercName.text = "未选择";
            this.selectMercPower.text = "0";
        }
        else
        {
            var selectedMerc = DataCenter.instance.GetMercData(selectedArchive);
            this.selectMercName.text = selectedMerc.Name;
            this.selectMercPower.text = selectedMerc.P0Power(selectedArchive.Level)+"";
        }

        //是否显示比较与出战按钮
        if (selectedArchive != null)
        {
            goBattleBtn.SetActive(true);
        }
        else
        {
            goBattleBtn.SetActive(false);
        }
        // Comparing needs both a current and a new mercenary. The battle button above needs only a
        // new pick.
        if (equipedArchive != null && selectedArchive != null && equipedArchive != selectedArchive)
        {
            goCompareBtn.SetActive(true);
        }
        else
        {
            goCompareBtn.SetActive(false);
        }
    }
    #endregion

}
