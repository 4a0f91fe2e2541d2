// The start's scene builders: what Unity's scene files would hold as root objects, built in code.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public const string Entry = "Scene_Entry";

    /// <summary>Registers the entry scene and, for every other name (LevelData.ChapterPrefab), the battle scene.</summary>
    public static void Register()
    {
        // How many entries the scenes' and prefabs' lists of objects hold.
        Engine.ListCounts["PanelShop.goShopCategoryBtns"] = 6;
        Engine.ListCounts["ShopWeapon.goWeaponCategoryBtns"] = 5;
        Engine.ListCounts["WareHouseWeapon.goCategoryBtns"] = 5;
        Engine.ListCounts["CharEquipsPanel.equipsBtns"] = 5;
        Engine.ListCounts["EquipUpDialog.categoryBtns"] = 5;
        Engine.ListCounts["PanelLevelSelect.goChapters"] = 2;
        Engine.ListCounts["OpenStoryDialog.goStoryItems"] = 3;
        Engine.ListCounts["PanelDailogue.goDailogues"] = 2;
        Engine.ListCounts["PanelCharInfo.roleSelectBtns"] = 5;
        foreach (var shopTab in new[] { "ShopHotSell", "ShopPack", "ShopWeapon", "ShopSkin", "ShopMerc", "ShopMagic" }) Engine.ListCounts[shopTab + ".goActiveItems"] = 1;
        Engine.ListCounts["PanelPreBattle.propItems"] = 3;
        Engine.ListCounts["PanelLoading.loadingItems"] = 2;
        Engine.ListCounts["PanelChooseCard.cardItems"] = 8;
        Engine.ListCounts["WeaponBulletBulletTime.goCameras"] = 3;
        SceneManager.RegisterScene(Entry, BuildEntry);
        SceneManager.RegisterDefaultScene(BuildBattle);
        Animator.StateForTrigger = RoleAnimatorStates;
        Resources.PrefabContent = Prefabs.Fill;
    }

    /// <summary>
    /// The roles' animator controllers (engine content): the state a trigger enters where it is not the
    /// trigger's own name. The player's aim enters AttackIdle1-4 by attackType, its weapon change the
    /// crouched or standing clip; a merc idles crouched.
    /// </summary>
    static string RoleAnimatorStates(Animator animator, string trigger)
    {
        if (animator.GetComponentInParent<RolePlayer>() != null)
        {
            switch (trigger)
            {
                case "crouch": return "CrouchIdle";
                case "standIdle": return "StandIdle";
                case "aim": return "AttackIdle" + animator.GetInteger("attackType");
                case "changeMag": return "CrouchChangeMag";
                case "changeWeapon":
                    return animator.GetCurrentAnimatorStateInfo(0).IsName("CrouchIdle") ? "CrouchChangeWeapon" : "StandChangeWeapon";
            }
        }
        else if (trigger == "idle" && animator.GetComponentInParent<RoleMerc>() != null)
        {
            return "CrouchIdle";
        }
        return Animator.DefaultStateForTrigger(animator, trigger);
    }

    /// <summary>Builds an object inactive, adds its components in order, then activates it, as a scene load does.</summary>
    static GameObject Root(string name, params System.Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (name == "UI Root")
        {
            // NGUI's root: on the UI layer, with the UI camera that dialogs are parented under.
            go.layer = LayerMask.NameToLayer("UI");
            var uiCamera = new GameObject("Camera");
            uiCamera.layer = go.layer;
            uiCamera.AddComponent<Camera>();
            uiCamera.transform.parent = go.transform;
        }
        foreach (var type in components)
        {
            go.AddComponent(type);
        }
        go.SetActive(true);
        Layout(go);
        return go;
    }

    /// <summary>
    /// As the scene holds them: a panel's widgets (the placeholders "PanelX.field") sit under the panel's
    /// root (the controller's goPanelX, or the panel's own goDialogPanel/goPanel...), and panel roots and
    /// dialogs are hidden until the code shows them.
    /// </summary>
    static void Layout(GameObject root)
    {
        var controller = root.GetComponents<MonoBehaviour>().FirstOrDefault(c => c is EntryUIController || c is BattleUIController);
        if (controller == null)
        {
            return;
        }
        var panelsRoot = Field(controller, "goPanelRoot");
        foreach (var panel in root.GetComponents<MonoBehaviour>())
        {
            var name = panel.GetType().Name;
            var panelRoot = Field(controller, "go" + name) ?? Field(panel, "goDialogPanel")
                ?? panel.GetType().GetFields().Where(f => f.Name.StartsWith("goPanel")).Select(f => f.GetValue(panel) as GameObject).FirstOrDefault();
            foreach (Transform child in root.transform.Cast<Transform>().ToList())
            {
                if (panelRoot != null && child.name.StartsWith(name + ".") && child != panelRoot.transform)
                {
                    child.parent = panelRoot.transform;
                }
                else if (panelsRoot != null && panel == controller && child.name.StartsWith(name + ".goPanel") && child != panelsRoot.transform)
                {
                    child.parent = panelsRoot.transform;
                    child.gameObject.SetActive(false);
                }
            }
            if (panelRoot != null && panel != controller)
            {
                panelRoot.SetActive(false);
            }
        }
        Groups(root);
    }

    /// <summary>
    /// Under root, each group that the code shows and hides holds what belongs to it, and dialogs are hidden
    /// until the code shows them. A shop tab's widgets sit in its goActiveItems. A button (goXBtn) sits in the
    /// longest-named group (goXPanel) of its component whose first word it starts with: goStarUpCoinBtn in
    /// goStarUpBtnsPanel, goLevelMaxBtn in goLevelUpBtnsPanel (WeaponUpDialog), goStarUpBtn in goStarUpPanel
    /// (PanelMercUp); no button of the scenes sits so beside a group that the code keeps shown.
    /// </summary>
    static void Groups(GameObject root)
    {
        foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            var type = component.GetType().Name + ".";
            if (component is ShopCategoryBase tab)
            {
                foreach (Transform child in tab.transform.Cast<Transform>().ToList())
                {
                    if (child.name.StartsWith(type) && !child.name.StartsWith(type + "goEntryRoot") && !child.name.StartsWith(type + "goActiveItems"))
                    {
                        child.parent = tab.goActiveItems[0].transform;
                    }
                }
                continue;
            }
            var parts = component.GetType().GetFields().Select(f => f.GetValue(component) as GameObject)
                .Where(go => go != null && go.name.StartsWith(type + "go")).Distinct().ToList();
            foreach (var button in parts.Where(go => Regex.IsMatch(go.name, @"\.go\w*Btn\d*$")))
            {
                var group = parts.Select(go => (go, word: Regex.Match(go.name, @"\.go([A-Z][a-z]*)\w*Panel$").Groups[1].Value))
                    .Where(g => g.word != "" && button.name.StartsWith(type + "go" + g.word))
                    .OrderByDescending(g => g.go.name.Length).Select(g => g.go).FirstOrDefault();
                if (group != null)
                {
                    button.transform.parent = group.transform;
                }
            }
        }
        foreach (var dialog in root.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.GetType().Name.EndsWith("Dialog") || c.GetType().Name.EndsWith("Dailog")))
        {
            dialog.gameObject.SetActive(false);
        }
    }

    static GameObject Field(object owner, string name)
    {
        return owner.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(owner) as GameObject;
    }

    static void BuildEntry()
    {
        if (GlobalComponent.Instance == null)
        {
            var global = new GameObject("AnalyseCenter");
            global.SetActive(false);
            global.AddComponent<GlobalComponent>();
            // A release scene: no purchase is passed.
            global.AddComponent<GlobalSetting>().demoMode = false;
            global.AddComponent<AtomAppUtil>();
            global.AddComponent<GlobalHttpUtil>();
            global.AddComponent<GlobalPosterUtils>();
            global.AddComponent<AnalyseUtil>();
            // The quality colours set in the scene: white, green, blue, purple, orange.
            var quality = global.AddComponent<WeaponQuality>();
            var colours = new List<Color> { Color.white, Color.green, Color.blue, new Color(0.6f, 0.2f, 0.8f), new Color(1f, 0.5f, 0f) };
            quality.itemGunNameColors = colours;
            quality.itemBannerColors = colours;
            quality.itemBgColors = colours;
            var posterUtils = global.GetComponent<GlobalPosterUtils>();
            Object.DestroyImmediate(posterUtils.goADPrefab);
            posterUtils.goADPrefab = PosterPrefab(global.transform);
            global.SetActive(true);
            // The tutorial prefab: the portrait hint holds its sprite and labels.
            var tutorial = ((GameObject)Resources.Load("UI/UI_Prefab_Panel_Tutorial")).GetComponent<PlayTutorial>();
            foreach (Component part in new Component[] { tutorial.portaitSprite, tutorial.portaitNameLabel, tutorial.contentLabel })
            {
                part.transform.parent = tutorial.goPortait.transform;
            }
        }
        Root("DataLoader", typeof(DataLoader)).GetComponent<DataLoader>().exitDialog.gameObject.SetActive(false);
        var ui = Root("UI Root",
            typeof(PanelOpenStory), typeof(PanelLogin), typeof(PanelMain), typeof(PanelStatus), typeof(PanelLoading),
            typeof(PanelLottery), typeof(PanelVip), typeof(PanelCharInfo), typeof(PanelMercSelect), typeof(PanelMercUp),
            typeof(PanelWareHouse), typeof(PanelOption), typeof(PanelContact), typeof(PanelShop), typeof(PanelBuyDiamond),
            typeof(PanelTask), typeof(PanelLevelSelect), typeof(PanelDungeonSelect), typeof(PanelPreBattle),
            typeof(PanelDailogue), typeof(PanelUncharted), typeof(PanelFreeDiamond), typeof(PanelGunStatus),
            typeof(PanelDaily), typeof(PanelRedeem), typeof(PanelDungeonReward), typeof(PanelEntryLevelUp),
            typeof(SoftTutorailUtil), typeof(EntryUIController));
        // The soft hints close once the sixth normal level (81206) unlocks, as the scene sets SoftTutorailUtil.levelID.
        ui.GetComponent<SoftTutorailUtil>().levelID = "81206";
        ShopAndWarehouse(ui);
        // The reward dialog that the redeem panel shows after hiding its own dialog sits at the UI root.
        ui.GetComponent<PanelRedeem>().rewardDialog.transform.parent = ui.transform;
        // The top-up panel's items: the month card, then the diamond and coin packs in its grid.
        var buyDiamond = ui.GetComponent<PanelBuyDiamond>();
        buyDiamond.goMonthCardBuyItem.AddComponent<BuyDiamondItem>().payID = "2007";
        foreach (var payID in new[] { "2001", "2002", "2003", "2004", "2005", "2006" })
        {
            var item = new GameObject("BuyDiamondItem" + payID);
            item.AddComponent<BuyDiamondItem>().payID = payID;
            item.transform.parent = buyDiamond.goGridBuyItems.transform;
        }
        Root("SmartPosterRoot", typeof(SmartPosterRoot));
        LevelMap();
        // PanelMain's pay buttons each sit in a cell of btnListGrid, which the code shows or hides.
        var main = Object.FindObjectOfType<PanelMain>();
        foreach (var button in new[] { main.goNewbiePosterBtn, main.goPayPTBtn, main.goPayDeluxeBtn, main.goPaySeniorBtn })
        {
            var cell = new GameObject(button.name + "Cell");
            cell.transform.parent = main.btnListGrid.transform;
            button.transform.parent = cell.transform;
        }
    }

    /// <summary>
    /// The poster prefab (GlobalPosterUtils.goADPrefab): one hidden SmartPosterItem per pay poster, each
    /// skin's OK and close buttons and finger under that skin's root.
    /// </summary>
    static GameObject PosterPrefab(Transform owner)
    {
        var prefab = new GameObject("SmartPosters");
        prefab.SetActive(false);
        prefab.transform.parent = owner;
        foreach (SmartPosterItemIDs id in System.Enum.GetValues(typeof(SmartPosterItemIDs)))
        {
            if (id == SmartPosterItemIDs.PayIDNone_Invalid || id == SmartPosterItemIDs.PayIDNone_Free)
            {
                continue;
            }
            var go = new GameObject(id.ToString());
            go.SetActive(false);
            go.transform.parent = prefab.transform;
            var item = go.AddComponent<SmartPosterItem>();
            item.PosterID = id;
            foreach (var skin in new[] { "Normal", "Commercial", "Mislead" })
            {
                foreach (var part in new[] { "goOk", "goClose", "goFinger" })
                {
                    Field(item, part + skin).transform.parent = Field(item, "goItemSkin" + skin).transform;
                }
            }
        }
        return prefab;
    }

    /// <summary>Shop, warehouse and team content: the magic-crystal tab's buy items (one per pay ID), the hand dialog at the UI root (so "equip now" shows it from the shop), the weapon upgrade dialog, the team's select buttons.</summary>
    static void ShopAndWarehouse(GameObject ui)
    {
        var container = ui.GetComponent<PanelShop>().MagicGroup.goGontainerBuyItems;
        foreach (var payID in new[] { "2001", "2002", "2003", "2004", "2005", "2006" })
        {
            var item = new GameObject("BuyDiamondItem" + payID);
            item.transform.parent = container.transform;
            item.AddComponent<BuyDiamondItem>().payID = payID;
        }
        ui.GetComponent<PanelWareHouse>().WeaponGroup.handDialog.transform.parent = ui.transform;
        // The weapon upgrade dialog is in the scene on its window, its groups and dialogs laid out as the panels'.
        Groups(ui.GetComponent<PanelGunStatus>().goDialogWeaponUp.AddComponent<WeaponUpDialog>().gameObject);
        // The equipment buttons of the team screen and of the upgrade dialog, one per category of bin_equip.
        var equips = ui.GetComponent<PanelCharInfo>().EquipsPanel;
        for (int i = 0; i < 5; i++)
        {
            equips.equipsBtns[i].GetComponent<EquipUpCategoryBtn>().equipCategoryID = "5000" + (i + 1);
            equips.equipUpDialog.categoryBtns[i].GetComponent<EquipUpCategoryBtn>().equipCategoryID = "5000" + (i + 1);
        }
        // The team screen's select buttons: the player first, then the merc slots.
        var team = ui.GetComponent<PanelCharInfo>().roleSelectBtns;
        for (int i = 0; i < team.Count; i++)
        {
            var button = team[i].gameObject;
            Object.DestroyImmediate(team[i]);
            team[i] = i == 0 ? button.AddComponent<CharSelectItemPlayer>() : button.AddComponent<CharSelectItemMerc>();
        }
    }

    /// <summary>
    /// The level map's chapters as the scene holds them: five level buttons each, one per level of bin_levels;
    /// the pre-battle props on sale: grenade for coins, RPG and first-aid kit for diamonds; the second dungeon's button.
    /// </summary>
    static void LevelMap()
    {
        Object.FindObjectOfType<PanelDungeonSelect>().dungeonBtn2.GetComponent<DungeonSelectBtn>().levelID = "89201";
        var props = Object.FindObjectOfType<PanelPreBattle>().propItems;
        string[,] sale = { { "63002", "300", "61001" }, { "63003", "10", "61002" }, { "63003", "10", "62001" } };
        for (int i = 0; i < props.Count; i++)
        {
            props[i].priceSpriteID = sale[i, 0];
            props[i].price = int.Parse(sale[i, 1]);
            props[i].gainSpriteID = sale[i, 2];
        }
        var chapters = Object.FindObjectOfType<PanelLevelSelect>().goChapters;
        for (int c = 0; c < chapters.Count; c++)
        {
            chapters[c].GetComponent<LevelChapter>().chapterNum = c + 1;
            for (int n = 1; n <= 5; n++)
            {
                var go = new GameObject("LevelBtn" + (c * 5 + n));
                go.transform.parent = chapters[c].transform;
                go.AddComponent<UISprite>();
                go.AddComponent<BoxCollider>();
                var btn = go.AddComponent<LevelBtn>();
                var id = (c + 1) * 100 + c * 5 + n;
                btn.levelIDNormal = "81" + id;
                btn.levelIDHard = "82" + id;
                btn.levelIDHell = "83" + id;
            }
        }
    }

    static void BuildBattle(string name)
    {
        Root("BattlePoolManager", typeof(BattlePoolManager));
        var camera = new GameObject("Main Camera");
        camera.SetActive(false);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<BattleCamera>();
        camera.SetActive(true);
        var cameras = new GameObject("CameraManager");
        cameras.SetActive(false);
        var cameraManager = cameras.AddComponent<CameraManager>();
        // The manager drives the main camera's battle view.
        cameraManager.battleCamera = camera.GetComponent<BattleCamera>();
        cameras.SetActive(true);
        // The bullet-time camera's three shots (far, mid, close), one per camera point of its bullet prefab.
        cameraManager.bulletTimeCamera.bulletTimeSteps.AddRange(new[] { new BulletTimeData(), new BulletTimeData(), new BulletTimeData() });
        var ui = Root("UI Root",
            typeof(PanelBattleControl), typeof(PanelBattleHp), typeof(PanelBattleFail), typeof(PanelBattleWin),
            typeof(PanelBattleDungeonOver), typeof(PanelBattleUnchartedOver), typeof(PanelBattlePause),
            typeof(PanelBattleRevive), typeof(PanelBattleLoading), typeof(PanelBattleLevelUp), typeof(LevelLoader),
            typeof(BattleUIController));
        // The battle opens on the HUD (state Normal) over the hp layer; the level-up notice and the
        // gold-weapon offer (shown after the tutorial weapon) wait hidden.
        ui.GetComponent<PanelBattleControl>().goPanelBattleControl.SetActive(true);
        ui.GetComponent<PanelBattleControl>().goGoldWeaponBuyBtn.SetActive(false);
        ui.GetComponent<PanelBattleHp>().goPanelBattleHp.SetActive(true);
        ui.GetComponent<PanelBattleLevelUp>().panelLevelUp.gameObject.SetActive(false);
        // The card flip is its own layer beside the win panel, hidden; its last card is the VIP card.
        var chooseCard = ui.GetComponent<PanelBattleWin>().chooseCard;
        chooseCard.transform.parent = ui.transform;
        chooseCard.cardItems[chooseCard.cardItems.Count - 1].IsVip = true;
        chooseCard.gameObject.SetActive(false);
        // The battle's confirm dialog (the card flip's and revive's purchase notices), hidden.
        var confirm = new GameObject("BattleUIController.confirmDialog");
        confirm.transform.parent = ui.transform;
        ui.GetComponent<BattleUIController>().confirmDialog = confirm.AddComponent<ConfirmDialog>();
        confirm.SetActive(false);
        // As in the entry scene, DataLoader.Start re-broadcasts the loaded data to the battle's listeners
        // (HUD fortune and prop labels, converge-fire button, revive labels, the level's oil drums).
        Root("DataLoader", typeof(DataLoader)).GetComponent<DataLoader>().exitDialog.gameObject.SetActive(false);
        Root("SmartPosterRoot", typeof(SmartPosterRoot));
    }
}
