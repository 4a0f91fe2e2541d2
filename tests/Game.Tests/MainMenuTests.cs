// Main-menu screens: each one from a new start through the host's clicks, then the rules beneath.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    /// <summary>
    /// Shortcut to the live archive; each test reads and changes balances through it, and the
    /// screens then show those same values.
    /// </summary>
    static PlayerArchive Ar { get { return DataCenter.instance.PlayerArchive; } }

    /// <summary>
    /// Starts a fresh run and drives it to the main menu, so every test begins from the bundled
    /// defaults: 200 diamonds and 5000 coins, as the assertions below imply.
    /// </summary>
    static void ToMain()
    {
        GameRun.Start();
        GameRun.ToMain();
    }

    /// <summary>The text of the active label with this name (or path end).</summary>
    static string Label(string name)
    {
        // A missing object yields null instead of throwing, so an Assert.Equal against the label
        // text fails with a readable message.
        var go = Commands.Find(name);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    static bool Shown(string name)
    {
        // Tests use this both for single buttons and for whole panels or dialogs, since any active
        // object path can be found.
        return Commands.Find(name) != null;
    }

    static void Click(params string[] names)
    {
        // Each name becomes one click command, with a two-tick wait appended at the end. For
        // example, Click("A", "B") sends "click A", "click B", "tick 2". Asserts that follow
        // therefore see the state after those ticks have run.
        GameRun.Do(names.Select(n => "click " + n).Append("tick 2").ToArray());
    }

    [Fact]
    public void MainHubShowsPowerLocksAndOpensPanels()
    {
        ToMain();
        // The power label must show the team's total power as its plain integer text.
        Assert.Equal(Ar.RoleData.TotalData.TeamPower.ToString(), Label("PanelMain.teamPowerLabel"));
        Assert.True(Shown("PanelMain.goDungeonLock"));
        Assert.True(Shown("PanelMain.goUnchartedLock"));
        // A locked button's collider is off, so it takes no touch.
        Assert.Equal("not clickable PanelMain.dungeonBtn", GameRun.Do("click PanelMain.dungeonBtn").Single());
        // The dungeon click above was refused, yet the shop button still works and opens its
        // panel.
        Click("PanelMain.shopBtn");
        Assert.True(Shown("EntryUIController.goPanelShop"));
    }

    [Fact]
    public void EnergyRegeneratesToTheCap()
    {
        ToMain();
        Ar.AddEnergy(-30);
        // Backdates the last regen time by ten intervals plus five seconds, so ten whole intervals
        // have passed. Energy is 60 - 30 = 30 after the line above, and ten points of regen give
        // the 40 asserted, shown out of 60.
        Ar.RoleData.EnergyLastTime = DataCenter.SecondsSince() - Ar.RoleData.EnergyIntervalTime * 10 - 5;
        DataCenter.instance.ChangeStatus();
        GameRun.Do("tick 930");
        Assert.Equal(40, Ar.Energy);
        Assert.Equal("40/60", Label("PanelStatus.energyLabel"));
    }

    [Fact]
    public void BuyEnergyForDiamonds()
    {
        ToMain();
        // 200 + 800 = 1000 diamonds. One energy buy takes 500, leaving 500, and raises energy from
        // 60 to 180.
        Ar.AddDiamond(800);
        // Opens the energy dialog and confirms it in one call; the two-tick wait comes only after
        // both clicks.
        Click("PanelStatus.goEnergy", "PanelStatus.energyDialog/ConfirmDialog.goOkBtn");
        Assert.Equal(500, Ar.Diamond);
        Assert.Equal(180, Ar.Energy);
        Assert.Equal("恭喜！获取成功！", Label("EntryUIController.confirmDialog/ConfirmDialog.contentLabel"));
    }

    [Fact]
    public void BuyDiamondsEndsUnpaidAndPaidGrants()
    {
        ToMain();
        Click("PanelStatus.goDiamond");
        Assert.True(Shown("EntryUIController.goPanelBuyDiamond"));
        Assert.Equal("5元购买", Label("BuyDiamondItem2001/BuyDiamondItem.priceLabel"));
        // AnswerPaid is false here, so both the month card and item 2001 end unpaid. Diamonds stay
        // at 200 and no month-card days are granted.
        Click("PanelBuyDiamond.goMonthCardBuyItem/BuyDiamondItem.goBuyBtn", "BuyDiamondItem2001/BuyDiamondItem.goBuyBtn");
        Assert.Equal(200, Ar.Diamond);
        Assert.Equal(0, Ar.RoleMonthCardData.MonthDayLeft());
        // AnswerPaid is static device state shared by every test, so the finally resets it even
        // when an assertion inside fails.
        try
        {
            Android.AtomAppDevice.AnswerPaid = true;
            Click("PanelBuyDiamond.goMonthCardBuyItem/BuyDiamondItem.goBuyBtn");
            Assert.StartsWith("恭喜！月卡获取成功！", Label("EntryUIController.confirmDialog/ConfirmDialog.contentLabel"));
            // The month-card success dialog is dismissed before item 2001 is bought.
            Click("ConfirmDialog.goOkBtn", "BuyDiamondItem2001/BuyDiamondItem.goBuyBtn");
        }
        finally
        {
            Android.AtomAppDevice.AnswerPaid = false;
        }
        Assert.True(Ar.RoleMonthCardData.MonthDayLeft() > 0);
        // Recharge adds up over both paid purchases to 3500.
        Assert.Equal(3500, Ar.RoleVipData.Recharge);
        // Both paid grants add to the 200 start, giving 200 + 300 + 500 = 1000.
        Assert.Equal(200 + 300 + 500, Ar.Diamond);
        // A paid pay point is recorded in the buy history under its ID.
        Assert.True(SmartPosterItem.HasBuyHistory("2001"));
    }

    [Fact]
    public void VipShowsPrivilegesAndGrantsTheTierGiftOnce()
    {
        ToMain();
        // A recharge of 600 reaches VIP level 1, as the label check below confirms.
        DataCenter.instance.AddRecharge(600);
        Click("PanelMain.goVipBtn");
        Assert.Equal("1", Label("PanelVip.currentLevelLabel"));
        // Searches every UILabel in the scene, so the check passes wherever the privilege line is
        // drawn.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<UILabel>(), l => l.text.Contains("每日可购买体力"));
        // Drawing the tier-1 gift adds 100 diamonds (200 to 300) and marks tier 1 as drawn. It
        // also removes the enabled draw button, so the gift cannot be drawn a second time.
        Click("PanelVip.goDrawBtnEnable");
        Assert.Equal(300, Ar.Diamond);
        Assert.True(Ar.RoleVipData.IsRewardDrawDone(1));
        Assert.True(Shown("PanelVip.rewardDialog"));
        Assert.False(Shown("PanelVip.goDrawBtnEnable"));
    }

    [Fact]
    public void DailySignInGrantsTodaysReward()
    {
        ToMain();
        // Claiming today's gift adds 1000 coins to the 5000 start and counts the first login day.
        // The OK button disappears afterward.
        Click("PanelMain.goDailyBtn", "DailyGiftDialog.goOkBtn");
        Assert.Equal(6000, Ar.Coin);
        Assert.Equal(1, Ar.RoleData.LoginDays);
        Assert.False(Shown("DailyGiftDialog.goOkBtn"));
    }

    [Fact]
    public void TaskRewardClaimedAfterSpendingDiamonds()
    {
        ToMain();
        // 200 + 300 = 500 diamonds, exactly one energy buy. Spending them completes task 91004,
        // whose progress counts diamonds spent.
        Ar.AddDiamond(300);
        // The second ConfirmDialog.goOkBtn closes the purchase result before the task panel opens.
        Click("PanelStatus.goEnergy", "PanelStatus.energyDialog/ConfirmDialog.goOkBtn", "ConfirmDialog.goOkBtn", "PanelMain.taskBtn");
        Assert.True(Ar.GetTaskArchive("91004").IsCompeleted);
        Click("91004/TaskGridItem.goDrawBtn");
        // Energy was 180 after the buy, and the task reward brings it to 200.
        Assert.Equal(200, Ar.Energy);
        Assert.True(Ar.GetTaskArchive("91004").IsDraw);
        Assert.Equal("恭喜！奖励领取成功！", Label("EntryUIController.confirmDialog/ConfirmDialog.contentLabel"));
    }

    [Fact]
    public void SingleDrawFreeThenForDiamonds()
    {
        ToMain();
        Click("PanelMain.goLotteryBtn");
        // A new player's first single draw is free.
        Assert.Equal("免费", Label("PanelLottery.singlePriceLabel"));
        Click("PanelLottery.goSingleBtn");
        Assert.Equal(1, Ar.RoleLotteryData.SingleCount);
        // The free draw counts toward SingleCount but leaves diamonds at 200.
        Assert.Equal(200, Ar.Diamond);
        Assert.True(Shown("PanelLottery.rewardDialog"));
        // The second single draw costs 30 diamonds, taking 200 to 170.
        Click("RewardDialog.goOkBtn", "PanelLottery.goSingleBtn");
        Assert.Equal(2, Ar.RoleLotteryData.SingleCount);
        Assert.Equal(170, Ar.Diamond);
    }

    [Fact]
    public void TenDrawSpendsDiamondsAndOpensTenBoxes()
    {
        ToMain();
        // 200 + 100 = 300 diamonds. The ten-draw costs 280, and task 91004 records that 280 as its
        // progress.
        Ar.AddDiamond(100);
        Click("PanelMain.goLotteryBtn", "PanelLottery.goAdvBtn");
        Assert.Equal(280, Ar.GetTaskArchive("91004").Amount);
        Assert.Equal(1, Ar.RoleLotteryData.AdvCount);
        Assert.Equal(1, Ar.RoleLotteryData.AdvCountPotS);
        Assert.True(Shown("PanelLottery.rewardDialog"));
    }

    /// <summary>
    /// Found anew on every access rather than cached.
    /// </summary>
    static EntryUIController Entry { get { return UnityEngine.Object.FindObjectOfType<EntryUIController>(); } }

    /// <summary>
    /// The redeem exchange finishes asynchronously, so this waits until the panel stops exchanging,
    /// bounded by 300, then ticks twice so the result dialogs appear.
    /// </summary>
    static void Redeem(string code)
    {
        GameRun.Do("type RedeemDialog.inputLabel " + code, "click RedeemDialog.goOkBtn");
        Engine.RunUntil(() => !Entry.panelRedeem.IsExchanging, 300);
        GameRun.Do("tick 2");
    }

    [Fact]
    public void RedeemCodeThroughTheServerThenRefusedWhenUsed()
    {
        ToMain();
        Click("PanelMain.contactBtn", "PanelContact.goRedeemBtn");
        Redeem("MENU8REDEEM");
        // MENU8REDEEM grants 100 diamonds and 600 of recharge, which lifts VIP to level 1 just as
        // AddRecharge(600) does in the VIP test.
        Assert.Equal(300, Ar.Diamond);
        Assert.Equal(600, Ar.RoleVipData.Recharge);
        Assert.Equal(1, Ar.RoleVipData.Level);
        Assert.True(Shown("PanelRedeem.rewardDialog"));
        Assert.Equal("恭喜！奖励领取成功！", Label("EntryUIController.confirmDialog/ConfirmDialog.contentLabel"));
        // Closes the reward and confirm dialogs, then reopens the redeem dialog for a second try.
        Click("RewardDialog.goOkBtn", "ConfirmDialog.goOkBtn", "PanelContact.goRedeemBtn");
        Redeem("MENU8REDEEM");
        Assert.Equal("兑换失败，兑换码已被使用！", Label("RedeemDialog.tipLabel"));
        // The refused second try leaves diamonds at 300.
        Assert.Equal(300, Ar.Diamond);
    }

    /// <summary>One run of the program (the host) in its own process, fed the given commands; returns what it printed.</summary>
    static string RunProgram(string saveFolder, string usedCodes, params string[] commands)
    {
        // Runs Host.dll under dotnet from the test output folder, so the host build must sit
        // beside the test assembly. Stdin carries the commands and stdout carries the printed
        // lines.
        var start = new System.Diagnostics.ProcessStartInfo("dotnet", "Host.dll")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        // Two runs given the same paths share both the saved archive and the record of redeemed
        // codes.
        start.Environment["PERSISTENT_DATA_PATH"] = saveFolder;
        start.Environment["EXCHANGE_CODES_USED"] = usedCodes;
        // Points the host's HTTP proxy variable at a fixed local endpoint for its web requests.
        start.Environment["http_proxy"] = "http://127.0.0.1:18081";
        using var program = System.Diagnostics.Process.Start(start);
        // Reading stdout starts before any input is written, so the host cannot stall on a full
        // output pipe while the test is still writing.
        var output = program.StandardOutput.ReadToEndAsync();
        // Commands go one per line, and quit is always appended so the host ends after the last
        // one.
        program.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
        program.StandardInput.Close();
        // Fails the test if the host has not exited within 60 seconds.
        Assert.True(program.WaitForExit(60000));
        // Result waits for the read task, which ends once the exited host's output closes.
        return output.Result;
    }

    [Fact]
    public void RedeemedCodeStaysUsedInTheNextRunOfTheProgram()
    {
        // A new GUID folder under the temp path keeps this test's saves apart from every other
        // run.
        string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        // show prints label values for the asserts to search, and pause saves the archive before
        // the run quits.
        string[] redeem = { "click PanelMain.contactBtn", "click PanelContact.goRedeemBtn", "type RedeemDialog.inputLabel MENU8PAYPT", "click RedeemDialog.goOkBtn", "tick 100", "show", "pause" };
        // The first run waits out the opening story, logs in, and clicks the tutorial portrait
        // forty times, three ticks apart.
        var first = new[] { "tick 200", "click PanelLogin.loginBtn" }
            .Concat(Enumerable.Repeat(new[] { "click PlayTutorial.goPortait", "tick 3" }, 40).SelectMany(c => c));
        string run1 = RunProgram(dir + "/save", dir + "/used", first.Concat(redeem).ToArray());
        // MENU8PAYPT adds 2 × 200 diamonds to the 200 start, giving 600.
        Assert.Contains("PanelStatus.diamondLabel: 600", run1);
        // The second run loads the saved archive, so there is no story to wait out before login.
        string run2 = RunProgram(dir + "/save", dir + "/used", new[] { "tick 3", "click PanelLogin.loginBtn" }.Concat(redeem).ToArray());
        // The code recorded as used in the first run is refused, and the 600 diamonds were read
        // back from the save.
        Assert.Contains("RedeemDialog.tipLabel: 兑换失败，兑换码已被使用！", run2);
        Assert.Contains("PanelStatus.diamondLabel: 600", run2);
    }

    [Fact]
    public void CloudRedeemAnswersAsFarAsItsListReaches()
    {
        ToMain();
        // The free-diamond button is hidden on the main menu, so the panel is opened directly.
        Assert.False(Shown("PanelMain.freeDiamondBtn"));
        Entry.panelFreeDiamond.EnterShow();
        // With no cloud redeem list saved, egame12348 is rejected as invalid. After
        // SaveRedeem(CloudUtil.redeemTest), the same code is accepted in a later test.
        GameRun.Do("type PanelFreeDiamond.inputLabel egame12348", "click PanelFreeDiamond.goRedeemBtn");
        Assert.Equal("兑换码无效！", Label("PanelFreeDiamond.tipLabel"));
        Assert.Equal(200, Ar.Diamond);
    }

    [Fact]
    public void ContactShowsAboutAndPhoneAndTheHiddenKeySwitchesPay()
    {
        ToMain();
        Click("PanelMain.contactBtn");
        // The about page shows the device's version name.
        Assert.Equal(Android.Phone.VersionName, Label("PanelContact.egameVersionLabel"));
        Assert.True(Shown("PanelContact.goPoneInfo"));
        Assert.False(Shown("PanelContact.goQQQunInfo"));
        // Three A-then-B pairs on the hidden buttons switch the pay type to Other.
        Click("PanelContact.goBtnA", "PanelContact.goBtnB", "PanelContact.goBtnA", "PanelContact.goBtnB", "PanelContact.goBtnA", "PanelContact.goBtnB");
        Assert.Equal((int)SwitchPayTypes.Other, Android.AtomAppDevice.SwitchPayType);
    }

    [Fact]
    public void HeroWeaponBoughtTwiceThenClaimedOnce()
    {
        ToMain();
        Click("PanelMain.goHeroWeaponBtn", "HeroWeaponDialog.goBuyBtn1");
        // Unpaid, the first buy does not mark weapon 1 as bought.
        Assert.False(Ar.RoleData.IsHeroWeaponBuy1);
        Click("HeroWeaponDialog.goOkBtn");
        // OK closes the dialog, so its buy button is gone until the dialog is reopened.
        Assert.False(Shown("HeroWeaponDialog.goBuyBtn1"));
        Click("PanelMain.goHeroWeaponBtn");
        try
        {
            Android.AtomAppDevice.AnswerPaid = true;
            Click("HeroWeaponDialog.goBuyBtn1");
            Click("HeroWeaponDialog.goBuyBtn2");
        }
        finally
        {
            Android.AtomAppDevice.AnswerPaid = false;
        }
        // Paid, both buys are recorded.
        Assert.True(Ar.RoleData.IsHeroWeaponBuy1 && Ar.RoleData.IsHeroWeaponBuy2);
        // The single draw grants weapon 15001 and replaces the draw button with the draw-done
        // button.
        Click("HeroWeaponDialog.goDrawBtn");
        Assert.True(Ar.RoleData.IsHeroWeaponDraw);
        Assert.Contains(Ar.WeaponDatas.Values, w => w.WeaponID == "15001");
        Assert.False(Shown("HeroWeaponDialog.goDrawBtn"));
        Assert.True(Shown("HeroWeaponDialog.goDrawDoneBtn"));
    }

    /// <summary>A player past the opening tutorial (posters wait until it is done).</summary>
    static void PastTutorial()
    {
        // Marks every tutorial archive completed and clears the handling flag.
        foreach (var t in Ar.TutorialDatas.Values)
        {
            t.IsCompleted = true;
        }
        Ar.IsTutorialHandling = false;
    }

    [Fact]
    public void NewbiePosterEndsUnpaidThenPaidGrantsAndHidesTheButton()
    {
        ToMain();
        PastTutorial();
        Click("PanelMain.goNewbiePosterBtn");
        // The newbie button opens the poster object named PayID10_Newbie.
        Assert.True(Shown("PayID10_Newbie"));
        Click("SmartPosterItem.goOkNormal");
        // The unpaid poster purchase leaves diamonds at 200.
        Assert.Equal(200, Ar.Diamond);
        try
        {
            Android.AtomAppDevice.AnswerPaid = true;
            Click("PanelMain.goNewbiePosterBtn", "SmartPosterItem.goOkNormal");
        }
        finally
        {
            Android.AtomAppDevice.AnswerPaid = false;
        }
        // The paid poster adds 200 diamonds and records pay point 2010, and then the main-menu
        // button is hidden.
        Assert.Equal(400, Ar.Diamond);
        Assert.True(SmartPosterItem.HasBuyHistory("2010"));
        Assert.False(Shown("PanelMain.goNewbiePosterBtn"));
    }

    [Fact]
    public void LevelUpPopsFromToAndTopsUpEnergy()
    {
        ToMain();
        // 60 - 20 = 40 energy before redeeming.
        Ar.AddEnergy(-20);
        Click("PanelMain.contactBtn", "PanelContact.goRedeemBtn");
        // MENU8EXP grants 50 experience, enough to go from level 1 to 2. The level-up panel shows
        // both levels, and energy rises from 40 to 61.
        Redeem("MENU8EXP");
        Assert.Equal(50, Ar.Exp);
        Assert.Equal("Lv.1", Label("PanelLevelUp.levelFrom"));
        Assert.Equal("Lv.2", Label("PanelLevelUp.levelTo"));
        Assert.Equal(61, Ar.Energy);
        Click("PanelLevelUp.goOkBtn");
        Assert.False(Shown("PanelLevelUp.levelTo"));
    }

    // ---- the rules beneath ----

    static string Confirm { get { return Label("EntryUIController.confirmDialog/ConfirmDialog.contentLabel"); } }

    [Fact]
    public void BadgesFollowDailyLotteryAndTasks()
    {
        ToMain();
        // A new run shows badges on the daily and lottery buttons, but not on the task button.
        Assert.True(Shown("PanelMain.goDailyBtn/NotifyNewFlag.goNew"));
        Assert.True(Shown("PanelMain.goLotteryBtn/NotifyNewFlag.goNew"));
        Assert.False(Shown("PanelMain.taskBtn/NotifyNewFlag.goNew"));
        // Claiming and closing clears the daily badge. Spending 100 diamonds and calling
        // ChangeTask then make a task claimable, which raises the task badge.
        Click("PanelMain.goDailyBtn", "DailyGiftDialog.goOkBtn", "DailyGiftDialog.goCloseBtn");
        Ar.CostDiamond(100);
        DataCenter.instance.ChangeTask();
        GameRun.Do("tick 2");
        Assert.False(Shown("PanelMain.goDailyBtn/NotifyNewFlag.goNew"));
        Assert.True(Shown("PanelMain.taskBtn/NotifyNewFlag.goNew"));
        Click("PanelMain.goLotteryBtn", "PanelLottery.goSingleBtn");
        // After the free draw, the cooldown label counts toward the next free draw and free
        // lottery is off.
        GameRun.Do("tick 35");
        Assert.EndsWith("后免费", Label("PanelLottery.coolDownLabel"));
        Assert.False(Entry.panelLottery.IsFreeLottery());
    }

    [Fact]
    public void CostsRefusedWhenShortAndEnergyQuotaPerVip()
    {
        ToMain();
        // With the starting 200 diamonds, the energy buy is refused and no buy is counted.
        Click("PanelStatus.goEnergy", "PanelStatus.energyDialog/ConfirmDialog.goOkBtn");
        Assert.Equal("获取失败，钻石不足！", Confirm);
        Assert.Equal(0, Ar.RoleVipData.TodayBuyEnergy);
        // Setting the single-draw time to now puts the free draw on cooldown. The 20 diamonds left
        // after the -180 pay for neither draw, so both counts stay 0.
        Ar.RoleLotteryData.SingleTime = DataCenter.SecondsSince();
        Ar.AddDiamond(-180);
        Click("ConfirmDialog.goOkBtn", "PanelMain.goLotteryBtn", "PanelLottery.goSingleBtn", "PanelLottery.goAdvBtn");
        Assert.Equal(20, Ar.Diamond);
        Assert.Equal(0, Ar.RoleLotteryData.SingleCount + Ar.RoleLotteryData.AdvCount);
        // VIP 0 buys energy twice a day; the third is refused though the diamonds are there.
        Ar.AddDiamond(1480);
        // 20 + 1480 = 1500 diamonds. Two buys take 1000, and the third is refused by the quota,
        // leaving 500.
        for (int i = 0; i < 3; i++)
        {
            Click("PanelStatus.goEnergy", "PanelStatus.energyDialog/ConfirmDialog.goOkBtn");
        }
        Assert.Equal("今日体力购买次数已经用完！可升级VIP增加购买次数！", Confirm);
        Assert.Equal(500, Ar.Diamond);
        // At VIP 1 one more buy goes through, taking 500 to 0 and today's count to 3.
        DataCenter.instance.AddRecharge(600);
        Click("ConfirmDialog.goOkBtn", "PanelStatus.goEnergy", "PanelStatus.energyDialog/ConfirmDialog.goOkBtn");
        Assert.Equal(0, Ar.Diamond);
        Assert.Equal(3, Ar.RoleVipData.TodayBuyEnergy);
    }

    [Fact]
    public void TenDrawPityRankFollowsTheWindow()
    {
        ToMain();
        Ar.AddDiamond(1000);
        // Starting from AdvCount 5 and AdvCountPotS 1, the draw leaves AdvCountPotS at 1. From
        // AdvCount 20, the next draw makes AdvCount 21 and AdvCountPotS 2.
        Ar.RoleLotteryData.AdvCount = 5;
        Ar.RoleLotteryData.AdvCountPotS = 1;
        Click("PanelMain.goLotteryBtn", "PanelLottery.goAdvBtn");
        Assert.Equal(1, Ar.RoleLotteryData.AdvCountPotS);
        Ar.RoleLotteryData.AdvCount = 20;
        Click("RewardDialog.goOkBtn", "PanelLottery.goAdvBtn");
        Assert.Equal(2, Ar.RoleLotteryData.AdvCountPotS);
        Assert.Equal(21, Ar.RoleLotteryData.AdvCount);
    }

    [Fact]
    public void DailyRewardDoubledFromItsVipLevel()
    {
        ToMain();
        // Claim times are compared as yyyy-MM-dd strings. Day 1, drawn yesterday, lets a later day
        // be claimed today.
        var yesterday = DataCenter.instance.PhoneCachedNetTime.AddDays(-1).ToString("yyyy-MM-dd");
        var day1 = Ar.GetDailyArchive(new DailyKey { Week = 1, Day = 1 });
        day1.IsDrawDone = true;
        day1.DrawTime = yesterday;
        Click("PanelMain.goDailyBtn", "DailyGiftDialog.goOkBtn");
        // Totals for 62001 are written as sums of the separate grants.
        Assert.Equal(2 + 2, Ar.GetPropAmount("62001"));
        var day2 = Ar.GetDailyArchive(new DailyKey { Week = 1, Day = 2 });
        // Day 2 is reopened with yesterday's claim time and day 3 is marked done. ChangeDaily
        // refreshes the daily state, so a second claim can run in the same test, now at VIP 1,
        // where it adds 4.
        day2.DrawTime = yesterday;
        DataCenter.instance.AddRecharge(600);
        Ar.GetDailyArchive(new DailyKey { Week = 1, Day = 3 }).IsDrawDone = true;
        day2.IsDrawDone = false;
        DataCenter.instance.ChangeDaily();
        Click("PanelMain.goDailyBtn", "DailyGiftDialog.goOkBtn");
        Assert.Equal(2 + 2 + 4, Ar.GetPropAmount("62001"));
    }

    [Fact]
    public void VipRakeCardAndMonthCardTasksGrantTheirDailyGifts()
    {
        ToMain();
        // The 600 recharge plus the paid month card take VIP to level 2.
        DataCenter.instance.AddRecharge(600);
        try
        {
            Android.AtomAppDevice.AnswerPaid = true;
            Click("PanelStatus.goDiamond", "PanelBuyDiamond.goMonthCardBuyItem/BuyDiamondItem.goBuyBtn", "ConfirmDialog.goOkBtn");
        }
        finally
        {
            Android.AtomAppDevice.AnswerPaid = false;
        }
        // Returns to main, opens tasks, claims task 92023, and closes its dialog.
        Click("PanelBuyDiamond.backBtn", "PanelMain.taskBtn", "92023/TaskGridItem.goDrawBtn", "ConfirmDialog.goOkBtn");
        Assert.Equal(2, Ar.RoleVipData.Level);
        // Prop 62003 totals 5 + 10, and today's rake-card quota is used up.
        Assert.Equal(5 + 10, Ar.GetPropAmount("62003"));
        Assert.Equal(0, VipCenter.instance.QueryLeftAmount(VipCheckTypes.DailyRakeCard));
        int diamonds = Ar.Diamond;
        // Month-card task 92022 adds 100 diamonds once, after which no month reward remains today.
        Click("92022/TaskGridItem.goDrawBtn");
        Assert.Equal(diamonds + 100, Ar.Diamond);
        Assert.Equal(1, Ar.RoleMonthCardData.TodayDrawCount);
        Assert.False(Ar.RoleMonthCardData.HasMonthReward());
    }

    [Fact]
    public void CloudRedeemChecksAccountSingleUseAndResetsTime()
    {
        ToMain();
        // Loads the test redeem list so DrawRedeem has codes to match.
        CloudUtil.instance.SaveRedeem(CloudUtil.redeemTest);
        CloudRedeemData data;
        System.Collections.Generic.List<RedeemData> rewards;
        string msg;
        // egame12348 yields four rewards, including 30 diamonds.
        Assert.True(CloudUtil.instance.DrawRedeem("someone", "egame12348", out data, out rewards, out msg));
        Assert.Equal(4, rewards.Count);
        Assert.Equal(200 + 30, Ar.Diamond);
        // The same code a second time fails as used, and an unlisted code fails as invalid.
        Assert.False(CloudUtil.instance.DrawRedeem("someone", "egame12348", out data, out rewards, out msg));
        Assert.Equal("兑换码已被使用！", msg);
        Assert.False(CloudUtil.instance.DrawRedeem("someone", "2222222222", out data, out rewards, out msg));
        Assert.Equal("兑换码无效！", msg);
        var netTime = DataCenter.instance.PhoneCachedNetTime;
        // The test account's code moves the cached net time back one day.
        Assert.True(CloudUtil.instance.DrawRedeem(CloudUtil.uidTest, "test444444", out data, out rewards, out msg));
        Assert.Equal(netTime.AddDays(-1).Date, DataCenter.instance.PhoneCachedNetTime.Date);
    }

    [Fact]
    public void RedeemedPayPointReplaysThePurchaseAndUnknownCodeFails()
    {
        ToMain();
        Click("PanelMain.contactBtn", "PanelContact.goRedeemBtn");
        // MENU8PAYPT replays pay point 2010 as a purchase: 20 of recharge, 2 × 200 diamonds and a
        // buy-history entry.
        Redeem("MENU8PAYPT");
        Assert.Equal(20, Ar.RoleVipData.Recharge);
        Assert.Equal(200 + 2 * 200, Ar.Diamond);
        Assert.True(SmartPosterItem.HasBuyHistory("2010"));
        Click("ConfirmDialog.goOkBtn", "PanelContact.goRedeemBtn");
        // A code the server does not know ends in the unknown-error tip.
        Redeem("NOSUCHCODE8");
        Assert.StartsWith("兑换失败，未知错误！", Label("RedeemDialog.tipLabel"));
    }
}
