/*
 * Runs the panel shown before a battle. It shows recommended against current team power, the main
 * and assist weapons, buyable props and one randomly chosen ad item, and it sends button clicks to
 * other panels or into the start-battle path. Awake subscribes to DataCenter's warehouse and
 * weapon-prop events, OnDestroy removes those handlers, and Start wires the NGUI click listeners
 * and the prop purchase callbacks. EnterShow runs each time the panel opens: it stores the game
 * mode, then refreshes the ad and power display. Starting goes through an energy check, an
 * optional low-power warning, paying the energy cost and an unplayed dialogue, and ends in
 * StartLevel, which loads the chapter scene asynchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanelPreBattle : MonoBehaviour {

    public GameObject backBtn;
    public GameObject startBtn;

    public GameObject goTroopBtn;
    public GameObject goSwitchWeaponBtn;

    public GameObject goSwitchSaved;
    public GameObject goWeapon1;  //武器1
    public GameObject goWeapon2;  //武器2
    public GameObject changeWeaponBtn1;
    public GameObject changeWeaponBtn2;
    public GameObject enhanceWeaponBtn1;
    public GameObject enhanceWeaponBtn2;

    public List<PropBuyItem> propItems;

    public GameObject goADBtn;
    public List<GameObject> adItems;

    public UILabel recommandPowerLabel; //推荐战力
    public UILabel currentPowerLabel;   //当前战力

    public PowerLackDialog powerLackDialog;

    /// <summary>
    /// Read from the same GameObject in Awake, so EntryUIController must sit beside this component;
    /// all navigation and dialogs go through it.
    /// </summary>
    private EntryUIController entryController;

    void Awake() {
        entryController = this.GetComponent<EntryUIController> ();
        // These subscriptions are paired with the removals in OnDestroy, so the shared DataCenter
        // does not keep calling handlers on a destroyed panel.
        DataCenter.instance.OnWareHouseChanged += OnWareHouseChanged;
        DataCenter.instance.OnWeaponPropChanged += OnWeaponPropChanged;
    }

	void Start () {
        UIEventListener.Get(backBtn).onClick += OnBackBtnClick;
        UIEventListener.Get(startBtn).onClick += OnStartBtnClick;
        UIEventListener.Get(goTroopBtn).onClick += OnTroopBtnClick;
        UIEventListener.Get(goSwitchWeaponBtn).onClick += OnSwitchBtnClick;
        UIEventListener.Get(changeWeaponBtn1).onClick += OnChangeWeaponBtn1Click;
        UIEventListener.Get(changeWeaponBtn2).onClick += OnChangeWeaponBtn2Click;
        UIEventListener.Get(enhanceWeaponBtn1).onClick += OnEnhanceWeaponBtn1Click;
        UIEventListener.Get(enhanceWeaponBtn2).onClick += OnEnhanceWeaponBtn2Click;
        UIEventListener.Get(goADBtn).onClick += OnADBtnClick;

        // Each prop item reports its purchase outcome to OnPropBuyDone, which picks the success or
        // failure dialog.
        for (int idx = 0; idx < propItems.Count; idx++) {
            PropBuyItem item = propItems [idx];
            item.OnBuyDone += OnPropBuyDone;
        }
    }

    void OnDestroy() {
        DataCenter.instance.OnWareHouseChanged -= OnWareHouseChanged;
        DataCenter.instance.OnWeaponPropChanged -= OnWeaponPropChanged;
    }

    void Update() {
    }

    /// <summary>
    /// The switch-saved marker is hidden on every open and is shown again only by OnSwitchBtnClick.
    /// Weapon cards are not redrawn here; they refresh only through OnWareHouseChanged.
    /// </summary>
    public void EnterShow(BattleGameModes saveMode) {
        entryController.goPanelPreBattle.SetActive(true);
        SoftTutorailUtil tutoGO = this.gameObject.GetComponent<SoftTutorailUtil>();
        tutoGO.Refresh();
        if (CloudUtil.instance.GetDefaultTriggerData().IsEnableMystical())
        {
            goADBtn.SetActive(true);
        }
        else
        {
            goADBtn.SetActive(false);
        }

        DataCenter.instance.GameMode = saveMode;
        goSwitchSaved.SetActive(false);
        ADRandomShow();
        RefreshPower();
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so with 3 items the index is 0 to 2 and
    /// exactly one item ends up active.
    /// </summary>
    private void ADRandomShow() {
        if (adItems.Count == 0) {
            return;
        }
        int randomIdx = UnityEngine.Random.Range(0, adItems.Count);
        for (int idx = 0; idx < adItems.Count; idx++) {
            GameObject item = adItems [idx];
            if (idx == randomIdx) {
                item.SetActive(true);
            } else {
                item.SetActive(false);
            }
        }
    }

    void OnBackBtnClick(GameObject go) {
        entryController.BackPrevPanel();
    }

    /// <summary>
    /// Energy is checked first: with 5 energy and a level cost of 6, the buy-energy dialog opens
    /// instead. The power warning appears only when power is below the recommended value and the
    /// level is not yet passed. For example, 900 against 1000 on an unpassed level shows the
    /// dialog, while a passed level starts directly.
    /// </summary>
    void OnStartBtnClick(GameObject go) {
        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        int energy = DataCenter.instance.PlayerArchive.Energy;
        if (energy >= levelData.Energy) {
            LevelDataArchive levelDataArchive = DataCenter.instance.PlayerArchive.GetLevelArchive(levelData.ID, false);
            int powerValue = DataCenter.instance.PlayerArchive.RoleData.TotalData.TeamPower;
            if (powerValue < levelData.RecommandPower && !levelDataArchive.Pass) {
                // The callback is set before the dialog opens, so a forced start continues the
                // same path that a high-power start takes.
                powerLackDialog.OnForceStartBtnClick = OnForceStartBtnClick;
                powerLackDialog.EnterShow();
            } else {
                OnForceStartBtnClick(null);
            }
        } else {
            entryController.ShowBuyEnergyDialog();
        }
    }

    void OnTroopBtnClick(GameObject go) {
        entryController.ShowNextPanel(PanelStack.CharInfo);
    }

    private void OnForceStartBtnClick(GameObject go) {
        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        // The energy is paid before the dialogue branch, so a start routed through the dialogue
        // panel has already paid.
        DataCenter.instance.CostGoods("63001", levelData.Energy, GoodsCostReasons.StartBattle);
        //根据当前进度，判断动画是否播放过
        DailogueDataArchive dailogueDataArchive = DataCenter.instance.PlayerArchive.GetDailogueArchive(levelData.ID, false);
        // IsDone is set before the dialogue panel opens, so the dialogue plays at most once for
        // this level.
        if (dailogueDataArchive != null && !dailogueDataArchive.IsDone) {
            dailogueDataArchive.IsDone = true;
            entryController.ShowNextPanel(PanelStack.Dailogue);
        } else {
            StartLevel(levelData);
        }
    }

    /// <summary>
    /// Dungeon mode clears any free count, resets the dungeon round unless the start came from a
    /// continue, records the starting round and clears the passed flag. Normal mode skips all of
    /// this.
    /// </summary>
    public void StartLevel(LevelData levelData) {
        DataCenter.prevMainPanelStack = PanelStack.InBattle;
        switch (DataCenter.instance.GameMode) {
            case BattleGameModes.Normal:
                break;
            case BattleGameModes.Dungeon:
                DungeonDataArchive dungeonDataArchive = DataCenter.instance.PlayerArchive.GetDungeonArchive();
                if (dungeonDataArchive.FreeCount != 0) {
                    dungeonDataArchive.FreeCount = 0;
                }
                if (!DataCenter.triggerFromContinue) {
                    DataCenter.instance.PlayerArchive.ResetDungeonRound();
                }
                DungeonData defaultDungoenData = DataCenter.instance.GetDefaultDungeonData();
                DataCenter.dungeronStartRound = defaultDungoenData.dataKey.Round;
                DataCenter.dungeronPassed = false;
                AnalyseUtil.CountEventDungeon(levelData.Name);
                break;
        }
        AnalyseUtil.LevelBegin(levelData.ID);
        entryController.ShowNextPanel(PanelStack.Loading);
        SceneManager.LoadSceneAsync(levelData.ChapterPrefab);
        // The backup save runs in a coroutine, one frame after the loading panel is requested.
        StartCoroutine(SaveArchiveBackup());
    }

    //另启一帧存盘，保证loading UI一定出来了
    public IEnumerator SaveArchiveBackup() {
        yield return null;
        DataCenter.instance.SaveArchiveBackup();
    }

    void OnSwitchBtnClick(GameObject go) {
        // Only the value 1 becomes 2; any other value, including 0, becomes 1.
        if (DataCenter.instance.PlayerArchive.RoleData.ShowWeapon == 1) {
            DataCenter.instance.PlayerArchive.RoleData.ShowWeapon = 2;
        } else {
            DataCenter.instance.PlayerArchive.RoleData.ShowWeapon = 1;
        }
        DataCenter.instance.ChangeWareHouse(WareHouseChanges.WeaponEquip);
        DataCenter.instance.ChangeCharInfo();
        // The marker stays visible until the next EnterShow hides it.
        goSwitchSaved.SetActive(true);
    }

    /// <summary>
    /// Both change buttons open the same warehouse panel.
    /// </summary>
    void OnChangeWeaponBtn1Click(GameObject go) {
        entryController.ShowNextPanel(PanelStack.Warehouse);
    }

    void OnChangeWeaponBtn2Click(GameObject go) {
        entryController.ShowNextPanel(PanelStack.Warehouse);
    }

    /// <summary>
    /// Button 1 maps to the main weapon and button 2 to the assist weapon, matching goWeapon1 and
    /// goWeapon2 in RefreshWeapons.
    /// </summary>
    void OnEnhanceWeaponBtn1Click(GameObject go) {
        entryController.panelGunStatus.ShowWeaponEnhance(DataCenter.instance.GetMainWeaponArchive());
    }

    void OnEnhanceWeaponBtn2Click(GameObject go) {
        entryController.panelGunStatus.ShowWeaponEnhance(DataCenter.instance.GetAssistWeaponArchive());
    }

    void OnADBtnClick(GameObject go) {
        GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S20_LevelSelect_Mystical, true);

    }

    /// <summary>
    /// The kind of change is ignored: any warehouse change redraws power and both weapon cards.
    /// </summary>
    void OnWareHouseChanged(WareHouseChanges changeContent) {
        RefreshPower();
        RefreshWeapons();
    }

    /// <summary>
    /// Only a strictly lower value is red: power 1000 against a recommendation of 1000 shows green.
    /// </summary>
    private void RefreshPower() {
        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        recommandPowerLabel.text = "" + levelData.RecommandPower;
        int powerValue = DataCenter.instance.PlayerArchive.RoleData.TotalData.TeamPower;
        if (powerValue < levelData.RecommandPower) {
            currentPowerLabel.text = GetRedStr(powerValue.ToString());
        } else {
            currentPowerLabel.text = GetGreenStr(powerValue.ToString());
        }
    }

    /// <summary>
    /// NGUI colour markup: [RRGGBB] starts the colour and [-] ends it, so only inStr is tinted.
    /// </summary>
    private string GetGreenStr(string inStr) {
        return "[13FF00]" + inStr + "[-]";
    }

    private string GetRedStr(string inStr) {
        return "[FF0000]" + inStr + "[-]";
    }

    /// <summary>
    /// dataArchive must be set before RefreshWeapon, because RefreshWeapon reads the weapon back
    /// from the grid item.
    /// </summary>
    private void RefreshWeapons() {
        WeaponGridItem gridItem = goWeapon1.GetComponent<WeaponGridItem>();
        gridItem.dataArchive = DataCenter.instance.GetMainWeaponArchive();
        RefreshWeapon(goWeapon1);
        gridItem = goWeapon2.GetComponent<WeaponGridItem>();
        gridItem.dataArchive = DataCenter.instance.GetAssistWeaponArchive();
        RefreshWeapon(goWeapon2);
    }

    private void RefreshWeapon(GameObject goWeapon) {
        WeaponGridItem gridItem = goWeapon.GetComponent<WeaponGridItem>();
        WeaponDataArchive itemData = gridItem.dataArchive;
        // Star data supplies the quality colours and star count, and its WeaponBaseData supplies
        // the type, sprite, name and rank.
        WeaponStarData weaponStarData = DataCenter.instance.GetWeaponStarData(itemData.WeaponID, true);
        WeaponData weaponData = weaponStarData.WeaponBaseData;
        gridItem.gunTypeSprite.spriteName = weaponData.WeaponTypeSprite();
        gridItem.gunTypeLabel.text = weaponData.WeaponTypeDsp();
        gridItem.gunSprite.spriteName = weaponData.Sprite;
        // The power shown is computed for the archive's current level, so it changes as the weapon
        // is enhanced.
        gridItem.powerLabel.text = "战力: " + weaponData.P0PowerOnLevel(itemData.Level);
        gridItem.gunNameLabel.text = "【" + weaponData.Name + "】" + "  Lv." + itemData.Level;
        gridItem.gunNameLabel.color = WeaponQuality.GetGunNameColor(weaponStarData.Star);
        gridItem.bannerSprite.color = WeaponQuality.GetBannerColor(weaponStarData.Star);
        gridItem.bgSprite.color = WeaponQuality.GetBgColor(weaponStarData.Star);
        WeaponQuality.UpdateStars(weaponStarData.Star, gridItem.goStars);

        
        gridItem.rank.spriteName = WeaponQuality.QueryRankName(weaponData.Rank);
    }

    void OnPropBuyDone(PropBuyItem item, bool succ) {
        // The price sprite decides the currency: coin prices fail to the coin pay dialog, and
        // every other price fails to the diamond one.
        if (PropData.IsCoin(item.priceSpriteID)) {
            if (succ) {
                entryController.ShowConfirmDialog("恭喜！获取成功！");
            } else {
                entryController.ShowConfirmPayDialog(PayData.PayCategory.Coin, string.Empty, "获取失败，金币不足！");
            }
        } else {
            if (succ) {
                entryController.ShowConfirmDialog("恭喜！获取成功！");
            } else {
                entryController.ShowConfirmPayDialog(PayData.PayCategory.Diamond, string.Empty, "获取失败，钻石不足！");
            }
        }
    }

    /// <summary>
    /// Each prop item redraws itself from the current weapon-prop data.
    /// </summary>
    void OnWeaponPropChanged() {
        for (int idx = 0; idx < propItems.Count; idx++) {
            PropBuyItem item = propItems [idx];
            item.RefreshItem();
        }
    }

}
