// Level select, sweep, pre-battle, dialogue, dungeon and uncharted entry.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelSelectTests
{
    static DataCenter Data => DataCenter.instance;
    static PlayerArchive Archive => DataCenter.instance.PlayerArchive;
    static EntryUIController Ui => Object.FindObjectOfType<EntryUIController>();

    static string Label(string name) => Commands.Find(name).GetComponent<UILabel>().text;
    static bool Shown(string name) => Commands.Find(name) != null;
    static void Click(params string[] names)
    {
        foreach (var name in names)
        {
            // Click fails the test on any output, such as "not clickable ...", so use it only for
            // buttons that are expected to respond.
            Assert.Empty(GameRun.Do("click " + name, "tick 3"));
        }
    }

    /// <summary>A new player at Main; when given, the first normal level is passed with these stars.</summary>
    static string ToMain(int passStars = -1)
    {
        var save = GameRun.Start();
        GameRun.ToMain();
        // The default of -1 leaves level 81101 unpassed. A value from 0 to 3 passes it with that
        // many stars.
        if (passStars >= 0)
        {
            var level = Archive.GetLevelArchive("81101");
            level.Pass = true;
            level.MaxStar = passStars;
            // The total is recomputed after MaxStar changes; the level select's star label reads
            // this total.
            Archive.UpdateTotalStar();
        }
        return save;
    }

    /// <summary>The player gains the exp up to this role level, as battles would give it.</summary>
    static void RaiseLevel(int level)
    {
        int exp = 0;
        for (int l = Archive.RoleData.RoleLevel; l < level; l++)
        {
            exp += Data.GetRoleData(l).NextExp;
        }
        // Exp counts from the start of the current level. Summing NextExp up to the target and
        // subtracting what is already earned lands exactly on the target. For example, from level
        // 1 to 3 the amount is NextExp(1) + NextExp(2) - Exp.
        Data.AddGoods("63004", exp - Archive.Exp, GoodsReasons.GateRewardRake);
        Assert.Equal(level, Archive.RoleData.RoleLevel);
    }

    [Fact]
    public void ChooseLevel_DetailsUnlockAndSecondClickOpensPreBattle()
    {
        ToMain(passStars: 2);
        CloudUtil.instance.GetDefaultTriggerData().Mystical = 1;
        Click("PanelMain.battleBtn");
        Assert.True(Shown("PanelLevelSelect.giftBtn"));   // the mystical gift is on
        Assert.Equal("新兵 边境哨所", Label("PanelLevelSelect.levelName"));
        Assert.Equal("200", Label("PanelLevelSelect.recommandPower"));
        // Green when the team power of 305 meets the recommended 200. Below, on level 2, it turns
        // red.
        Assert.Equal("[13FF00]305[-]", Label("PanelLevelSelect.rolePower"));
        Assert.Equal("x2", Label("PanelLevelSelect.dropGoods1Amount"));
        var select = Object.FindObjectOfType<PanelLevelSelect>();
        Assert.Equal(WeaponQuality.GetBannerColor(3), select.dropGoods4Quality.color);   // random drops 1, 3 stars
        Assert.Equal(WeaponQuality.GetBannerColor(1), select.dropGoods5Quality.color);   // random drops 2, 1 star
        Assert.Equal("2/3", Label("PanelLevelSelect.starTotal"));
        // Entering the map unlocked level 2 (level 1 passed); a 2-star level cannot be swept.
        Assert.True(Archive.GetLevelArchive("81102").UnLock);
        Assert.False(Shown("PanelLevelSelect.rakeBtn"));

        // A locked level button reports itself as not clickable and does nothing.
        Assert.Equal(new[] { "not clickable LevelBtn3" }, GameRun.Do("click LevelBtn3"));
        Click("LevelBtn2");
        Assert.Equal("81102", Archive.RoleData.GetSelectLevelID());
        Assert.Equal("[FF0000]305[-]", Label("PanelLevelSelect.rolePower"));
        // The first click on a level selects it. A second click on the same level opens
        // pre-battle.
        Click("LevelBtn2");
        Assert.True(Ui.goPanelPreBattle.activeSelf);
        Assert.True(Shown("PanelPreBattle.startBtn"));

        // Hard difficulty: the hint is cleared, level 1 stays locked behind "pass normal level 5".
        Click("PanelPreBattle.backBtn", "PanelLevelSelect.hardBtn2");
        Assert.False(Archive.RoleData.HardUnlockTip2);
        Assert.False(Archive.GetLevelArchive("82101").UnLock);
        Assert.Contains("通关", Label("LevelBtn1/LevelBtn.goUnlockCond/LevelBtn.goUnlockDspTemp(Clone)/LevelUnlockDscItem.dscLabel"));
    }

    [Fact]
    public void SweepThreeStarLevel_ChargesTicketsAndEnergyAndGrantsRewards()
    {
        ToMain(passStars: 3);
        Click("PanelMain.battleBtn", "PanelLevelSelect.rakeBtn");
        Assert.Equal("10/10", Label("LevelRakeDialog.rakeLeftLabel"));
        Assert.Equal("5", Label("LevelRakeDialog.ticketAmountLabel"));
        int coin = Archive.Coin;

        Click("LevelRakeDialog.rakeBtn1");
        Assert.Equal(4, Archive.GetPropAmount("62003"));
        // One normal sweep costs one ticket (5 to 4) and 6 energy (60 to 54).
        Assert.Equal(54, Archive.Energy);
        Assert.Equal(1, Archive.GetLevelArchive("81101").RakeCount);
        Assert.Equal("9/10", Label("LevelRakeDialog.rakeLeftLabel"));
        GameRun.Do("tick 50");
        Assert.True(Shown("LevelRakeDialog.panelRakeFinish"));
        Assert.Equal(coin + 180, Archive.Coin);
        Assert.Equal("x180", Label("LevelRakeDialog.totalCoinAmountLabel"));
        Assert.Equal(5, Archive.GetPropAmount("62003"));   // the level drops a ticket

        // High-rate: three tickets, twice the rewards.
        coin = Archive.Coin;
        Click("LevelRakeDialog.rakeBtn3");
        Assert.Equal(2, Archive.GetPropAmount("62003"));
        GameRun.Do("tick 50");
        // High-rate takes three tickets (5 to 2), and the doubled drop gives two back, leaving 4.
        // Coins rise by 2 x 180 = 360.
        Assert.Equal(4, Archive.GetPropAmount("62003"));
        Assert.Equal(coin + 360, Archive.Coin);

        // The VIP options: a new player is refused; VIP 5 sweeps N times and finishes at once.
        Click("LevelRakeDialog.rakeBtn2");
        Assert.Contains("VIP4", Label("ConfirmDialog.contentLabel"));
        Archive.RoleVipData.Level = 5;
        Data.AddGoods("62003", 20, GoodsReasons.GateRewardRake);
        coin = Archive.Coin;
        Click("LevelRakeDialog.rakeBtn2");
        // From RakeCount 2, the VIP option sweeps the remaining 8 at once. It takes 8 tickets (24
        // to 16) and leaves energy at 0.
        Assert.Equal(10, Archive.GetLevelArchive("81101").RakeCount);
        Assert.Equal(24 - 8, Archive.GetPropAmount("62003"));
        Assert.Equal(0, Archive.Energy);
        Click("LevelRakeDialog.finishBtn");
        // The 8 sweeps drop 8 tickets on finish, taking the count from 16 to 24.
        Assert.Equal(24, Archive.GetPropAmount("62003"));
        // VIP 5 adds 25% per sweep: 8 x (180 + 45) = 1800 coins, granted by finishBtn.
        Assert.Equal(coin + 8 * (180 + 180 * 25 / 100), Archive.Coin);
        GameRun.Do("tick 400");
        // 400 more ticks add nothing, so the rewards are not granted a second time.
        Assert.Equal(coin + 8 * 225, Archive.Coin);
    }

    [Fact]
    public void PreBattle_BuyPropAndStart_SpendsEnergySavesBackupLoadsBattle()
    {
        var save = ToMain();
        // Marking the dialogue done skips the story, so the start goes straight to battle.
        Archive.GetDailogueArchive("81101").IsDone = true;
        Click("PanelMain.battleBtn", "PanelLevelSelect.startBtn");
        Assert.Equal("200", Label("PanelPreBattle.recommandPowerLabel"));

        Click("PanelPreBattle.propItems0/PropBuyItem.goBuyBtn");
        Assert.Equal(4700, Archive.Coin);
        Assert.Equal(4, Archive.Grenade);
        Assert.Equal("4", Label("PanelPreBattle.propItems0/PropBuyItem.currentAmountLabel"));
        Assert.Contains("成功", Label("ConfirmDialog.contentLabel"));

        Click("PanelPreBattle.startBtn");
        GameRun.Do("tick 5");
        Assert.Equal(54, Archive.Energy);
        Assert.Equal(PanelStack.InBattle, DataCenter.prevMainPanelStack);
        // Starting a battle writes the backup bin_local_bk into the save folder.
        Assert.True(File.Exists(Path.Combine(save, "bin_local_bk")));
        Assert.Equal("Scene_Chapter1", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<BattleUIController>());
    }

    [Fact]
    public void PreBattle_EnergyShortOpensBuyEnergy_PowerLackAsksBeforeSpending()
    {
        ToMain(passStars: 1);
        Click("PanelMain.battleBtn", "LevelBtn2", "PanelLevelSelect.startBtn");
        // 60 - 55 leaves 5 energy, under the 6 a start takes. The buy-energy dialog opens and
        // nothing is spent.
        Data.CostGoods("63001", 55, GoodsCostReasons.StartBattle);
        Click("PanelPreBattle.startBtn");
        Assert.True(Ui.panelStatus.energyDialog.gameObject.activeSelf);
        Assert.Equal(5, Archive.Energy);

        // Team power 305 under the recommended 400 on a level not passed: the dialog, nothing spent.
        Data.AddGoods("63001", 55, GoodsReasons.GateRewardRake);
        Click("PanelPreBattle.startBtn");
        Assert.True(Shown("PowerLackDialog.goForceStartBtn"));
        Click("PowerLackDialog.goCloseBtn");
        Assert.False(Shown("PowerLackDialog.goForceStartBtn"));
        // Closing the power-lack dialog spends no energy, so it is still 60.
        Assert.Equal(60, Archive.Energy);

        // A passed level starts under the recommended power without asking; its dialogue comes first.
        Archive.GetLevelArchive("81102").Pass = true;
        Click("PanelPreBattle.startBtn");
        Assert.False(Shown("PowerLackDialog.goForceStartBtn"));
        Assert.Equal(54, Archive.Energy);
        // The dialogue for 81102 is not done, so it plays before the battle. The 6 energy has
        // already been charged.
        Assert.True(Ui.goPanelDailogue.activeSelf);
    }

    [Fact]
    public void StoryDialogueBeforeLevel_PlaysOnceThenStartsLevel()
    {
        ToMain();
        Click("PanelMain.battleBtn", "PanelLevelSelect.startBtn", "PanelPreBattle.startBtn");
        Assert.Equal("艾薇儿", Label("PanelDailogue.goDailogues0/DailogueItem.nameLabel"));
        Assert.Equal("杰克，前方哨所发现敌军。", Label("PanelDailogue.goDailogues0/DailogueItem.contentLabel"));
        // The dialogue is marked done as soon as it opens, before its last line.
        Assert.True(Archive.GetDailogueArchive("81101").IsDone);
        Click("DailogueItem.nextDailogueBtn");
        Assert.Equal("收到，马上出发。", Label("PanelDailogue.goDailogues1/DailogueItem.contentLabel"));
        // Lines alternate between the goDailogues0 and goDailogues1 slots, and the slot that is
        // not speaking is hidden.
        Assert.False(Shown("PanelDailogue.goDailogues0"));
        Click("DailogueItem.nextDailogueBtn");
        Assert.Equal("小心狙击手，保持掩护。", Label("PanelDailogue.goDailogues0/DailogueItem.contentLabel"));
        Click("DailogueItem.nextDailogueBtn");
        GameRun.Do("tick 5");
        Assert.Equal("Scene_Chapter1", SceneManager.GetActiveScene().name);
        Assert.Equal(54, Archive.Energy);
    }

    [Fact]
    public void Dungeon_NewRunContinueAndRewardPreview()
    {
        ToMain();
        // The dungeon button stays locked below role level 20.
        Assert.Equal(new[] { "not clickable PanelMain.dungeonBtn" }, GameRun.Do("click PanelMain.dungeonBtn"));
        RaiseLevel(20);
        int energy = Archive.Energy;
        Click("PanelMain.dungeonBtn");
        Assert.True(Ui.goPanelDungeonSelect.activeSelf);
        Assert.Equal("x10", Label("PanelDungeonSelect.continueCostLabel"));

        Click("PanelDungeonSelect.dungeonBtn2", "PanelDungeonSelect.goRewardBtn");
        Assert.Equal("89201", Archive.RoleData.dungeonKey.ID);
        Assert.Equal(5, Object.FindObjectsOfType<DungeonRewardItem>().Length);
        Click("PanelDungeonReward.goCloseBtn");

        // New run: round 1 of the chosen dungeon, in dungeon mode's pre-battle.
        Archive.GetDungeonArchive().LastRound = 3;
        Click("PanelDungeonSelect.goNewBtn");
        Assert.Equal(1, Archive.RoleData.dungeonKey.Round);
        Assert.Equal("3300", Label("PanelPreBattle.recommandPowerLabel"));
        Click("PanelPreBattle.backBtn");

        // Continue: not free, so 10 diamonds; it resumes at the last round.
        Click("PanelDungeonSelect.goContinueBtn");
        // With no free run left, Continue takes 10 diamonds, leaving 190.
        Assert.Equal(190, Archive.Diamond);
        Assert.Equal(3, Archive.RoleData.dungeonKey.Round);
        Assert.Equal(BattleGameModes.Dungeon, Data.GameMode);
        Assert.Equal("85203", Data.GetDefaultLevelData().ID);

        // Pre-battle in dungeon mode: power 305 is short of 3900, forced start; the continued run keeps round 3.
        Click("PanelPreBattle.startBtn", "PowerLackDialog.goForceStartBtn");
        GameRun.Do("tick 5");
        // A dungeon start costs 10 energy.
        Assert.Equal(energy - 10, Archive.Energy);
        Assert.Equal(0, Archive.GetDungeonArchive().FreeCount);
        Assert.Equal(3, DataCenter.dungeronStartRound);
        Assert.Equal("Scene_Dungeon2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Uncharted_FreeRunsPlusVipBonus()
    {
        var save = ToMain();
        // Uncharted stays locked below role level 10.
        Assert.Equal(new[] { "not clickable PanelMain.goUnchartedBtn" }, GameRun.Do("click PanelMain.goUnchartedBtn"));
        RaiseLevel(10);
        Archive.RoleVipData.Level = 2;
        Click("PanelMain.goUnchartedBtn");
        // A level-10 player at VIP 2 has 4 runs: the free runs plus the VIP bonus.
        Assert.Equal("4", Label("PanelUncharted.leftLabel"));
        Assert.Equal(BattleGameModes.Uncharted, Data.GameMode);

        Click("PanelUncharted.goStartBtn");
        GameRun.Do("tick 5");
        Assert.Equal(1, Archive.RoleData.UnchartedTimes);
        Assert.True(File.Exists(Path.Combine(save, "bin_local_bk")));
        Assert.Equal("Scene_Uncharted", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TryUnlockLevel_PreviousPassedAndEveryCondition()
    {
        ToMain();
        var level = (System.Func<string, LevelData>)Data.GetLevelData;
        Assert.False(Data.TryUnlockLevel(level("81102")));
        Archive.GetLevelArchive("81101").Pass = true;
        Assert.True(Data.TryUnlockLevel(level("81102")));
        Archive.GetLevelArchive("81101").Pass = false;
        // Once unlocked, a level stays unlocked even after the previous level's pass is cleared.
        Assert.True(Data.TryUnlockLevel(level("81102")));   // the stored flag stays

        // Role level (81206 needs level 3), after the previous level is passed.
        Data.ForceUnlock("81105");
        Archive.GetLevelArchive("81105").Pass = true;
        // With 81105 passed, 81206 still stays locked until the role level reaches 3.
        Assert.False(Data.TryUnlockLevel(level("81206")));
        Archive.RoleData.RoleLevel = 3;
        Assert.True(Data.TryUnlockLevel(level("81206")));

        // A level 1 of a harder difficulty needs only its conditions: normal level 5 passed.
        Assert.True(Data.TryUnlockLevel(level("82101")));
        Assert.False(Data.TryUnlockLevel(level("83101")));

        // Stars gathered, and another level unlocked.
        var hell2 = level("83102");
        Archive.GetLevelArchive("83101").UnLock = true;
        Archive.GetLevelArchive("83101").Pass = true;
        hell2.UnlockCondition1 = 1;
        hell2.UnlockCondition1Ar = 4;
        hell2.UnlockCondition3 = 3;
        hell2.UnlockCondition3Ar = 81103;
        Archive.GetLevelArchive("81101").MaxStar = 3;
        Archive.UpdateTotalStar();
        // Stars total 3 here and 4 after 81102 gets one. Even at 4 the level stays locked until
        // 81103 is unlocked, so both conditions must hold.
        Assert.False(Data.TryUnlockLevel(hell2));
        Archive.GetLevelArchive("81102").MaxStar = 1;
        Archive.UpdateTotalStar();
        Assert.False(Data.TryUnlockLevel(hell2));
        Data.ForceUnlock("81103");
        Assert.True(Data.TryUnlockLevel(hell2));
    }

    [Fact]
    public void Sweep_DailyLimitTicketsAndEnergyRefuseWithoutCharging()
    {
        ToMain(passStars: 3);
        var archive = Archive.GetLevelArchive("81101");
        // With 9 of 10 used, the title offers one sweep and the high-rate cost label shows 3
        // tickets.
        archive.RakeCount = 9;
        Click("PanelMain.battleBtn", "PanelLevelSelect.rakeBtn");
        Assert.Equal("1/10", Label("LevelRakeDialog.rakeLeftLabel"));
        Assert.Equal("普通扫荡1次", Label("LevelRakeDialog.rakeTitleLabel2"));
        Assert.Equal("x3", Label("LevelRakeDialog.ticketCostLabel4"));
        Click("LevelRakeDialog.closeBtn");

        // Each case sets the sweep count, tickets and energy, taps a normal sweep, and expects a
        // refusal with nothing charged. A count of 12, above the limit of 10, is refused like 10.
        foreach (var (rakeCount, tickets, energy, message) in new[] {
            (10, 5, 60, "今日挑战次数已用完！"), (12, 5, 60, "今日挑战次数已用完！"),
            (0, 0, 60, "扫荡券不足！"), (0, 5, 5, "体力不足！") })
        {
            archive.RakeCount = rakeCount;
            // Costing the difference sets each amount exactly to the case's value.
            Data.CostGoods("62003", Archive.GetPropAmount("62003") - tickets, GoodsCostReasons.RakeLevel);
            Data.CostGoods("63001", Archive.Energy - energy, GoodsCostReasons.RakeLevel);
            Click("PanelLevelSelect.rakeBtn", "LevelRakeDialog.rakeBtn1");
            Assert.Equal(message, Label("ConfirmDialog.contentLabel"));
            Assert.Equal((rakeCount, tickets, energy), (archive.RakeCount, Archive.GetPropAmount("62003"), Archive.Energy));
            Assert.True(Shown("LevelRakeDialog.panelRakePrepare"));
            Click("ConfirmDialog.goOkBtn", "LevelRakeDialog.closeBtn");
        }

        // A new day gives every level its sweeps back.
        archive.RakeCount = 10;
        Data.ChangeDay();
        Assert.Equal(0, archive.RakeCount);
    }
}
