/*
 * Drives the level-select screen. Start attaches click handlers to every chapter's level buttons,
 * ResetMap rebuilds each button's lock, star and unlock-condition state, and SelectLevel(LevelBtn)
 * fills the detail area for the chosen level. The hardToggle field holds the current difficulty
 * and is passed to every LevelBtn.LevelID call, so one button maps to a different level ID per
 * difficulty. Selecting a level saves it as DataCenter's default level, and a second click on that
 * same level opens the pre-battle panel. The map panel's starting offsets are captured in Awake,
 * and every scroll is computed from them in steps of whole view widths per chapter.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelLevelSelect : MonoBehaviour {

    public GameObject backBtn;

    public UIToggle hardBtn1;
    public UIToggle hardBtn2;
    public UIToggle hardBtn3;
    public GameObject hardTip1;
    public GameObject hardTip2;
    public GameObject hardTip3;

    public GameObject rakeBtn;//扫荡
    public GameObject startBtn;

    public UILabel levelDec;
    public UISprite levelShot;
    public UILabel levelName;
    public UILabel activePower;
    public UISprite dropGoods1;
    public UISprite dropGoods1Quality;
    public UILabel dropGoods1Amount;
    public UISprite dropGoods2;
    public UISprite dropGoods2Quality;
    public UILabel dropGoods2Amount;
    public UISprite dropGoods3;
    public UISprite dropGoods3Quality;
    public UILabel dropGoods3Amount;
    public UISprite dropGoods4;
    public UISprite dropGoods4Quality;
    public UISprite dropGoods5;
    public UISprite dropGoods5Quality;
    public UILabel chapterTitle;
    public UILabel rolePower;
    public UILabel recommandPower;


    public UILabel starDsp1;
    public UILabel starDsp2;
    public UILabel starDsp3;
    public UILabel starTotal;

    public GameObject giftBtn;//神秘礼品

    public GameObject goLastLevelBtn;

    public List<GameObject> goChapters;

    public UIPanel mapPanel;

    public LevelRakeDialog levelRakeDialog;

    //变化滚屏
    public Vector3 MapTransformOffsetPos { get; set; }
    /// <summary>
    /// These hold the map panel's starting local position and clip offset, captured in Awake.
    /// ScrollScreenToLevel always starts from these values and not from the current scroll, so
    /// repeated scrolls do not add up.
    /// </summary>
    public Vector2 MapClipOffsetPos { get; set; }

    private EntryUIController entryController;

    /// <summary>
    /// Current difficulty, used by 1, 2 or 3 in the handlers. It picks which level ID each button
    /// resolves to, and UpdateToggleHard overwrites it with the default level's HardLevel.
    /// </summary>
    private int hardToggle = 1;

	// Use this for initialization
	void Awake () {
        entryController = GetComponent<EntryUIController>();

        //变化滚屏
        MapTransformOffsetPos = mapPanel.transform.localPosition;
        MapClipOffsetPos = mapPanel.clipOffset;

        // Both subscriptions are removed again in OnDestroy, so DataCenter keeps no handler
        // pointing at a destroyed panel.
        DataCenter.instance.OnLevelChanged += OnLevelChanged;

        DataCenter.instance.OnDayChanged += OnDayChanged;
	}

    void Start()
    {
        UIEventListener.Get(hardBtn1.gameObject).onClick += OnHard1BtnClick;
        UIEventListener.Get(hardBtn2.gameObject).onClick += OnHard2BtnClick;
        UIEventListener.Get(hardBtn3.gameObject).onClick += OnHard3BtnClick;

        UIEventListener.Get(backBtn).onClick += OnBackBtnClick;

        UIEventListener.Get(rakeBtn).onClick += OnRakeBtnClick;
        UIEventListener.Get(startBtn).onClick += OnStartBtnClick;

        UIEventListener.Get(giftBtn).onClick += OnGiftBtnClick;

        if (goLastLevelBtn != null)
        {
            UIEventListener.Get(goLastLevelBtn).onClick += OnLastBtnClick;
        }

        // This is plain assignment, not +=, so it replaces any handler already set on the dialog.
        levelRakeDialog.OnMsgChange = OnRakeMsgChange;

        // Click handlers are attached only here. ResetMap also calls LoadLevelBtns but attaches
        // nothing, so buttons loaded later would get no handler.
        LoadChapters();
    }

	// Update is called once per frame
	void Update () {
	
	}
    void OnDestroy()
    {
        DataCenter.instance.OnLevelChanged -= OnLevelChanged;
        DataCenter.instance.OnDayChanged -= OnDayChanged;
    }
    void OnLevelChanged()
    {
        DataCenter.instance.PlayerArchive.UpdateTotalStar();

        // Moves the difficulty toggle to match the difficulty of the new default level.
        UpdateToggleHard();
    }
    void UpdateToggleHard()
    {
        this.hardToggle = DataCenter.instance.GetDefaultLevelData().HardLevel;
        // A HardLevel outside 1 to 3 leaves all toggles unchanged, while hardToggle still takes
        // that value.
        switch (this.hardToggle)
        {
            case 1:
                this.hardBtn1.value = true;
                break;
            case 2:
                this.hardBtn2.value = true;
                break;
            case 3:
                this.hardBtn3.value = true;
                break;
        }

    }
    void OnDayChanged()
    {
        //重置每个关卡的扫荡次数
        var dic = DataCenter.instance.PlayerArchive.LevelDatas;
        // On a day change, the rake count of every stored level archive is reset, not only the
        // archives for the current difficulty.
        foreach (var key in dic.Keys)
        {
            var levelArchive = dic[key];
            levelArchive.ResetRake();
        }

    }
    public void EnterShow()
    {
        entryController.goPanelLevelSelect.SetActive(true);

        SoftTutorailUtil entryPanelLevelSelect = this.gameObject.GetComponent<SoftTutorailUtil>();
        entryPanelLevelSelect.Refresh();

        if (CloudUtil.instance.GetDefaultTriggerData().IsEnableMystical())
        {
            giftBtn.SetActive(true);
        }
        else
        {
            giftBtn.SetActive(false);
        }

        DataCenter.instance.GameMode = BattleGameModes.Normal;

        UpdateToggleHard();

        // Order matters here. hardToggle is set by UpdateToggleHard before ResetMap and
        // SelectLevel, because both resolve level IDs through it. The scroll then uses the button
        // that SelectLevel returns, and a null button skips the scroll.
        ResetMap();
        LevelBtn targetLevelBtn = SelectLevel();

        //初始化关卡按钮位置
        ScrollScreenToLevel(targetLevelBtn);

        SwitchHardTip();

        // Once this panel has been shown as the default entry, defaultEntry goes back to Main.
        if (DataCenter.defaultEntry == PanelStack.LevelSelect)
        {
            DataCenter.defaultEntry = PanelStack.Main;
        }

        GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S8_LevelSelect_Enter, true);
    }
    void LoadChapters()
    {
        for (int i = 0; i < this.goChapters.Count; ++i)
        {
            LevelChapter chapter = this.goChapters[i].GetComponent<LevelChapter>();
            List<LevelBtn> levelBtns = chapter.LoadLevelBtns();

            for (int j = 0; j < levelBtns.Count; ++j)
            {
                LevelBtn levelBtn = levelBtns[j];
                UIEventListener.Get(levelBtn.gameObject).onClick += OnLevelBtnClick;
            }
        }       
    }
    void OnHard1BtnClick(GameObject go)
    {
        // Each difficulty handler clears that difficulty's unlock-tip flag before SwitchHardTip
        // redraws, so the tip goes away on the first click. It then rebuilds the map for the new
        // difficulty and scrolls to the saved selection for that difficulty.
        hardToggle = 1;
        DataCenter.instance.PlayerArchive.RoleData.HardUnlockTip1 = false;
        SwitchHardTip();

        ResetMap();
        LevelBtn targetLevelBtn = SelectLevel();
        ScrollScreenToLevel(targetLevelBtn);
    }
    void OnHard2BtnClick(GameObject go)
    {
        hardToggle = 2;
        DataCenter.instance.PlayerArchive.RoleData.HardUnlockTip2 = false;
        SwitchHardTip();

        ResetMap();
        LevelBtn targetLevelBtn = SelectLevel();
        ScrollScreenToLevel(targetLevelBtn);
    }
    void OnHard3BtnClick(GameObject go)
    {
        hardToggle = 3;
        DataCenter.instance.PlayerArchive.RoleData.HardUnlockTip3 = false;
        SwitchHardTip();

        ResetMap();
        LevelBtn targetLevelBtn = SelectLevel();
        ScrollScreenToLevel(targetLevelBtn);
    }

    void OnBackBtnClick(GameObject go)
    {
        entryController.BackPrevPanel();
    }
    void OnRakeBtnClick(GameObject go)
    {
        levelRakeDialog.EnterShow();
    }

    void OnStartBtnClick(GameObject go)
    {
        entryController.ShowNextPanel(PanelStack.PreBattleNormal);
    }
    void OnGiftBtnClick(GameObject go)
    {
        GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S20_LevelSelect_Mystical, true);
    }
    void OnLastBtnClick(GameObject go)
    {
        entryController.panelMain.OnDungeonBtnClick(null);
    }
    void OnRakeMsgChange(GameObject rakeDialog, string msg)
    {
        entryController.ShowConfirmDialog(string.Empty, msg);
    }
    void OnLevelBtnClick(GameObject go)
    {
        LevelBtn levelBtn = go.GetComponent<LevelBtn>();
        // Clicking the level already saved as default counts as a second click. It opens the
        // pre-battle panel unless tutorial handling is active, in which case nothing happens. Any
        // other click rebuilds the map, which clears every active effect, and then selects the
        // clicked button.
        if (levelBtn.LevelID(hardToggle) == DataCenter.instance.GetDefaultLevelData().ID)
        {
            //二次选中拉起开始按钮页面
            if (DataCenter.instance.PlayerArchive.IsTutorialHandling)
            { }
            else
            {
                entryController.ShowNextPanel(PanelStack.PreBattleNormal);
            }           
        }
        else
        {
            ResetMap();
            SelectLevel(levelBtn);
        }
    }
    private LevelBtn QueryLevelBtn(string levelID)
    {
        // This is a linear search through every chapter's buttons for the one whose ID at the
        // current difficulty equals levelID, and it returns null if none matches. The break only
        // leaves the inner loop, so a match in a later chapter replaces an earlier one.
        LevelBtn target = null;

        for (int i = 0; i < this.goChapters.Count; ++i)
        {
            LevelChapter chapter = this.goChapters[i].GetComponent<LevelChapter>();
            List<LevelBtn> levelBtns = chapter.LevelBtns;

            for (int j = 0; j < levelBtns.Count; ++j)
            {
                LevelBtn levelBtn = levelBtns[j];
                if (levelBtn.LevelID(hardToggle) == levelID)
                {
                    target = levelBtn;
                    break;
                }
            }
        }

        return target;
    }
    private LevelBtn SelectLevel()
    {
        // Reads the saved selection for this difficulty. If that level's archive is still locked,
        // it returns null without selecting anything, which makes ScrollScreenToLevel return
        // early.
        string levelID = DataCenter.instance.PlayerArchive.RoleData.GetSelectLevelID(this.hardToggle);
        LevelDataArchive level = DataCenter.instance.PlayerArchive.GetLevelArchive(levelID, false);
        LevelBtn levelBtn = null;
        if (!level.UnLock)
        {
            return levelBtn;
        }

        levelBtn = QueryLevelBtn(levelID);     

        if (levelBtn == null)
        {
            Debug.Log("SelectLevel query null btn! " + levelID);
        }
        else
        {
            SelectLevel(levelBtn);
        }

        return levelBtn;
    }
    void SelectLevel(LevelBtn levelBtn)
    {
        // Saving the level as default here is what OnLevelBtnClick later compares against to
        // detect a second click.
        LevelData level = DataCenter.instance.GetLevelData(levelBtn.LevelID(hardToggle));
        DataCenter.instance.SaveDefaultLevelNormal(level);

        levelBtn.activeEffect.SetActive(true);

        // The literal text "null" is treated like an empty description and hides the label.
        if (string.IsNullOrEmpty(level.Dsc)||level.Dsc=="null")
        {
            this.levelDec.gameObject.SetActive(false);
        }
        else
        {
            this.levelDec.gameObject.SetActive(true);
            this.levelDec.text = level.Dsc;
        }

        this.levelShot.spriteName = level.Sprite;
        this.levelName.text = level.Name;
        this.activePower.text = "" + level.Energy;

        // Slots 1 to 3 show fixed drops with sprite, quality color and amount. Slots 4 and 5 only
        // get a quality color from the random-drop star values.
        PropData drop1 = DataCenter.instance.GetPropData(level.MustDrop1, true);
        this.dropGoods1.spriteName = drop1.Sprite;
        this.dropGoods1Quality.color =  WeaponQuality.GetPropColor(drop1.Star);
        this.dropGoods1Amount.text = "x" + level.MustDropSum1;

        PropData drop2 = DataCenter.instance.GetPropData(level.MustDrop2, true);
        this.dropGoods2.spriteName = drop2.Sprite;
        this.dropGoods2Quality.color = WeaponQuality.GetPropColor(drop2.Star);
        this.dropGoods2Amount.text = "x" + level.MustDropSum2;

        PropData drop3 = DataCenter.instance.GetPropData(level.MustDrop3, true);
        this.dropGoods3.spriteName = drop3.Sprite;
        this.dropGoods3Quality.color = WeaponQuality.GetPropColor(drop3.Star);
        this.dropGoods3Amount.text = "x" + level.MustDropSum3;

        this.dropGoods4Quality.color = WeaponQuality.GetBannerColor(level.RandomDropStar1);
        this.dropGoods5Quality.color = WeaponQuality.GetBannerColor(level.RandomDropStar2);

        int teamPower = DataCenter.instance.PlayerArchive.RoleData.TotalData.TeamPower;
        // Team power below the recommended power is shown in red, and equal or higher in green.
        // For example, 900 against 1000 shows red, and 1000 against 1000 shows green.
        if (teamPower < level.RecommandPower)
        {
            this.rolePower.text = GetRedStr("" + teamPower);//红色
        }
        else
        {
            this.rolePower.text = GetGreenStr("" + teamPower);//绿色
        }
        this.recommandPower.text = "" + level.RecommandPower;

        CondPass cond1 = level.ParseCondPass();
        CondStar cond2 = level.ParseCondStar2();
        CondStar cond3 = level.ParseCondStar3();

        this.starDsp1.text = cond1.ToString();
        this.starDsp2.text = cond2.ToString();
        this.starDsp3.text = cond3.ToString();
        this.starTotal.text = "" + DataCenter.instance.PlayerArchive.GotStar+"/"+DataCenter.instance.PlayerArchive.TotalStar;

        LevelDataArchive levelArchive = DataCenter.instance.PlayerArchive.GetLevelArchive(levelBtn.LevelID(hardToggle), false);
        //如果通关，那么扫荡按钮显示
        if(levelArchive.MaxStar>=3)
        {
            // Only an archive with three or more stars shows the rake button; fewer stars hide it.
            rakeBtn.gameObject.SetActive(true);
        }
        else
        {
            rakeBtn.gameObject.SetActive(false);
        }
    }
    string GetGreenStr(string inStr)
    {
        // This uses NGUI color markup: [RRGGBB] starts a color and [-] ends it.
        return "[13FF00]" + inStr + "[-]";
    }
    string GetRedStr(string inStr)
    {
        return "[FF0000]" + inStr + "[-]";
    }
    void ScrollScreenToLevel(LevelBtn levelBtn)
    {
        if (levelBtn == null)
        {
            return;
        }

        LevelChapter levelChapter = levelBtn.gameObject.GetComponentInParent<LevelChapter>();
        // Each chapter takes up one view width. For example, with chapterNum 3 and a view 1280
        // wide, widthScroll is 2560, so the clip offset moves right by 2560 and the panel moves
        // left by 2560, which keeps the content in view.
        float widthScroll = (levelChapter.chapterNum - 1) * this.mapPanel.GetViewSize().x;

        //变化滚屏
        Vector2 newClipPos = this.MapClipOffsetPos;
        newClipPos.x += widthScroll;
        this.mapPanel.clipOffset = newClipPos;

        Vector3 newTransformPos = this.MapTransformOffsetPos;
        newTransformPos.x -= widthScroll;
        this.mapPanel.transform.localPosition = newTransformPos;

        UIScrollView scroll = this.mapPanel.GetComponent<UIScrollView>();
        scroll.UpdatePosition();
    }

    void SwitchHardTip()
    {
        // All three tips are hidden first, and then each one is shown again only while its
        // RoleData flag is still set.
        this.hardTip1.SetActive(false);
        this.hardTip2.SetActive(false);
        this.hardTip3.SetActive(false);
        if (DataCenter.instance.PlayerArchive.RoleData.HardUnlockTip1)
        {
            this.hardTip1.SetActive(true);
        }
        if (DataCenter.instance.PlayerArchive.RoleData.HardUnlockTip2)
        {
            this.hardTip2.SetActive(true);
        }
        if (DataCenter.instance.PlayerArchive.RoleData.HardUnlockTip3)
        {
            this.hardTip3.SetActive(true);
        }
    }

    void ResetMap()
    {       
        //buttons
        for (int i = 0; i < this.goChapters.Count; ++i)
        {
            LevelChapter chapter = this.goChapters[i].GetComponent<LevelChapter>();
            List<LevelBtn> levelBtns = chapter.LoadLevelBtns();
            // When the global unlock setting is on, every button's level at the current difficulty
            // is force-unlocked before the button states are read.
            if (GlobalSetting.Instance.IsUnlockLevelMap)
            {
                foreach (LevelBtn btn in levelBtns)
                {
                    DataCenter.instance.ForceUnlock(btn.LevelID(hardToggle));
                }
            }

            for (int j = 0; j < levelBtns.Count; ++j)
            {
                LevelBtn levelBtn = levelBtns[j];
                string levelID = levelBtn.LevelID(hardToggle);
                LevelDataArchive levelArchive = DataCenter.instance.PlayerArchive.GetLevelArchive(levelID, false);
                LevelData level = DataCenter.instance.GetLevelData(levelID);

                // The unlock-condition text follows TryUnlockLevel's result, while the lock icon
                // and collider follow levelArchive.UnLock.
                if (DataCenter.instance.TryUnlockLevel(level))
                {
                    levelBtn.HideUnlockCond();
                }
                else
                {                  
                    levelBtn.ShowUnlockCond(level);
                }

                //active effect & lock icon
                levelBtn.activeEffect.SetActive(false);
                var collider = levelBtn.gameObject.GetComponent<BoxCollider>();
                if (levelArchive.UnLock)
                {
                    levelBtn.lockIcon.SetActive(false);
                    collider.enabled = true;
                }
                else
                {
                    levelBtn.lockIcon.SetActive(true);
                    // With the collider disabled, a locked button receives no NGUI clicks, so
                    // OnLevelBtnClick never runs for it.
                    collider.enabled = false;
                }
                //按钮，根据难度标记
                var btnSprite = levelBtn.gameObject.GetComponent<UISprite>();
                // A StarCondition1 value of 2 selects the alternate button sprite; any other value
                // uses the normal one.
                if (level.StarCondition1 == 2)
                {
                    //high level                   
                    btnSprite.spriteName = "Circle04";
                }
                else
                {
                    btnSprite.spriteName = "Circle03";
                }

                //stars
                levelBtn.SetStar(levelArchive.MaxStar);

                //Test for refresh render
                levelBtn.gameObject.SetActive(false);
                levelBtn.gameObject.SetActive(true);
            }
        }
    }
}
