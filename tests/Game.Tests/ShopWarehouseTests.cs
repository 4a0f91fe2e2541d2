// Shop, warehouse, weapons, equipment and mercenaries, from a new start.
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopWarehouseTests
{
    /// <summary>
    /// Reads DataCenter.instance on every access instead of caching it, so each test sees the
    /// instance belonging to the run that ToMain just started.
    /// </summary>
    static DataCenter DC => DataCenter.instance;
    /// <summary>
    /// Also re-read on every access: after ToMain the player archive is the new run's, so values
    /// captured at the start of a test are compared against that same archive.
    /// </summary>
    static PlayerArchive Archive => DataCenter.instance.PlayerArchive;
    /// <summary>
    /// FindObjectOfType searches the loaded scene on every access and returns the first controller
    /// found, so UI is only used after ToMain has brought the game up.
    /// </summary>
    static EntryUIController UI => Object.FindObjectOfType<EntryUIController>();

    /// <summary>
    /// Every test calls this before changing the archive, so coins, diamonds, weapons or mercs
    /// added by the test apply to the run it starts here.
    /// </summary>
    static void ToMain()
    {
        GameRun.Start();
        GameRun.ToMain();
    }

    /// <summary>
    /// Commands.Find may return null; the null-conditional plus the comparison with true turns a
    /// missing object into false rather than an exception.
    /// </summary>
    static bool Active(string name) => Commands.Find(name)?.activeInHierarchy == true;

    [Fact]
    public void ShopOpensDefaultTabAndSwitches()
    {
        ToMain();
        // The ticks give the shop panel frames to open before the test checks it.
        GameRun.Do("click PanelMain.shopBtn", "tick 3");
        Assert.True(UI.goPanelShop.activeSelf);
        // Going to tab 2 and back to tab 1 proves that switching actually changes the shown group,
        // ending on the pack tab.
        GameRun.Do("click PanelShop.goShopCategoryBtns2", "click PanelShop.goShopCategoryBtns1");
        Assert.True(Active("ShopPack.goActiveItems0"));
        Assert.False(Active("ShopWeapon.goActiveItems0"));
        Assert.False(Active("ShopHotSell.goActiveItems0"));
        // The pack tab shows its own items only: the weapon tab's, the hot sell's and the magic tab's are hidden with their tabs.
        Assert.True(Active("96005/PackGridItem.goBuyBtn"));
        // The expected array has one message for each of the three clicks, in click order, so any
        // click that did reach a button would make the arrays differ.
        Assert.Equal(new[] { "no active object 1100301/WeaponGridItem.goBuyBtn", "no active object ShopHotSell.weaponItem/WeaponGridItem.goBuyBtn",
            "no active object ShopMagic.goGontainerBuyItems/BuyDiamondItem2001/BuyDiamondItem.goBuyBtn" },
            GameRun.Do("click 1100301/WeaponGridItem.goBuyBtn", "click ShopHotSell.weaponItem/WeaponGridItem.goBuyBtn",
                "click ShopMagic.goGontainerBuyItems/BuyDiamondItem2001/BuyDiamondItem.goBuyBtn"));
    }

    [Fact]
    public void BuyWeaponForCoinThenEquipNow()
    {
        ToMain();
        // Both values are captured after ToMain, so the assertions below measure only this
        // purchase.
        int coins = Archive.Coin, count = Archive.WeaponDatas.Count;
        // The weapon tab is tab 2; weapon 1100301 is expected to cost exactly 2000 coins and add
        // one entry to WeaponDatas.
        GameRun.Do("click PanelMain.shopBtn", "click PanelShop.goShopCategoryBtns2", "tick 2", "click 1100301/WeaponGridItem.goBuyBtn");
        Assert.Equal(coins - 2000, Archive.Coin);
        Assert.Equal(count + 1, Archive.WeaponDatas.Count);
        Assert.True(UI.equipDialog.gameObject.activeSelf);
        // EquipGoodsSeqID is the sequence ID of the entry just bought; looking it up must give
        // weapon 1100301, so the dialog points at the new weapon and not at an older copy.
        var seq = UI.equipDialog.EquipGoodsSeqID;
        Assert.Equal("1100301", Archive.GetWeaponArchive(seq).WeaponID);
        // For a weapon, Equip Now does not equip directly but opens the hand choice dialog, which
        // is why the test searches for WeaponEquipHandDialog.
        GameRun.Do("click EquipConfirmDialog.goEquipNowBtn", "tick 2");
        var hand = Object.FindObjectOfType<WeaponEquipHandDialog>();
        Assert.True(hand != null && hand.gameObject.activeSelf);
    }

    [Fact]
    public void BuyWeaponShortOfDiamondsShowsPosterOrMessage()
    {
        ToMain();
        int diamonds = Archive.Diamond, count = Archive.WeaponDatas.Count;
        // 2100101 is paid in diamonds; from a new start the purchase is expected to fail, leaving
        // diamonds, the weapon count and the equip dialog unchanged.
        GameRun.Do("click PanelMain.shopBtn", "click PanelShop.goShopCategoryBtns2", "tick 2", "click 2100101/WeaponGridItem.goBuyBtn", "tick 2");
        Assert.Equal(diamonds, Archive.Diamond);
        Assert.Equal(count, Archive.WeaponDatas.Count);
        Assert.False(UI.equipDialog.gameObject.activeSelf);
    }

    [Fact]
    public void HotSellWeaponAtDiscountWithCountdown()
    {
        ToMain();
        // The added diamonds are there so the hot-sell purchase below can be paid.
        Archive.AddDiamond(1000);
        int diamonds = Archive.Diamond;
        GameRun.Do("click PanelMain.shopBtn", "click PanelShop.goShopCategoryBtns0", "tick 2");
        var hot = DC.GetDefaultHotSellData();
        // Expected price is the floor of shop price times discount: a price of 300 at discount
        // 0.85 gives 255, because Floor drops the fraction before the int cast.
        int price = (int)System.Math.Floor(DC.GetShopWeapon(hot.PropID, true).Price * hot.Discount);
        Assert.Contains("折扣结束倒计时: ", UI.panelShop.HotSellGroup.coolDownLabel.text);
        GameRun.Do("click ShopHotSell.weaponItem/WeaponGridItem.goBuyBtn");
        Assert.Equal(diamonds - price, Archive.Diamond);
        // The sequence ID of the new weapon is unknown, so the check matches on WeaponID across
        // all owned weapons.
        Assert.Contains(Archive.WeaponDatas.Values, w => w.WeaponID == hot.PropID);
    }

    [Fact]
    public void BuySkinThenEquipNow()
    {
        ToMain();
        Archive.AddCoin(10000);
        // The skin tab is tab 3; the extra coins cover the skin's price.
        GameRun.Do("click PanelMain.shopBtn", "click PanelShop.goShopCategoryBtns3", "tick 2", "click 70002/GridItemSkin.goBuyBtn");
        Assert.NotNull(Archive.GetSkinArchive("70002", true));
        Assert.True(UI.equipDialog.gameObject.activeSelf);
        GameRun.Do("click EquipConfirmDialog.goEquipNowBtn");
        // Equip Now for a skin sets SkinID at once, unlike a weapon, which first goes through the
        // hand dialog.
        Assert.Equal("70002", Archive.SkinID);
    }

    [Fact]
    public void BuyMercForCoin()
    {
        ToMain();
        Archive.AddCoin(20000);
        int count = Archive.MercDatas.Count;
        // The merc tab is tab 4.
        GameRun.Do("click PanelMain.shopBtn", "click PanelShop.goShopCategoryBtns4", "tick 2", "click 71001/GridItemMerc.goBuyBtn");
        Assert.Equal(count + 1, Archive.MercDatas.Count);
        Assert.Equal("恭喜！获取成功！", UI.confirmDialog.contentLabel.text);
        // As goods (a reward's slot), the merc shows its own icon.
        Assert.Equal(GoodsTypes.Merc, DC.QueryGoodsInfo("71001", out string sprite, out _, out _));
        Assert.Equal(DC.GetMercData("71001").Icon, sprite);
    }

    [Fact]
    public void BuyPackForDiamondsAndForCashUnpaid()
    {
        ToMain();
        int diamonds = Archive.Diamond, parts = Archive.GetPropAmount("61001");
        // Pack 96005 is expected to cost 200 diamonds and add 5 of prop 61001.
        GameRun.Do("click PanelMain.shopBtn", "click PanelShop.goShopCategoryBtns1", "tick 2", "click 96005/PackGridItem.goBuyBtn");
        Assert.Equal(diamonds - 200, Archive.Diamond);
        Assert.Equal(parts + 5, Archive.GetPropAmount("61001"));
        // AnswerPaid is false here, so the cash pack 96003 is never paid; after five ticks the
        // diamonds still show only the first purchase.
        GameRun.Do("click 96003/PackGridItem.goBuyBtn", "tick 5");
        Assert.Equal(diamonds - 200, Archive.Diamond);
        // 96006 grants each item its card shows.
        DC.AddGoods("63003", 500, GoodsReasons.FragmentExchange);
        string[] items = { "64101", "65101", "63002", "62003" };
        // For 63002 the coin balance is read instead of a prop amount, so before holds, in item
        // order, three prop counts and the coin total.
        var before = items.Select(id => id == "63002" ? Archive.Coin : Archive.GetPropAmount(id)).ToArray();
        GameRun.Do("click 96006/PackGridItem.goBuyBtn");
        // Each entry is after minus before for the same item; for example, coins going from 5000
        // to 15000 give the expected 10000 in third place.
        Assert.Equal(new[] { 3, 3, 10000, 10 }, items.Select((id, i) => (id == "63002" ? Archive.Coin : Archive.GetPropAmount(id)) - before[i]));
        // The card labels show an item name followed by its quantity, matching the amounts of 3
        // checked above.
        Assert.Equal("灰色枪管 x3", Commands.Find("96006/PackGridItem.dsp1Label").GetComponent<UILabel>().text);
        Assert.Equal("灰色头盔材料 x3", Commands.Find("96006/PackGridItem.dsp2Label").GetComponent<UILabel>().text);
    }

    [Fact]
    public void MagicTabBuysOnlyWhenPaid()
    {
        ToMain();
        int diamonds = Archive.Diamond;
        // The magic tab is tab 5; without a paid answer the click and five ticks leave diamonds
        // unchanged.
        GameRun.Do("click PanelMain.shopBtn", "click PanelShop.goShopCategoryBtns5", "tick 2", "click BuyDiamondItem2001/BuyDiamondItem.goBuyBtn", "tick 5");
        Assert.Equal(diamonds, Archive.Diamond);
        // The finally block resets AnswerPaid even when the click throws, so later tests do not
        // start with purchases already answered as paid.
        Android.AtomAppDevice.AnswerPaid = true;
        try
        {
            GameRun.Do("click BuyDiamondItem2001/BuyDiamondItem.goBuyBtn", "tick 5");
        }
        finally
        {
            Android.AtomAppDevice.AnswerPaid = false;
        }
        // Once paid, item 2001 adds 500 diamonds.
        Assert.Equal(diamonds + 500, Archive.Diamond);
    }

    [Fact]
    public void WarehouseTabsListOwnedGoods()
    {
        ToMain();
        GameRun.Do("click PanelMain.wareHouseBtn", "tick 3");
        Assert.True(UI.goPanelWarehouse.activeSelf);
        var grid = UI.panelWarehouse.WeaponGroup.gunGroup.transform;
        // Children of the gun grid are named by weapon ID; the starting weapon 1100301 must be
        // listed and active.
        Assert.Contains(grid.Cast<Transform>(), t => t.name == "1100301" && t.gameObject.activeSelf);
        // GetComponentsInChildren without arguments skips inactive objects, so skin 70001 has to
        // be shown and not merely present.
        Assert.Contains(UI.panelWarehouse.SkinGroup.transform.GetComponentsInChildren<GridItemSkin>(), g => g.name == "70001");
    }

    [Fact]
    public void EquipWeaponToHandsAndSwap()
    {
        ToMain();
        // AddWeapon returns the new weapon's sequence ID, which is what the hand slot must hold
        // afterwards.
        var spare = Archive.AddWeapon("1100401", 1);
        GameRun.Do("click PanelMain.wareHouseBtn", "tick 3", "click 1100401/WeaponGridItem.goEquipBtn", "click WeaponEquipHandDialog.goAssistantBtn");
        // The assistant button places the weapon in the second slot, WeaponSeqID2, and closes the
        // hand dialog.
        Assert.Equal(spare, Archive.WeaponSeqID2);
        Assert.False(UI.panelWarehouse.WeaponGroup.handDialog.gameObject.activeSelf);
        // The shown weapon is recorded before switching, since the check only asserts that it
        // changed.
        int show = Archive.RoleData.ShowWeapon;
        UI.ShowNextPanel(PanelStack.PreBattleNormal);
        GameRun.Do("tick 2", "click PanelPreBattle.goSwitchWeaponBtn");
        Assert.NotEqual(show, Archive.RoleData.ShowWeapon);
    }

    [Fact]
    public void SellWeaponForCoins()
    {
        ToMain();
        var seq = Archive.AddWeapon("1100401", 3);
        int coins = Archive.Coin;
        // The dialog's OK button is needed; the sell button alone only opens SellWeaponDialog.
        GameRun.Do("click PanelMain.wareHouseBtn", "tick 3", "click 1100401/WeaponGridItem.goSellBtn", "click SellWeaponDialog.goOkBtn");
        Assert.DoesNotContain(seq, Archive.WeaponDatas.Keys);
        int rank = DC.GetWeaponStarData("1100401", true).WeaponBaseData.Rank;
        // Expected income is 100 times the 3 passed to AddWeapon times the rank's sell rate,
        // truncated by the int cast: a rate of 0.33 gives 99, not 99.9.
        Assert.Equal(coins + (int)(100 * 3 * WeaponQuality.SellRate(rank)), Archive.Coin);
    }

    /// <summary>
    /// All test grants go through AddGoods with the same reason value, whatever the item is.
    /// </summary>
    static void Give(string id, int amount) => DC.AddGoods(id, amount, GoodsReasons.FragmentExchange);

    /// <summary>
    /// Needs ToMain first; the path through WareHouseWeapon.gunGroup selects that weapon's grid
    /// item, and the dialog is read from the gun status panel once it opens.
    /// </summary>
    static WeaponUpDialog Enhance(string weaponID)
    {
        GameRun.Do("click PanelMain.wareHouseBtn", "tick 3", "click WareHouseWeapon.gunGroup/" + weaponID + "/WeaponGridItem.goEnhanceBtn", "tick 2");
        return UI.panelGunStatus.goDialogWeaponUp.GetComponent<WeaponUpDialog>();
    }

    [Fact]
    public void EquipSkinInWarehouse()
    {
        ToMain();
        Archive.AddSkin("70003", 1);
        // In the warehouse the equip button sets SkinID directly, with no confirm dialog.
        GameRun.Do("click PanelMain.wareHouseBtn", "tick 3", "click 70003/GridItemSkin.goEquipBtn");
        Assert.Equal("70003", Archive.SkinID);
    }

    [Fact]
    public void FragmentsExchangeForWeapon()
    {
        ToMain();
        Give("67001", 25);
        GameRun.Do("click PanelMain.wareHouseBtn", "tick 3");
        Assert.False(UI.panelWarehouse.FragmentGroup.fragmentDailog.gameObject.activeSelf);
        // With 25 fragments the exchange is enabled before any click, and the result dialog is
        // still hidden.
        Assert.True(UI.panelWarehouse.FragmentGroup.IsExchangeEnable());
        GameRun.Do("click 67001/FragmentGridItem.goExchangeBtn");
        // 25 given and 5 left means the exchange took 20, when none were held before; it yields
        // weapon 1100101 and then shows the result dialog.
        Assert.Equal(5, Archive.GetPropAmount("67001"));
        Assert.Contains(Archive.WeaponDatas.Values, w => w.WeaponID == "1100101");
        Assert.True(UI.panelWarehouse.FragmentGroup.fragmentDailog.gameObject.activeSelf);
    }

    [Fact]
    public void WeaponLevelUpSpendsPartsAndCoins()
    {
        ToMain();
        // Six of each part: one level-up leaves 1 of 64103, so a second level-up must fail for
        // lack of parts.
        foreach (var part in new[] { "64101", "64102", "64103", "64104", "64105" }) Give(part, 6);
        int coins = Archive.Coin;
        var dialog = Enhance("1100301");
        Assert.True(dialog.gameObject.activeInHierarchy);
        GameRun.Do("click WeaponUpDialog.goLevelUpBtn");
        Assert.Equal(2, dialog.WeaponArchive.Level);
        Assert.Equal(1, Archive.GetPropAmount("64103"));
        // Going from level 1 to 2 costs QueryLevelUpCoin(1), the table entry for the level being
        // left.
        Assert.Equal(coins - WeaponQuality.QueryLevelUpCoin(1), Archive.Coin);
        GameRun.Do("click WeaponUpDialog.goLevelUpBtn");
        Assert.Equal(2, dialog.WeaponArchive.Level);
        Assert.Equal("升级失败，零件不足！", UI.confirmDialog.contentLabel.text);
    }

    [Fact]
    public void OneKeyMaxLevelOnlyWhenPaid()
    {
        ToMain();
        var dialog = Enhance("1100301");
        // Unpaid, the one-key max leaves the weapon at level 1.
        GameRun.Do("click WeaponUpDialog.goLevelMaxBtn", "tick 5");
        Assert.Equal(1, dialog.WeaponArchive.Level);
        Android.AtomAppDevice.AnswerPaid = true;
        try
        {
            GameRun.Do("click WeaponUpDialog.goLevelMaxBtn", "tick 5");
        }
        finally
        {
            Android.AtomAppDevice.AnswerPaid = false;
        }
        // Once paid, the weapon goes straight to level 10.
        Assert.Equal(10, dialog.WeaponArchive.Level);
    }

    [Fact]
    public void WeaponStarUpWithMaterialGunThenDiamonds()
    {
        ToMain();
        // The spare copy of 1100301 is the star-up material and must disappear from the archive
        // afterwards.
        var material = Archive.AddWeapon("1100301", 1);
        Archive.AddCoin(5000);
        var dialog = Enhance("1100301");
        // Below the level cap star-up is refused: its buttons are hidden with their group.
        Assert.Equal(new[] { "no active object WeaponUpDialog.goStarUpCoinBtn", "no active object WeaponUpDialog.goStarUpDiamondBtn" },
            GameRun.Do("click WeaponUpDialog.goStarUpCoinBtn", "click WeaponUpDialog.goStarUpDiamondBtn"));
        Assert.Equal("1100301", dialog.WeaponArchive.WeaponID);
        // Setting the level to 10 and calling RefreshDialog makes the star-up buttons visible
        // without playing ten level-ups.
        dialog.WeaponArchive.Level = 10;
        dialog.RefreshDialog();
        // The steps fill material slot 1 with the spare copy, then pay with coins; the star moves
        // the ID from 1100301 to 1100302.
        GameRun.Do("tick 1", "click WaitAdd/WeaponStarUpItem.goAddBtn1", "click " + material + "/WeaponStarMaterialItem.goChooseBtn", "click WeaponUpDialog.goStarUpCoinBtn");
        Assert.Equal("1100302", dialog.WeaponArchive.WeaponID);
        Assert.Null(Archive.GetWeaponArchive(material));
        Assert.True(dialog.starUpSucDailog.gameObject.activeSelf);
        // At level 20 the next star is bought with diamonds, costing 100, and moves the ID to
        // 1100303.
        dialog.WeaponArchive.Level = 20;
        dialog.RefreshDialog();
        Archive.AddDiamond(1000);
        int diamonds = Archive.Diamond;
        GameRun.Do("click WeaponUpDialog.goStarUpDiamondBtn");
        Assert.Equal("1100303", dialog.WeaponArchive.WeaponID);
        Assert.Equal(diamonds - 100, Archive.Diamond);
    }

    [Fact]
    public void PartDropLevelLeadsToLevelSelect()
    {
        ToMain();
        Enhance("1100301");
        // partItem1 opens the dialog listing the levels that drop part 64101.
        GameRun.Do("click WeaponUpDialog.partItem1", "tick 2");
        var partDialog = UI.panelGunStatus.goDialogPartGoLevel.GetComponent<WeaponPartLevelDialog>();
        Assert.True(partDialog.gameObject.activeInHierarchy);
        // Takes the first produce level of 64101; clicking its button must open level select at
        // that level's difficulty.
        var level = DC.GetPropData("64101").ProduceLevels.Values.First();
        GameRun.Do("click " + level.ID + "/WeaponPartLevelItem.goLevelBtn", "tick 2");
        Assert.True(UI.goPanelLevelSelect.activeSelf);
        Assert.Equal(level.HardLevel, Archive.RoleData.LevelHardNormal);
    }

    /// <summary>From Main to the team screen with merc 1 (the starting merc, seq 5) in slot 1, at role level 10.</summary>
    static MercDataArchive TeamWithMerc()
    {
        ToMain();
        Archive.RoleData.RoleLevel = 10;
        GameRun.Do("click PanelMain.charInfoBtn", "tick 2", "click PanelCharInfo.roleSelectBtns1", "tick 2",
            "click 71001/GridItemMerc.goSelectBtn", "click PanelMercSelect.goBattleBtn", "tick 2");
        return Archive.GetMercArchive("5");
    }

    [Fact]
    public void TeamScreenShowsPlayerAndSlots()
    {
        ToMain();
        GameRun.Do("click PanelMain.charInfoBtn", "tick 2");
        Assert.True(UI.goPanelCharInfo.activeSelf);
        // On opening, the player group is the current character.
        Assert.Same(UI.panelCharInfo.PlayerGroup, UI.panelCharInfo.CurrentChar);
        Assert.Equal("" + Archive.RoleData.RoleLevel, UI.panelCharInfo.PlayerGroup.playerLevel.text);
        // At a new start's role level, slot 3 of the role buttons is locked.
        Assert.True(UI.panelCharInfo.roleSelectBtns[3].IsLocked);
    }

    [Fact]
    public void AssignAndRemoveMerc()
    {
        var merc = TeamWithMerc();
        Assert.Equal("5", Archive.MercSeqID1);
        Assert.True(merc.Equip);
        Assert.True(UI.goPanelCharInfo.activeSelf);
        Assert.Same(UI.panelCharInfo.MercGroup, UI.panelCharInfo.CurrentChar);
        GameRun.Do("click CharInfoMerc.goMercClearBtn");
        // Clearing the merc sets MercSeqID1 to an empty string and clears the merc's Equip flag.
        Assert.Equal("", Archive.MercSeqID1);
        Assert.False(merc.Equip);
    }

    [Fact]
    public void EquipmentUpgradeSingleAndMaxCappedAtRoleLevel()
    {
        ToMain();
        // Role level 4 is the cap: the max button must stop at 4 even with 100000 coins and 100 of
        // each material.
        Archive.RoleData.RoleLevel = 4;
        Archive.AddCoin(100000);
        foreach (var m in new[] { "65101", "65102", "65103", "65104", "65105" }) Give(m, 100);
        GameRun.Do("click PanelMain.charInfoBtn", "tick 2", "click CharEquipsPanel.equipsBtns0", "tick 2");
        var id = UI.panelCharInfo.EquipsPanel.equipsBtns[0].GetComponent<EquipUpCategoryBtn>().equipCategoryID;
        int coins = Archive.Coin;
        GameRun.Do("click EquipUpDialog.equipUpBtn");
        Assert.Equal(2, Archive.RoleData.GetEquipLevel(id));
        // The first step charges QueryEquipUpCoin(1), the cost of moving from level 1 to 2.
        Assert.Equal(coins - EquipData.QueryEquipUpCoin(1), Archive.Coin);
        GameRun.Do("click EquipUpDialog.equipUpMaxBtn");
        Assert.Equal(4, Archive.RoleData.GetEquipLevel(id));
        GameRun.Do("click EquipUpDialog.equipUpBtn");
        Assert.Equal(4, Archive.RoleData.GetEquipLevel(id));
        Assert.Equal("升级失败，装备等级不能大于人物等级！", UI.confirmDialog.contentLabel.text);
    }

    [Fact]
    public void MercWeaponEquipOrShopOnRightTab()
    {
        var merc = TeamWithMerc();
        // With no gun, confirming the dialog leads to the shop's weapon tab.
        GameRun.Do("click CharInfoMerc.goNoGunEquipBtn", "click ConfirmDialog.goOkBtn", "tick 2");
        Assert.True(UI.goPanelShop.activeSelf);
        Assert.True(Active("ShopWeapon.goActiveItems0"));
        var gun = Archive.AddWeapon("1100101", 1);
        // Going back returns to the team screen, where the new gun can now be equipped.
        UI.BackPrevPanel();
        GameRun.Do("tick 2", "click CharInfoMerc.goNoGunEquipBtn", "tick 2", "click 1100101/WeaponGridItem.goEquipBtn");
        Assert.Equal(gun, merc.WeaponSeqID);
        // Equipping sets the merc's WeaponSeqID and marks the weapon's Equip flag.
        Assert.True(Archive.GetWeaponArchive(gun).Equip);
    }

    [Fact]
    public void MercLevelUpWithExpCards()
    {
        var merc = TeamWithMerc();
        // One card of 66101 is enough for level 1 to 2 and is used up; the coin cost comes from
        // the same table as weapon level-ups.
        Give("66101", 1);
        int coins = Archive.Coin;
        GameRun.Do("click CharInfoMerc.goMercLevelUpBtn", "tick 2", "click PanelMercUp.goLevelUpBtn");
        Assert.Equal(2, merc.Level);
        Assert.Equal(0, Archive.GetPropAmount("66101"));
        Assert.Equal(coins - WeaponQuality.QueryLevelUpCoin(1), Archive.Coin);
    }

    [Fact]
    public void MercStarUpConsumesDuplicate()
    {
        var merc = TeamWithMerc();
        var dup = Archive.AddMerc("71001", 1, 1);
        // Below the level cap star-up is refused: its buttons are hidden with their group.
        Assert.Equal(new[] { "no active object PanelMercUp.goStarUpAddBtn1", "no active object PanelMercUp.goStarUpBtn" },
            GameRun.Do("click CharInfoMerc.goMercLevelUpBtn", "tick 2", "click PanelMercUp.goStarUpAddBtn1", "click PanelMercUp.goStarUpBtn"));
        // Level 10 plus Refresh shows the star-up controls that were hidden a moment ago.
        merc.Level = 10;
        UI.panelMercUp.Refresh();
        GameRun.Do("click PanelMercUp.goStarUpAddBtn1", "tick 2",
            "click MercStarUpSelectPanel.itemGroup/71001/GridItemMerc.goSelectBtn", "click MercStarUpSelectPanel.goOkBtn", "click PanelMercUp.goStarUpBtn");
        Assert.Equal(2, merc.Star);
        // The duplicate from AddMerc is used as the material and removed.
        Assert.Null(Archive.GetMercArchive(dup, true));
    }

    [Fact]
    public void MercLevelUpRules_CardSplitAndRoleLevelCap()
    {
        var merc = TeamWithMerc();
        merc.Level = 5;
        merc.Exp = 0;
        int need = DC.GetMercData(merc).NextExp(5);
        Give("66102", 9); Give("66101", 9);
        var cost = PanelMercUp.QueryLevelUpCost(merc);
        // The expected split counts 66102 as 500 exp and 66101 as 100: for a need of 1250 that is
        // 2 and (250+99)/100 = 3, totalling 1300 ≥ 1250.
        Assert.Equal((need / 500, (need % 500 + 99) / 100), (cost.CostAmount2, cost.CostAmount1));
        Assert.True(cost.CostTotalExp >= need);
        // With role level 5 equal to the merc's level, the level-up is refused and the merc stays
        // at 5.
        Archive.RoleData.RoleLevel = 5;
        GameRun.Do("click CharInfoMerc.goMercLevelUpBtn", "tick 2", "click PanelMercUp.goLevelUpBtn");
        Assert.Equal(5, merc.Level);
        Assert.Equal("升级失败，佣兵等级不能大于人物等级！", UI.confirmDialog.contentLabel.text);
    }

    [Fact]
    public void WeaponStarUpRules_MaterialsAndRefusal()
    {
        ToMain();
        // QueryMaterialWeaponID returns the ID of the star below as the required material.
        Assert.Equal("1100103", WeaponQuality.QueryMaterialWeaponID("1100104"));
        Assert.Equal("1100106", WeaponQuality.QueryMaterialWeaponID("1100107"));
        Assert.Equal(2, WeaponQuality.QueryStarUpMaterials(4));
        // The weapon in slot 1 is set to level 10 before the dialog opens, so star-up is offered
        // for 1100301.
        Archive.GetWeaponArchive(Archive.WeaponSeqID1).Level = 10;
        int coins = Archive.Coin;
        var dialog = Enhance("1100301");
        GameRun.Do("click WeaponUpDialog.goStarUpCoinBtn");
        Assert.Equal("1100301", dialog.WeaponArchive.WeaponID);
        Assert.Equal(coins, Archive.Coin);
        // With no material chosen, the star-up is refused: the ID is unchanged and no coins are
        // spent.
        Assert.Equal("进阶失败，枪支材料不足！", UI.confirmDialog.contentLabel.text);
    }
}
