// Billing, posters, analytics, cloud trigger and user-info post, the Android bridge and network time,
// with the purchase checks in force (the billing stand-in answers unpaid unless a test sets AnswerPaid).
using System;
using System.Linq;
using Android;
using UnityEngine;
using Xunit;

public class BillingTests
{
    // On the shop's pack tab (goShopCategoryBtns1).
    const string SuperPack = "96003/PackGridItem.goBuyBtn";   // pay 2011, may be bought again
    const string NewbiePack = "96001/PackGridItem.goBuyBtn";  // pay 2010, one time only

    static PlayerArchive Archive { get { return DataCenter.instance.PlayerArchive; } }

    /// <summary>Runs the steps with the billing stand-in answering paid.</summary>
    static void Paid(Action steps)
    {
        AtomAppDevice.AnswerPaid = true;
        try
        {
            steps();
        }
        finally
        {
            // AnswerPaid is static, so it is reset in finally. Otherwise a failing step would
            // leave billing answering paid for every later test.
            AtomAppDevice.AnswerPaid = false;
        }
    }

    /// <summary>Fires a button's click with no frame in between, as a second tap before the answer comes.</summary>
    static void Tap(string name)
    {
        GameObject go = Commands.Find(name);
        // onClick is called directly with no tick, so a second tap lands while the first purchase
        // is still waiting for its answer.
        UIEventListener.Get(go).onClick(go);
    }

    static int TaskAmount(string subID)
    {
        // Sums the amounts of every task entry with this SubID, so a task spread over several
        // entries is counted whole.
        return Archive.TaskDatas.Values.Where(t => t.SubID == subID).Sum(t => t.Amount);
    }

    [Fact]
    public void ShopPackPurchaseEndsUnpaidAndGrantsOnlyFromThePaidCallback()
    {
        GameRun.Start();
        GameRun.ToMain();
        GameRun.Do("click PanelMain.shopBtn", "click PanelShop.goShopCategoryBtns1", "tick 3");
        int diamond = Archive.Diamond, coin = Archive.Coin;

        GameRun.Do("click " + SuperPack, "tick 3");
        // Demo mode is off, so the unpaid answer must leave diamonds, recharge and the bought flag
        // untouched.
        Assert.False(DataCenter.DemoMode);
        Assert.False(AtomAppUtil.Instance.IsPaying);
        Assert.Equal(diamond, Archive.Diamond);
        Assert.Equal(0, Archive.RoleVipData.Recharge);
        Assert.False(Archive.RoleData.PayID11_Super_HasBuy);

        Paid(() => GameRun.Do("click " + SuperPack, "tick 3"));
        // One paid super pack gives +1000 diamonds, +50000 coins and a recharge of 2900, which
        // reaches VIP level 1.
        Assert.Equal(diamond + 1000, Archive.Diamond);
        Assert.Equal(coin + 50000, Archive.Coin);
        Assert.Equal(2900, Archive.RoleVipData.Recharge);
        Assert.Equal(1, Archive.RoleVipData.Level);
        // After the 2900 recharge, the entries with SubID 1004 add up to 29.
        Assert.Equal(29, TaskAmount("1004"));
        Assert.True(Archive.RoleData.PayID11_Super_HasBuy);
    }

    [Fact]
    public void PayingLockLetsASecondTapThroughOnlyAfterTheAnswer()
    {
        GameRun.Start();
        GameRun.ToMain();
        GameRun.Do("click PanelMain.shopBtn", "click PanelShop.goShopCategoryBtns1", "tick 3");
        int diamond = Archive.Diamond;
        Paid(() =>
        {
            Tap(SuperPack);
            Assert.True(AtomAppUtil.Instance.IsPaying);
            // This tap comes while IsPaying is true. A single +1000 and a recharge of 2900
            // afterwards show that it started no second purchase.
            Tap(SuperPack);
            GameRun.Do("tick 3");
        });
        Assert.False(AtomAppUtil.Instance.IsPaying);
        Assert.Equal(diamond + 1000, Archive.Diamond);
        Assert.Equal(2900, Archive.RoleVipData.Recharge);
    }

    [Fact]
    public void CallbackForAnotherPayIDOrAFailedStateGrantsNothing()
    {
        GameRun.Start();
        GameRun.ToMain();
        GameRun.Do("click PanelMain.shopBtn", "click PanelShop.goShopCategoryBtns1", "tick 3");
        int diamond = Archive.Diamond;
        GameObject phone = GameObject.Find("AnalyseCenter");

        // The pack waits for 2011; a success for 2010 arrives first, then the failed answer for 2011.
        Tap(SuperPack);
        // The answer gives the pay ID first and the state second. A success for a pay ID other
        // than the awaited one must grant neither pack.
        phone.SendMessage("ChangeStatePay", "2010:0:0:T0");
        GameRun.Do("tick 3");
        Assert.Equal(diamond, Archive.Diamond);
        Assert.False(Archive.RoleData.PayID10_Newbie_HasBuy);
        Assert.False(Archive.RoleData.PayID11_Super_HasBuy);

        // Cancelled and carrier states for the awaited pay ID grant nothing either, nor does a short answer.
        foreach (string state in new[] { "2", "3", "9" })
        {
            Tap(SuperPack);
            phone.SendMessage("ChangeStatePay", "2011:" + state + ":0:T0");
            GameRun.Do("tick 3");
        }
        phone.SendMessage("ChangeStatePay", "2011:0");
        // No tap comes before the short answer, so IsPaying was already cleared by the last failed
        // state and must stay cleared.
        Assert.False(AtomAppUtil.Instance.IsPaying);
        Assert.Equal(diamond, Archive.Diamond);
        Assert.False(Archive.RoleData.PayID11_Super_HasBuy);
    }

    [Fact]
    public void OneTimeNewbiePackCannotBeBoughtTwice()
    {
        string save = GameRun.Start();
        GameRun.ToMain();
        GameRun.Do("click PanelMain.shopBtn", "click PanelShop.goShopCategoryBtns1", "tick 3");
        int diamond = Archive.Diamond;
        Paid(() => GameRun.Do("click " + NewbiePack, "tick 3"));
        Assert.Equal(diamond + 200, Archive.Diamond);
        Assert.True(Archive.RoleData.PayID10_Newbie_HasBuy);
        Assert.Null(Commands.Find(NewbiePack));

        // Back on the main menu the newbie button is gone but the menu stays; its poster no longer runs.
        GameRun.Do("click PanelShop.backBtn", "tick 3");
        Assert.NotNull(Commands.Find("PanelMain.shopBtn"));
        Assert.Null(Commands.Find("PanelMain.goNewbiePosterBtn"));
        Assert.Null(GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S54_PayID10_Newbie, true));

        // The flag is kept in the save: after a restart the shop still does not offer the pack.
        GameRun.Do("pause");
        // Starting from the folder saved by the first run reloads that archive, so the flag
        // checked below comes from the save.
        GameRun.Start(save);
        GameRun.Do("tick 200", "click PanelLogin.loginBtn", "click PanelMain.shopBtn", "click PanelShop.goShopCategoryBtns1", "tick 3");
        Assert.True(Archive.RoleData.PayID10_Newbie_HasBuy);
        Assert.Null(Commands.Find(NewbiePack));
    }

    [Fact]
    public void PosterShownOnlyWhenRunAndItsPurchaseGoesThroughBilling()
    {
        GameRun.Start();
        GameRun.ToMain();
        Assert.Null(Commands.Find("SmartPosterItem.goOkNormal"));
        Assert.Null(Commands.Find("SmartPosterItem.goCloseNormal"));

        GameRun.Do("click PanelMain.goPayPTBtn", "tick 3");
        var shown = GameRun.Do("show");
        // The full path ties the buy button to the normal skin of PayID16_PT. The commercial and
        // mislead skins must not show by default.
        Assert.Contains(shown, l => l.EndsWith("PayID16_PT/SmartPosterItem.goItemSkinNormal/SmartPosterItem.goOkNormal: 购买"));
        Assert.DoesNotContain(shown, l => l.Contains("goOkCommercial") || l.Contains("goOkMislead"));
        int diamond = Archive.Diamond;
        GameRun.Do("click SmartPosterItem.goOkNormal", "tick 3");
        // An unpaid answer still closes the poster and grants nothing.
        Assert.Null(Commands.Find("SmartPosterItem.goOkNormal"));
        Assert.Equal(diamond, Archive.Diamond);
        Assert.False(Archive.RoleData.PayID16_PT_HasBuy);

        Paid(() => GameRun.Do("click PanelMain.goPayPTBtn", "tick 3", "click SmartPosterItem.goOkNormal", "tick 3"));
        // The PT purchase grants 9900 diamonds and counts 9900 as recharge.
        Assert.Equal(diamond + 9900, Archive.Diamond);
        Assert.Equal(9900, Archive.RoleVipData.Recharge);
        Assert.True(Archive.RoleData.PayID16_PT_HasBuy);
    }

    [Fact]
    public void MisleadSkinDelaysItsCloseButtonAndForcePayConfirmsWithoutATap()
    {
        GameRun.Start();
        GameRun.ToMain();
        // Skin 20 puts the newbie poster in its mislead skin. MysticalForcePay 1 lets the mystical
        // poster buy without a tap.
        CloudUtil.instance.SaveTrigger("[{\"ChannelID\":\"ALL\",\"PayID10_Newbie_Skin\":20,\"S54_PayID10_Newbie_Order\":\"5\","
            + "\"MysticalForcePay\":1,\"S20_LevelSelect_Mystical_Order\":\"6\"}]");
        GameRun.Do("click PanelMain.goNewbiePosterBtn", "tick 1");
        Assert.Contains(GameRun.Do("show"), l => l.EndsWith("SmartPosterItem.goOkMislead: 我要抢"));
        Assert.NotNull(Commands.Find("SmartPosterItem.goFingerMislead"));
        // One tick after opening, the mislead close button is absent. After 70 more ticks it can
        // be clicked.
        Assert.Null(Commands.Find("SmartPosterItem.goCloseMislead"));
        GameRun.Do("tick 70", "click SmartPosterItem.goCloseMislead", "tick 1");
        Assert.Null(Commands.Find("SmartPosterItem.goOkMislead"));
        Assert.False(Archive.RoleData.PayID10_Newbie_HasBuy);

        int diamond = Archive.Diamond;
        Paid(() =>
        {
            // Running the set is enough: five ticks later the super pack is granted with no click
            // on any button.
            Assert.NotNull(GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S20_LevelSelect_Mystical, true));
            GameRun.Do("tick 5");
        });
        Assert.Equal(diamond + 1000, Archive.Diamond);
        Assert.True(Archive.RoleData.PayID11_Super_HasBuy);
    }

    [Fact]
    public void PostersStayQuietDuringTheTutorialAndWhenTheirCheckFails()
    {
        GameRun.Start();
        GameRun.Do("tick 200", "click PanelLogin.loginBtn");
        Assert.True(Archive.IsTutorialHandling);
        Assert.Null(GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S3_Shop_Enter, true));
        GameRun.ToMain();
        // S2 only after a battle, S1 only straight from login.
        Assert.Null(GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S2_Main_BattleBack, true));
        Assert.Null(GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S1_Main_GameStart, true));
        // Support3rdPay is static and is restored in finally, so later tests keep third-party pay
        // on.
        Phone.Support3rdPay = false;
        try
        {
            Assert.Null(GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S59_PayID16_PT, false));
        }
        finally
        {
            Phone.Support3rdPay = true;
        }
        // The shop-entry set that stayed quiet during the tutorial runs once the player is at
        // Main.
        Assert.NotNull(GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S3_Shop_Enter, true));
    }

    [Fact]
    public void AnalyticsRecordTheTutorialEventOncePerArchive()
    {
        string save = GameRun.Start();
        GameRun.ToMain();
        // The stored key is the prefix 新手引导, a space, and the event name passed to
        // CountEventOnceTutorial.
        const string key = "新手引导 新手点击屏幕开始游戏";
        Assert.True(Archive.HasAnalyseEvent(key));
        // Counting the same tutorial event a second time leaves the count at 1.
        AnalyseUtil.CountEventOnceTutorial("新手点击屏幕开始游戏");
        Assert.Equal(1, Archive.AnalyseDatas[key].Count);
        GameRun.Do("pause");
        GameRun.Start(save);
        GameRun.Do("tick 30");
        Assert.True(Archive.HasAnalyseEvent(key));
    }

    [Fact]
    public void CloudTriggerArrivesAndItsChangesReachBillingAndTheLockout()
    {
        GameRun.Start();
        GameRun.ToMain();
        Assert.True(GlobalHttpUtil.Instance.IsGotCloud);
        Assert.Equal("3-5-8", CloudUtil.instance.GetDefaultTriggerData().FailLevels);
        Assert.True(CloudUtil.instance.IsNetTriggerData);
        Assert.Equal((int)SwitchPayTypes.Operator, AtomAppDevice.SwitchPayType);

        // The hidden contact key switches to third-party billing; a wrong press starts the sequence over.
        GameRun.Do("click PanelMain.contactBtn", "tick 1");
        // A, B, B breaks the sequence. Only A, B repeated three times switches the billing route.
        GameRun.Do("click PanelContact.goBtnA", "click PanelContact.goBtnB", "click PanelContact.goBtnB");
        Assert.Equal((int)SwitchPayTypes.Operator, AtomAppDevice.SwitchPayType);
        GameRun.Do("click PanelContact.goBtnA", "click PanelContact.goBtnB", "click PanelContact.goBtnA", "click PanelContact.goBtnB",
            "click PanelContact.goBtnA", "click PanelContact.goBtnB");
        Assert.Equal((int)SwitchPayTypes.Other, AtomAppDevice.SwitchPayType);
        GameRun.Do("click PanelContact.backBtn", "tick 1");

        // A new trigger sets the billing route again, and the permanent lockout is not lifted by a later code 0.
        GameObject root = UnityEngine.Object.FindObjectOfType<EntryUIController>().goPanelRoot;
        Assert.True(root.activeSelf);
        CloudUtil.instance.SaveTrigger("[{\"ChannelID\":\"ALL\",\"OpCode\":2}]");
        // OpCode 2 hides the panel root at once and puts billing back on the operator route.
        Assert.False(root.activeSelf);
        Assert.Equal((int)SwitchPayTypes.Operator, AtomAppDevice.SwitchPayType);
        CloudUtil.instance.SaveTrigger("[{\"ChannelID\":\"ALL\",\"OpCode\":0}]");
        Assert.False(root.activeSelf);
        // The archive keeps 2. A later 0 neither shows the root again nor lowers the stored code.
        Assert.Equal(2, Archive.RoleData.OpCode);
    }

    [Fact]
    public void UserInfoPostReachesTheServer()
    {
        GameRun.Start();
        GameRun.ToMain();
        // Cleared first, so the wait below sees only a post made by this tip.
        Servers.StandInServers.LastUserInfo = null;
        var tip = new GameObject("GiftUploadTip").AddComponent<GiftUploadTip>();
        tip.EnterShow();
        Assert.True(Engine.RunUntil(() => Servers.StandInServers.LastUserInfo != null, 300));
        var info = SimpleJSON.JSON.Parse(Servers.StandInServers.LastUserInfo);
        Assert.Equal("SP001", info["ChannelID"].Value);
        Assert.Equal(Archive.RoleData.RoleLevel, info["UserLevel"].AsInt);
        GameRun.Do("tick 90");
        Assert.True(Archive.RoleData.IsUploaded);
    }

    [Fact]
    public void OptionsShowChannelAndVersionAndNetworkTimeIsChecked()
    {
        GameRun.Start();
        GameRun.ToMain();
        GameRun.Do("click PanelMain.optionBtn", "tick 3");
        Assert.Contains(GameRun.Do("show"), l => l.EndsWith("PanelOption.versionLabel: 100-SP001"));
        Assert.Equal(DataCenter.PhoneTime().Date, DataCenter.instance.PhoneCachedNetTime.Date);

        // A cached date of another day asks the time servers again.
        DataCenter.instance.PhoneCachedNetTime = DataCenter.PhoneTime().AddDays(-3);
        // True here means the time servers were asked again; the cached date is back to today.
        Assert.True(DataCenter.instance.CheckNetTime());
        Assert.Equal(DataCenter.PhoneTime().Date, DataCenter.instance.PhoneCachedNetTime.Date);
    }
}
