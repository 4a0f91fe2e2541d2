// The start's scene builders: what Unity's scene files would hold as root objects, built in code.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public const string Entry = "Scene_Entry";

    /// <summary>Registers the entry scene and, for every other name (LevelData.ChapterPrefab), the battle scene.</summary>
    public static void Register()
    {
        SceneManager.RegisterScene(Entry, BuildEntry);
        SceneManager.RegisterDefaultScene(BuildBattle);
    }

    /// <summary>Builds an object inactive, adds its components in order, then activates it, as a scene load does.</summary>
    static GameObject Root(string name, params System.Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (var type in components)
        {
            go.AddComponent(type);
        }
        go.SetActive(true);
        return go;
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
            global.SetActive(true);
        }
        Root("DataLoader", typeof(DataLoader));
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
        Root("CameraManager", typeof(CameraManager));
        Root("UI Root",
            typeof(PanelBattleControl), typeof(PanelBattleHp), typeof(PanelBattleFail), typeof(PanelBattleWin),
            typeof(PanelBattleDungeonOver), typeof(PanelBattleUnchartedOver), typeof(PanelBattlePause),
            typeof(PanelBattleRevive), typeof(PanelBattleLoading), typeof(PanelBattleLevelUp), typeof(LevelLoader),
            typeof(BattleUIController));
        Root("SmartPosterRoot", typeof(SmartPosterRoot));
    }
}
