// The start's scene builders: what Unity's scene files would hold as root objects, built in code.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
        Engine.ListCounts["PanelChooseCard.cardItems"] = 8;
        Engine.ListCounts["WeaponBulletBulletTime.goCameras"] = 3;
        SceneManager.RegisterScene(Entry, BuildEntry);
        SceneManager.RegisterDefaultScene(BuildBattle);
        Animator.StateForTrigger = RoleAnimatorStates;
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
        foreach (var dialog in root.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.GetType().Name.EndsWith("Dialog")))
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
            global.SetActive(true);
        }
        Root("DataLoader", typeof(DataLoader)).GetComponent<DataLoader>().exitDialog.gameObject.SetActive(false);
        Root("UI Root",
            typeof(PanelOpenStory), typeof(PanelLogin), typeof(PanelMain), typeof(PanelStatus), typeof(PanelLoading),
            typeof(PanelLottery), typeof(PanelVip), typeof(PanelCharInfo), typeof(PanelMercSelect), typeof(PanelMercUp),
            typeof(PanelWareHouse), typeof(PanelOption), typeof(PanelContact), typeof(PanelShop), typeof(PanelBuyDiamond),
            typeof(PanelTask), typeof(PanelLevelSelect), typeof(PanelDungeonSelect), typeof(PanelPreBattle),
            typeof(PanelDailogue), typeof(PanelUncharted), typeof(PanelFreeDiamond), typeof(PanelGunStatus),
            typeof(PanelDaily), typeof(PanelRedeem), typeof(PanelDungeonReward), typeof(PanelEntryLevelUp),
            typeof(SoftTutorailUtil), typeof(EntryUIController));
        Root("SmartPosterRoot", typeof(SmartPosterRoot));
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
