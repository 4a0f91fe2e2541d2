/*
 * Drives the dungeon start page: it shows the last and best wave and the continue cost, and lets
 * the player pick one of two dungeons, continue the last run or start a new one. Each choice is
 * saved as the default dungeon through DataCenter.SaveDefaultDungeon, using a key from
 * CreateDungeonKey. Continue and new then open the pre-battle panel. The labels are refreshed on
 * show and whenever DataCenter raises OnDungeonChanged; Awake subscribes to that event and
 * OnDestroy unsubscribes.
 */
using UnityEngine;

public class PanelDungeonSelect : MonoBehaviour
{
    /// <summary>
    /// 关卡起始页界面的各个按钮
    /// </summary>
    public GameObject backBtn;           //返回按钮，返回起始页界面
    public GameObject goContinueBtn;     //继续游戏按钮
    public UILabel continueCostLabel;
    public GameObject goNewBtn;          //新游戏按钮
    public GameObject goRewardBtn;       //掉落预览按钮

    public UILabel lastRound;    //上次进度波数
    public UILabel bestRound;    //最佳波数

    public GameObject dungeonBtn1;       //挑战关卡1按钮
    public GameObject dungeonBtn2;       //挑战关卡2按钮

    private EntryUIController entryController;      //关联的入口UI控制脚本 

    /// <summary>
    /// A single key object reused by CreateDungeonKey; every call overwrites it and returns this
    /// same instance.
    /// </summary>
    private DungeonKey dungeonKey = new DungeonKey();

    private void Awake()
    {
        entryController = GetComponent<EntryUIController>();
        DataCenter.instance.OnDungeonChanged += OnDungeonChanged;
    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(backBtn).onClick += OnBackBtnClick;
        UIEventListener.Get(goContinueBtn).onClick += OnContinueBtnClick;
        UIEventListener.Get(goNewBtn).onClick += OnNewBtnClick;
        UIEventListener.Get(goRewardBtn).onClick += OnRewardBtnClick;

        UIEventListener.Get(dungeonBtn1).onClick += OnDungeonBtn1Click;
        UIEventListener.Get(dungeonBtn2).onClick += OnDungeonBtn2Click;
    }

    private void Update()
    {

    }

    private void OnDestroy()
    {
        DataCenter.instance.OnDungeonChanged -= OnDungeonChanged;
    }

    private void OnDungeonChanged()
    {
        Refresh();
    }

    //显示
    public void EnterShow()
    {
        entryController.goPanelDungeonSelect.SetActive(true);
        DataCenter.instance.GameMode = BattleGameModes.Dungeon;

        DungeonData default_data = DataCenter.instance.GetDefaultDungeonData();
        // Only an exact match with the first button's level ID selects that button; any other
        // default ID selects the second button.
        if (default_data.dataKey.ID == dungeonBtn1.GetComponent<DungeonSelectBtn>().levelID)
        {
            dungeonBtn1.GetComponent<UIToggle>().value = true;
        }
        else
        {
            dungeonBtn2.GetComponent<UIToggle>().value = true;
        }
        Refresh();

        // A request to open on this page is reset to the main page once this page has been shown.
        if (DataCenter.defaultEntry == PanelStack.DungeonSelect)
        {
            DataCenter.defaultEntry = PanelStack.Main;
        }

        GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S8_LevelSelect_Enter, true);
    }

    private void Refresh()
    {
        DungeonDataArchive dungeonAD = DataCenter.instance.PlayerArchive.GetDungeonArchive();
        lastRound.text = "第" + dungeonAD.LastRound + "波";
        bestRound.text = "第" + dungeonAD.BestRound + "波";
        // When at least one free continue is available the label reads free; otherwise it shows
        // the price from QueryContinueCostDiamond, for example "x10".
        if (dungeonAD.FreeCount >= 1)
        {
            continueCostLabel.text =  "免费";
        }
        else
        {
            continueCostLabel.text = "x" + QueryContinueCostDiamond();
        }
    }

    private int QueryContinueCostDiamond()
    {
        return 10;
    }

    private void OnBackBtnClick(GameObject go)
    {
        entryController.BackPrevPanel();
    }

    private void OnContinueBtnClick(GameObject go)
    {
        // Set before the cost check, so it stays true even when payment fails and no battle
        // starts.
        DataCenter.triggerFromContinue = true;

        DungeonDataArchive dungeonADU = DataCenter.instance.PlayerArchive.GetDungeonArchive();
        if (dungeonADU.FreeCount >= 1)
        {
            // The free path leaves FreeCount unchanged here.
            ContinueBattle();
            return;
        }

        PlayerArchive playerAD = DataCenter.instance.PlayerArchive;
        int needDiamondCount = QueryContinueCostDiamond();
        // Example: with FreeCount 0 and 25 diamonds, this spends 10 of goods "63003", raises
        // FreeCount to 1 and continues; with only 5 diamonds, the pay dialog is the only result.
        if (playerAD.Diamond >= needDiamondCount)
        {
            DataCenter.instance.CostGoods("63003", needDiamondCount, GoodsCostReasons.ContinueDungeon);
            DataCenter.instance.ChangeStatus();
            dungeonADU.FreeCount++;
            ContinueBattle();
        }
        else
        {
            entryController.ShowConfirmPayDialog(PayData.PayCategory.Diamond, string.Empty, "继续游戏失败，钻石不足！");
        }
    }

    private void ContinueBattle()
    {
        DungeonDataArchive dungeonADU = DataCenter.instance.PlayerArchive.GetDungeonArchive();
        // Resumes the archived dungeon at its last reached wave rather than at wave 1.
        DungeonKey key = CreateDungeonKey(dungeonADU.ID, dungeonADU.LastRound);
        DataCenter.instance.SaveDefaultDungeon(key);
        entryController.ShowNextPanel(PanelStack.PreBattleDungeon);
    }

    private void OnNewBtnClick(GameObject go)
    {
        DataCenter.triggerFromContinue = false;

        DungeonDataArchive dungeonADU = DataCenter.instance.PlayerArchive.GetDungeonArchive();
        // Restarts the archived dungeon from round 1, after clearing the continue flag above.
        DungeonKey key = CreateDungeonKey(dungeonADU.ID, 1);
        DataCenter.instance.SaveDefaultDungeon(key);

        entryController.ShowNextPanel(PanelStack.PreBattleDungeon);
    }

    private void OnRewardBtnClick(GameObject go)
    {
        entryController.panelDungeonReward.ShowDialog();
    }

    private void OnDungeonBtn1Click(GameObject go)
    {
        string dungeonID = go.GetComponent<DungeonSelectBtn>().levelID;
        // Selecting a dungeon only saves it as the default at round 1; no panel changes.
        DungeonKey key = CreateDungeonKey(dungeonID, 1);
        DataCenter.instance.SaveDefaultDungeon(key);
    }

    private void OnDungeonBtn2Click(GameObject go)
    {
        string dungeonID = go.GetComponent<DungeonSelectBtn>().levelID;
        DungeonKey key = CreateDungeonKey(dungeonID, 1);
        DataCenter.instance.SaveDefaultDungeon(key);
    }

    private DungeonKey CreateDungeonKey(string ID, int round)
    {
        dungeonKey.ID = ID;
        dungeonKey.Round = round;
        return dungeonKey;
    }
}
