/*
 * Shows one weapon's stats and lets the player level it up or raise its star rank. WeaponArchive
 * must be set before ShowDialog or RefreshDialog, since every query reads its level and weapon ID.
 * RefreshDialog first redraws the stat panel, which decides EnableLevelUp and EnableStarUp, and
 * then the level-up and star-up panels, which read those flags. Star-up material slots are kept in
 * starUpMaterials, shown through a ReuseGrid, filled via ChooseMaterial and consumed by
 * CostMaterials. Button clicks are forwarded to the public delegates rather than handled here.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 武器升级、提升画质对话框
/// </summary>
public class WeaponUpDialog : MonoBehaviour
{
    public delegate void DialogBtnClickDelegate(GameObject confirmDialog);
    public delegate void ItemBtnClickDelegate(GameObject goItem);

    /// <summary>
    /// Callbacks set by the owner. Each receives this dialog's GameObject, not the clicked button.
    /// A delegate left unset makes its click do nothing.
    /// </summary>
    public DialogBtnClickDelegate OnLevelUpBtnClick;
    public DialogBtnClickDelegate OnLevelMaxBtnClick;
    public DialogBtnClickDelegate OnStarUpCoinBtnClick;
    public DialogBtnClickDelegate OnStarUpDiamondBtnClick;
    public DialogBtnClickDelegate OnCloseBtnClick;

    /// <summary>
    /// Unlike the other callbacks, this one receives the clicked part item's GameObject.
    /// </summary>
    public ItemBtnClickDelegate OnPartGoBtnClick;

    public GameObject goUpEffectTemp;

    public UISprite gunTypeSprite;
    public UILabel gunTypeLabel;
    public UISprite gunSprite;
    public UILabel powerLabel;
    public UILabel gunNameLabel;

    public UISprite bannerSprite;
    public UISprite bgSprite;
    public UILabel dspLabel;
    public UILabel level1Label;
    public UILabel levelMaxLabel;

    public UILabel attkLabel1; //攻击力
    public UILabel attkLabel2;
    public UISlider attkSlider1; //攻击力
    public UISlider attkSlider2;
    /// <summary>
    /// Divisor that scales attack into its slider value. For example, an attack of 250 with attkMax
    /// 1000 sets the slider to 0.25.
    /// </summary>
    public float attkMax = 1000f;
    public UILabel criticalLabel1; //暴击率
    public UILabel criticalLabel2;
    public UISlider criticalSlider1; //暴击率
    public UISlider criticalSlider2;
    public float criticalMax = 150f;
    public UILabel rateLabel1;     //射速
    public UILabel rateLabel2;
    public UISlider rateSlider1;
    public UISlider rateSlider2;
    public float rateMax = 40f;
    public UILabel magLabel1;     //弹夹容量
    public UILabel magLabel2;
    public UISlider magSlider1;
    public UISlider magSlider2;
    public float magMax = 500f;
    public UILabel reloadLabel1;   //换弹时间
    public UILabel reloadLabel2;
    public UISlider reloadSlider1;
    public UISlider reloadSlider2;
    public float reloadMax = 5f;
    public UILabel accLabel1;     //精准度
    public UILabel accLabel2;
    public UISlider accSlider1;
    public UISlider accSlider2;
    /// <summary>
    /// Accuracy sliders show the amount above accBase divided by accMax. A value of 95 gives (95 -
    /// 75) / 40 = 0.5.
    /// </summary>
    public float accBase = 75f;
    public float accMax = 40f;
    public UILabel pierceLabel1;     //穿透性
    public UILabel pierceLabel2;
    public UISlider pierceSlider1;
    public UISlider pierceSlider2;
    public float pierceMax = 300f;

    /// <summary>
    /// Star icons passed to WeaponQuality.UpdateStars to show the current star rank.
    /// </summary>
    public List<GameObject> goStars = new List<GameObject>();

    public UISprite rank;
    public WeaponPartUpItem partItem1;
    public WeaponPartUpItem partItem2;
    public WeaponPartUpItem partItem3;
    public WeaponPartUpItem partItem4;
    public WeaponPartUpItem partItem5;

    public UISprite levelUpPriceType;
    public UILabel levelUpPrice;
    public UISprite levelMaxPriceType;
    public UILabel levelMaxPrice;
    public GameObject goLevelUpBtnsPanel;
    public GameObject goLevelUpPanel;
    public GameObject goLevelUpBtn;
    public GameObject goLevelMaxBtn;
    public GameObject goStarUpItemGroup;
    public GameObject goStarUpItemTemp;
    public UILabel starUpPriceCoin;
    public UILabel starUpPriceDiamond;
    public GameObject goStarUpBtnsPanel;
    public GameObject goStarUpPanel;
    public GameObject goStarUpCoinBtn;
    public GameObject goStarUpDiamondBtn;

    public WeaponStarMaterialDialog starMaterialDailog;
    public WeaponStarUpSucDialog starUpSucDailog;

    public GameObject goCloseBtn;

    private ReuseGrid reuseGrid;
    /// <summary>
    /// One entry per material slot needed for the next star, with null marking an empty slot.
    /// FillStarUpMaterials sets the count. Slot i is shown by the grid item whose key is the string
    /// form of i.
    /// </summary>
    public List<WeaponDataArchive> starUpMaterials = new List<WeaponDataArchive>();

    private WeaponDataArchive weaponArchive;
    public WeaponDataArchive WeaponArchive
    {
        get
        {
            return this.weaponArchive;
        }
        set
        {
            this.weaponArchive = value;
        }
    }

    /// <summary>
    /// Set by RefreshWeaponDspPanel. True while the level differs from the current star's level
    /// cap.
    /// </summary>
    private bool enableLevelUp;
    public bool EnableLevelUp
    {
        get
        {
            return this.enableLevelUp;
        }
        set
        {
            this.enableLevelUp = value;
        }
    }

    /// <summary>
    /// Set by RefreshWeaponDspPanel. True only when the weapon sits at its star's level cap and is
    /// not at the overall maximum level.
    /// </summary>
    private bool enableStarUp;
    public bool EnableStarUp
    {
        get
        {
            return this.enableStarUp;
        }
        set
        {
            this.enableStarUp = value;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // The effect template stays hidden; ShowUpEffect shows clones of it.
        goUpEffectTemp.SetActive(false);
        // The grid is built here so it exists before any refresh. RefreshStarUpGrid also builds it
        // if it is missing.
        LoadReuseGrid();
    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(partItem1.gameObject).onClick += OnPartGoBtnClicked;
        UIEventListener.Get(partItem2.gameObject).onClick += OnPartGoBtnClicked;
        UIEventListener.Get(partItem3.gameObject).onClick += OnPartGoBtnClicked;
        UIEventListener.Get(partItem4.gameObject).onClick += OnPartGoBtnClicked;
        UIEventListener.Get(partItem5.gameObject).onClick += OnPartGoBtnClicked;

        UIEventListener.Get(goLevelUpBtn).onClick += OnLevelUpBtnClicked;
        UIEventListener.Get(goLevelMaxBtn).onClick += OnLevelMaxBtnClicked;
        UIEventListener.Get(goStarUpCoinBtn).onClick += OnStarUpCoinBtnClicked;
        UIEventListener.Get(goStarUpDiamondBtn).onClick += OnStarUpDiamondBtnClicked;
        UIEventListener.Get(this.goCloseBtn).onClick += OnCloseClicked;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 查询当前武器升级所需金币
    /// </summary>
    /// <returns></returns>
    public int QueryLevelUpCoin()
    {
        // The coin cost depends only on the current level, not on the star.
        return WeaponQuality.QueryLevelUpCoin(WeaponArchive.Level);
    }

    /// <summary>
    /// 查询当前武器满级所需钻石
    /// </summary>
    /// <returns></returns>
    public int QueryLevelUpMaxDiamond()
    {
        // The max-level diamond price is looked up from both the star and the current level.
        WeaponStarData weaponStar = QueryWeaponStar();
        return WeaponQuality.QueryLevelUpMaxDiamond(weaponStar.Star, WeaponArchive.Level);
    }

    /// <summary>
    /// 查询当前武器升星所需金币
    /// </summary>
    /// <returns></returns>
    public int QueryStarUpCoin()
    {
        WeaponStarData weaponStar = QueryWeaponStar();
        return WeaponQuality.QueryStarUpCoin(weaponStar.Star, WeaponArchive.Level);
    }

    /// <summary>
    /// 查询当前武器升星所需钻石
    /// </summary>
    /// <returns></returns>
    public int QueryStarUpDiamond()
    {
        WeaponStarData weaponStar = QueryWeaponStar();
        return WeaponQuality.QueryStarUpDiamond(weaponStar, WeaponArchive.Level);
    }

    /// <summary>
    /// 查询当前武器星级数据
    /// </summary>
    /// <returns></returns>
    public WeaponStarData QueryWeaponStar()
    {
        // Every price and stat query goes through this lookup by WeaponArchive.WeaponID.
        return DataCenter.instance.GetWeaponStarData(WeaponArchive.WeaponID, true);
    }

    /// <summary>
    /// Activates the dialog and both action panels before refreshing. The refresh then hides the
    /// button rows that do not apply.
    /// </summary>
    public void ShowDialog()
    {
        gameObject.SetActive(true);
        goLevelUpPanel.SetActive(true);
        goStarUpPanel.SetActive(true);
        RefreshDialog();
    }

    public void RefreshDialog()
    {
        // Order matters: RefreshWeaponDspPanel sets EnableLevelUp and EnableStarUp, which the next
        // two calls read.
        RefreshWeaponDspPanel();
        RefreshLevelUpPanel();
        RefreshStarUpPanel();

    }

    /// <summary>
    /// 刷新武器显示部分
    /// </summary>
    private void RefreshWeaponDspPanel()
    {
        WeaponStarData weaponStar = QueryWeaponStar();
        WeaponData weaponData = weaponStar.WeaponBaseData;

        //标题显示
        gunTypeSprite.spriteName = weaponData.WeaponTypeSprite();
        gunTypeLabel.text = weaponData.WeaponTypeDsp();
        gunSprite.spriteName = weaponData.Sprite;
        gunNameLabel.color = WeaponQuality.GetGunNameColor(weaponStar.Star);
        bannerSprite.color = WeaponQuality.GetBannerColor(weaponStar.Star);
        bgSprite.color = WeaponQuality.GetBgColor(weaponStar.Star);

        //介绍
        dspLabel.text = weaponData.Dsc;

        //等级
        int levelMax = WeaponQuality.QueryMaxLevelWeapon();
        int qualityMax = WeaponQuality.QueryMaxLevel(weaponStar.Star);
        int level = WeaponArchive.Level;
        // Level-up is offered until the level equals the current star's cap. Star-up is offered
        // only when level-up is not and the level is not the overall maximum. With a star cap of
        // 20, an overall max of 60 and level 20, level-up is off and star-up is on.
        if (level == qualityMax)
        {
            EnableLevelUp = false;
        }
        else
        {
            EnableLevelUp = true;
        }

        if (level == levelMax)
        {
            EnableStarUp = false;
        }
        else if (EnableLevelUp)
        {
            EnableStarUp = false;
        }
        else
        {
            EnableStarUp = true;
        }
        powerLabel.text = "战力: " + weaponData.P0PowerOnLevel(level);
        gunNameLabel.text = "【" + weaponData.Name + "】  Lv." + level;
        // The second column previews the next level, clamped to the star's cap. At level 20 with
        // cap 20, both columns show Lv.20 and the same stats.
        int levelMatch = level + 1;
        if (levelMatch > qualityMax) {
            levelMatch = qualityMax;
        }
        level1Label.text = "Lv." + level;
        levelMaxLabel.text = "Lv." + levelMatch;

        //属性显示
        //1-攻击力
        float p1Value1 = weaponData.P1AttackOnLevel(level);
        float p1Value2 = weaponData.P1AttackOnLevel(levelMatch);
        attkLabel1.text = string.Empty + p1Value1.ToString("0.##");
        attkLabel2.text = string.Empty + p1Value2.ToString("0.##");
        // Labels show at most two decimals, so 12.5 stays 12.5 and 30.0 shows as 30.
        attkSlider1.value = p1Value1 / attkMax;
        attkSlider2.value = p1Value2 / attkMax;

        //2-暴击率
        float p2Value1 = weaponData.P2CriticalOnLevel(level);
        float p2Value2 = weaponData.P2CriticalOnLevel(levelMatch);
        criticalLabel1.text = string.Empty + p2Value1.ToString("0.##");
        criticalLabel2.text = string.Empty + p2Value2.ToString("0.##");
        criticalSlider1.value = p2Value1 / criticalMax;
        criticalSlider2.value = p2Value2 / criticalMax;

        //3-射速
        float p3Value1 = weaponData.P3RateOnLevel(level);
        float p3Value2 = weaponData.P3RateOnLevel(levelMatch);
        rateLabel1.text = string.Empty + p3Value1.ToString("0.##");
        rateLabel2.text = string.Empty + p3Value2.ToString("0.##");
        rateSlider1.value = p3Value1 / rateMax;
        rateSlider2.value = p3Value2 / rateMax;

        //4-弹夹容量
        float p4Value1 = weaponData.P4MagOnLevel(level);
        float p4Value2 = weaponData.P4MagOnLevel(levelMatch);
        // Magazine and pierce values use default float formatting, unlike the 0.## format of the
        // other stats.
        magLabel1.text = string.Empty + p4Value1;
        magLabel2.text = string.Empty + p4Value2;
        magSlider1.value = p4Value1 / magMax;
        magSlider2.value = p4Value2 / magMax;

        //5-换弹时间
        float p5Value1 = weaponData.P5ReloadOnLevel(level);
        float p5Value2 = weaponData.P5ReloadOnLevel(levelMatch);
        reloadLabel1.text = string.Empty + p5Value1.ToString("0.##");
        reloadLabel2.text = string.Empty + p5Value2.ToString("0.##");
        // Inverted so a shorter reload fills more of the slider. With reloadMax 5, a 1.5 reload
        // gives (5 - 1.5) / 5 = 0.7.
        reloadSlider1.value = (reloadMax - p5Value1) / reloadMax;
        reloadSlider2.value = (reloadMax - p5Value2) / reloadMax;

        //6-偏差距离
        float p6Value1 = weaponData.P6AccOnLevel(level);
        float p6Value2 = weaponData.P6AccOnLevel(levelMatch);
        accLabel1.text = string.Empty + p6Value1.ToString("0.##");
        accLabel2.text = string.Empty + p6Value2.ToString("0.##");
        accSlider1.value = (p6Value1 - accBase) / accMax;
        accSlider2.value = (p6Value2 - accBase) / accMax;

        //7-穿透性
        float p7Value1 = weaponData.P11PierceOnLevel(level);
        float p7Value2 = weaponData.P11PierceOnLevel(levelMatch);
        pierceLabel1.text = string.Empty + p7Value1;
        pierceLabel2.text = string.Empty + p7Value2;
        pierceSlider1.value = p7Value1 / pierceMax;
        pierceSlider2.value = p7Value2 / pierceMax;

        //星级显示
        WeaponQuality.UpdateStars(weaponStar.Star, goStars);

        rank.spriteName=WeaponQuality.QueryRankName(weaponData.Rank);
    }

    /// <summary>
    /// 刷新升级
    /// </summary>
    private void RefreshLevelUpPanel()
    {
        int level = WeaponArchive.Level;
        // When level-up is not allowed, the whole button row is hidden and the part items are not
        // refreshed.
        if (!EnableLevelUp)
        {
            goLevelUpBtnsPanel.SetActive(false);
            return;
        }
        goLevelUpBtnsPanel.SetActive(true);
        levelUpPriceType.spriteName = "63002";

        levelUpPrice.text = string.Empty + QueryLevelUpCoin();
        // The max-level price is shown as money from pay data, so the currency icon is hidden. A
        // Price of 600 shows as 6元, with the 元购买 suffix instead when IsChannelSP is true.
        levelMaxPriceType.gameObject.SetActive(false);
        
        PayData payDataJDHC = DataCenter.instance.GetPayData("2015");

        if (DataCenter.IsChannelSP)
        {
            levelMaxPrice.text = string.Empty + payDataJDHC.Price / 100f + "元购买";
        }
        else
        {
            levelMaxPrice.text = string.Empty + payDataJDHC.Price / 100f + "元";
        }

        // Each of the five part items shows the part for its category at the current level, with
        // the amount owned and the amount a level-up costs.
        RefreshPartItem(partItem1, "64001", level);
        RefreshPartItem(partItem2, "64002", level);
        RefreshPartItem(partItem3, "64003", level);
        RefreshPartItem(partItem4, "64004", level);
        RefreshPartItem(partItem5, "64005", level);
    }

    /// <summary>
    /// 刷新升星
    /// </summary>
    private void RefreshStarUpPanel()
    {
        if (!EnableStarUp)
        {
            goStarUpBtnsPanel.SetActive(false);
            return;
        }
        goStarUpBtnsPanel.SetActive(true);

        // Prices are recomputed and the material slots reset to empty on every refresh. Materials
        // chosen earlier are therefore dropped whenever RefreshDialog runs with star-up enabled.
        starUpPriceCoin.text = string.Empty + QueryStarUpCoin();
        starUpPriceDiamond.text = string.Empty + QueryStarUpDiamond();
        FillStarUpMaterials();
        RefreshStarUpGrid();
    }

    #region 升星材料格子UI
    /// <summary>
    /// 载入格子UI系统
    /// </summary>
    private void LoadReuseGrid()
    {
        if (reuseGrid == null)
        {
            reuseGrid = new ReuseGrid();
            // OnItemDataSave binds a slot's material to a grid item and OnItemRefresh redraws the
            // item; no custom sort is set.
            reuseGrid.OnGridCustomSort = null;
            reuseGrid.OnItemDataSave = OnItemDataSave;
            reuseGrid.OnItemRefresh = OnItemRefresh;
            reuseGrid.GridRoot = goStarUpItemGroup;
            reuseGrid.ItemTemplate = goStarUpItemTemp;
        }
    }

    /// <summary>
    /// 刷新Grid中所有格子内容
    /// </summary>
    private void RefreshStarUpGrid()
    {
        LoadReuseGrid();
        // Each slot is passed as its index string, which OnItemDataSave parses back to index
        // starUpMaterials.
        reuseGrid.StartGrid();
        for (int i = 0; i < starUpMaterials.Count; i++)
        {
            reuseGrid.UpdateItem(string.Empty + i);
        }
        reuseGrid.EndGrid();
    }

    /// <summary>
    /// 保存Item数据
    /// </summary>
    /// <param name="goGridItem"></param>
    /// <param name="itemKey"></param>
    private void OnItemDataSave(GameObject goGridItem, string itemKey)
    {
        WeaponStarUpItem gridItem = goGridItem.GetComponent<WeaponStarUpItem>();
        int index = 0;
        // A key that fails to parse leaves index 0, so it binds to the first slot.
        int.TryParse(itemKey, out index);
        WeaponDataArchive archiveData = starUpMaterials[index];

        gridItem.DestDialog = this;
        gridItem.ChoosedArchiveData = archiveData;
        gridItem.OnClearBtnClick = OnStarUpItemClearBtnClick;
        gridItem.OnAddBtnClick = OnStarUpItemAddBtnClick;
        // Empty slots are named WaitAdd and filled ones take the archive's SeqID as the object
        // name.
        if (archiveData == null)
        {
            goGridItem.gameObject.name = "WaitAdd";
        }
        else
        {
            goGridItem.gameObject.name = archiveData.SeqID;
        }
    }

    /// <summary>
    /// 刷新Item
    /// </summary>
    /// <param name="goGridItem"></param>
    private void OnItemRefresh(GameObject goGridItem)
    {
        WeaponStarUpItem gridItem = goGridItem.GetComponent<WeaponStarUpItem>();
        gridItem.Refresh();
    }

    /// <summary>
    /// 消耗掉所有材料武器
    /// </summary>
    public void CostMaterials()
    {
        // Empty slots are skipped, and each filled slot consumes that weapon by ID and sequence
        // ID. The slot list itself is not cleared here.
        for (int i = 0; i < starUpMaterials.Count; i++)
        {
            WeaponDataArchive item = starUpMaterials[i];
            if (item == null)
            {
                continue;
            }
            DataCenter.instance.CostWeapon(item.WeaponID, item.SeqID);
        }
    }

    /// <summary>
    /// True when no slot is empty. A star that needs zero materials counts as full.
    /// </summary>
    public bool IsMaterialFull()
    {
        for (int i = 0; i < starUpMaterials.Count; i++)
        {
            if (starUpMaterials[i] == null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Compares each slot with == against the given archive, so a null argument matches any empty
    /// slot.
    /// </summary>
    public bool IsMaterialContain(WeaponDataArchive archiveData)
    {
        for (int i = 0; i < starUpMaterials.Count; i++)
        {
            if (archiveData == starUpMaterials[i])
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region 升星材料函数
    /// <summary>
    /// 点击清除按钮
    /// </summary>
    /// <param name="goGridItem"></param>
    private void OnStarUpItemClearBtnClick(GameObject goGridItem)
    {
        WeaponStarUpItem gridItem = goGridItem.GetComponent<WeaponStarUpItem>();
        RemoveStarUpMaterial(gridItem.ChoosedArchiveData);
    }

    /// <summary>
    /// 点击添加按钮
    /// </summary>
    /// <param name="goGridItem"></param>
    private void OnStarUpItemAddBtnClick(GameObject goGridItem)
    {
        WeaponStarUpItem gridItem = goGridItem.GetComponent<WeaponStarUpItem>();
        // The clicked slot is handed to the material dialog before it opens. ChooseMaterial is the
        // entry that stores such an item's ChoosedArchiveData into the matching slot.
        starMaterialDailog.StarUpItem = gridItem;
        starMaterialDailog.EnterShow();
    }

    /// <summary>
    /// 详情窗口选择材料
    /// </summary>
    /// <param name="starUpItem"></param>
    public void ChooseMaterial(WeaponStarUpItem starUpItem)
    {
        // The item's position in the grid is used as the slot index. The -1 returned by a failed
        // search is rejected by AddStarUpMaterial.
        int index = QueryItemIndex(starUpItem);
        AddStarUpMaterial(index, starUpItem.ChoosedArchiveData);
    }

    /// <summary>
    /// 初始化材料列表
    /// </summary>
    private void FillStarUpMaterials()
    {
        // Rebuilds the slots from scratch: the count for the current star is filled with nulls,
        // discarding any chosen materials.
        starUpMaterials.Clear();
        WeaponStarData weaponStarData = QueryWeaponStar();
        int count = WeaponQuality.QueryStarUpMaterials(weaponStarData.Star);
        for (int i = 0; i < count; i++)
        {
            starUpMaterials.Add(null);
        }
    }

    /// <summary>
    /// 查询物品的位置序号
    /// </summary>
    /// <param name="gridItem"></param>
    /// <returns>位置序号，未找到为-1</returns>
    private int QueryItemIndex(WeaponStarUpItem gridItem)
    {
        for (int i = 0; i < reuseGrid.GridItems.Count; i++)
        {
            if (reuseGrid.GridItems[i] == gridItem.gameObject)
            {
                return i;
            }
        }
        Debug.Log("检索武器材料序号错误！");
        return -1;
    }

    /// <summary>
    /// 向列表添加材料
    /// </summary>
    /// <param name="index">位置序号</param>
    /// <param name="addArchive">材料</param>
    private void AddStarUpMaterial(int index, WeaponDataArchive addArchive)
    {
        if (addArchive == null)
        {
            return;
        }
        // A null material is ignored and an out-of-range index is logged. Otherwise the slot is
        // overwritten, replacing any earlier choice, and the grid is redrawn.
        if (index < 0 || index >= starUpMaterials.Count)
        {
            Debug.Log("添加武器材料序号错误！" + index);
            return;
        }
        starUpMaterials[index] = addArchive;
        RefreshStarUpGrid();
    }

    /// <summary>
    /// 从列表去除材料
    /// </summary>
    /// <param name="removeArchive"></param>
    private void RemoveStarUpMaterial(WeaponDataArchive removeArchive)
    {
        if (removeArchive == null)
        {
            return;
        }
        bool res = false;
        // Clears every slot holding this archive, not just the first, and redraws only if at least
        // one was cleared.
        for (int i = 0; i < starUpMaterials.Count; i++)
        {
            if (removeArchive == starUpMaterials[i])
            {
                starUpMaterials[i] = null;
                res = true;
            }
        }
        if (res)
        {
            RefreshStarUpGrid();
        }
    }
    #endregion

    private void RefreshPartItem(WeaponPartUpItem partItem, string partCategoryID, int weaponLevel)
    {
        // The part ID is looked up from the category and the weapon level. The owned amount and
        // the cost are then read for that ID.
        string partID = WeaponQuality.QueryPartID(partCategoryID, weaponLevel);
        PropData propData = DataCenter.instance.GetPropData(partID, true);
        int amount = DataCenter.instance.PlayerArchive.GetPropAmount(partID);
        int costAmount = WeaponQuality.QueryPartCost(weaponLevel);
        partItem.Refresh(propData, amount, costAmount);
    }

    public void ShowUpEffect()
    {
        // Each call clones the hidden template under the same parent with the template's position,
        // rotation and scale, then shows the clone. The template itself stays inactive.
        GameObject go = Instantiate(goUpEffectTemp, goUpEffectTemp.transform.position, goUpEffectTemp.transform.rotation) as GameObject;
        go.transform.parent = goUpEffectTemp.transform.parent;
        go.transform.localScale = goUpEffectTemp.transform.localScale;
        go.SetActive(true);
    }

    private void OnLevelUpBtnClicked(GameObject go)
    {
        if (OnLevelUpBtnClick != null)
        {
            OnLevelUpBtnClick(gameObject);
        }
    }

    private void OnLevelMaxBtnClicked(GameObject go)
    {
        if (OnLevelMaxBtnClick != null)
        {
            OnLevelMaxBtnClick(gameObject);
        }
    }

    private void OnStarUpCoinBtnClicked(GameObject go)
    {
        if (OnStarUpCoinBtnClick != null)
        {
            OnStarUpCoinBtnClick(gameObject);
        }
    }

    private void OnStarUpDiamondBtnClicked(GameObject go)
    {
        if (OnStarUpDiamondBtnClick != null)
        {
            OnStarUpDiamondBtnClick(gameObject);
        }
    }

    private void OnCloseClicked(GameObject go)
    {
        if (OnCloseBtnClick != null)
        {
            OnCloseBtnClick(gameObject);
        }
    }

    private void OnPartGoBtnClicked(GameObject goItem)
    {
        if (OnPartGoBtnClick != null)
        {
            OnPartGoBtnClick(goItem);
        }
    }
}
