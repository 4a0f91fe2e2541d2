// Boot, loading, saving, day change, cloud parameters, story and tutorial, login, exit, options;
// then the rules they rest on (archive fallbacks, version sync, weapon-slot repair, trigger matching).
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class StartUpTests
{
    static DataCenter DC => DataCenter.instance;
    static PlayerArchive PA => DataCenter.instance.PlayerArchive;
    /// <summary>
    /// Looked up on every access, since a run may reload the scene.
    /// </summary>
    static EntryUIController UI => UnityEngine.Object.FindObjectOfType<EntryUIController>();

    /// <summary>
    /// The archive file is encrypted text. Its keys, such as "Datas/bin_archive_props", are names
    /// at the top level of one object, not nested paths.
    /// </summary>
    static JsonObject ReadArchive(string dir, string file = "bin_local")
    {
        return JsonNode.Parse(DataEncrypt.instance.DecryptData(File.ReadAllText(Path.Combine(dir, file)))).AsObject();
    }

    static void WriteArchive(string dir, string file, JsonObject archive)
    {
        // Inverse of ReadArchive, so the game reads back what this writes.
        File.WriteAllText(Path.Combine(dir, file), DataEncrypt.instance.EncryptData(archive.ToJsonString()));
    }

    /// <summary>
    /// Each prop's amount is stored encrypted again in EnAmount; this returns the decrypted text,
    /// or null if no prop has the ID. The tests below read 63001 as energy and 63002 as coins.
    /// </summary>
    static string Amount(JsonObject archive, string propID)
    {
        foreach (var prop in archive["Datas/bin_archive_props"].AsArray())
        {
            if ((string)prop["ID"] == propID) return DataEncrypt.instance.DecryptData((string)prop["EnAmount"]);
        }
        return null;
    }

    [Fact]
    public void BootSetsDeviceValuesAndServices()
    {
        GameRun.Start();
        // Boot reads device and channel values: version 100, channel SP001 and a width of 1280.
        Assert.Equal(100, DataCenter.versionCode);
        Assert.Equal("SP001", DataCenter.channelID);
        Assert.False(DataCenter.DemoMode);
        Assert.Equal(1280, DataCenter.RealSizeX);
        Assert.True(DataCenter.ScreenInches > 4f);
        Assert.NotNull(GlobalHttpUtil.Instance);
        Assert.Equal(DCAccount.AccountId, AnalyseUtil.instance.AccountID);
    }

    [Fact]
    public void BootLoadsTablesAndDefaultArchive()
    {
        GameRun.Start();
        // The tables hold 41 levels, and the default archive starts with 5000 coins, weapon slot 1
        // set and level 81101 unlocked.
        Assert.True(DC.dataLoaded);
        Assert.Equal(41, DC.LevelDatas.Count);
        Assert.True(DC.PayDatas.ContainsKey("Datas/bin_pays0"));
        Assert.Equal(5000, PA.Coin);
        Assert.Equal("1", PA.WeaponSeqID1);
        Assert.True(PA.GetLevelArchive("81101").UnLock);
        // Every Awake and Start of the entry scene ran without an exception.
        Assert.Empty(UnityEngine.Engine.Exceptions);
        // No dialog is open at start but the opening story, none waiting open in a hidden panel.
        var open = UI.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.gameObject.activeSelf)
            .Select(c => c.GetType().Name).Where(name => name.EndsWith("Dialog") || name.EndsWith("Dailog"));
        // Both spellings, "Dialog" and "Dailog", are matched. GetComponentsInChildren(true)
        // includes inactive objects, and activeSelf keeps those whose own flag is on even under a
        // hidden parent.
        Assert.Equal(new[] { "OpenStoryDialog" }, open);
    }

    [Fact]
    public void PauseSavesAndNewRunLoadsTheSameValues()
    {
        // Start returns the save folder, and Start(dir) later opens a new run on it.
        var dir = GameRun.Start();
        GameRun.ToMain();
        PA.AddCoin(1234);
        PA.RoleData.OpSensitive = 0.8f;
        // Pause writes the archive: 5000 + 1234 = 6234 coins.
        GameRun.Do("pause");
        Assert.Equal(6234, PA.Coin);

        // The new run reads the coins, the sensitivity, the cleared story flag and the completed
        // tutorial 900001.
        GameRun.Start(dir);
        Assert.Equal(6234, PA.Coin);
        Assert.Equal(0.8f, PA.RoleData.OpSensitive);
        Assert.False(PA.RoleData.ShowOpenStory);
        Assert.True(PA.GetTutorialArchive("900001").IsCompleted);
        // No story the second time: Login shows at once.
        GameRun.Do("tick 3");
        Assert.True(UI.goPanelLogin.activeSelf);
    }

    [Fact]
    public void BattleStartWritesTheBackupArchive()
    {
        var dir = GameRun.Start();
        GameRun.ToMain();
        GameRun.Do("click PanelMain.battleBtn", "tick 2", "click PanelLevelSelect.startBtn", "tick 2", "click PanelPreBattle.startBtn", "tick 2");
        // Clicks through at most six dialogue lines, stopping early once the button is gone.
        for (int i = 0; i < 6 && Commands.Find("DailogueItem.nextDailogueBtn") != null; i++)
        {
            GameRun.Do("click DailogueItem.nextDailogueBtn", "tick 2");
        }
        GameRun.Do("tick 5");
        int energy = PA.Energy;
        // Starting a battle spends energy below 60. The backup file already holds that reduced
        // amount under 63001.
        Assert.True(energy < 60);
        Assert.Equal(energy.ToString(), Amount(ReadArchive(dir, "bin_local_bk"), "63001"));

        // The main file lost: the next run takes the backup's spent energy.
        File.WriteAllText(Path.Combine(dir, "bin_local"), "not an archive");
        // With the main file unreadable, the run loads the backup and keeps the spent energy.
        GameRun.Start(dir);
        Assert.Equal(energy, PA.Energy);
    }

    [Fact]
    public void NewDayResetsDailyCountsAndSameDayKeepsThem()
    {
        var dir = GameRun.Start();
        // Boot stores today's local date as the cached net day.
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        Assert.Equal(today, PA.RoleData.CachedNetTime);
        Action setCounts = () =>
        {
            PA.RoleVipData.TodayBuyEnergy = 3;
            PA.RoleMonthCardData.TodayDrawCount = 1;
            PA.RoleData.UnchartedTimes = 2;
            PA.GetLevelArchive("81101").RakeCount = 2;
        };
        setCounts();
        GameRun.Do("pause");
        // A restart on the same day keeps the daily counts.
        GameRun.Start(dir);
        Assert.Equal(3, PA.RoleVipData.TodayBuyEnergy);
        Assert.Equal(2, PA.GetLevelArchive("81101").RakeCount);

        // Backdating the cached day by one makes the next start see a new day. The date is updated
        // and all four daily counts are zeroed.
        PA.RoleData.CachedNetTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
        GameRun.Do("pause");
        GameRun.Start(dir);
        Assert.Equal(today, PA.RoleData.CachedNetTime);
        Assert.Equal(0, PA.RoleVipData.TodayBuyEnergy);
        Assert.Equal(0, PA.RoleMonthCardData.TodayDrawCount);
        Assert.Equal(0, PA.RoleData.UnchartedTimes);
        Assert.Equal(0, PA.GetLevelArchive("81101").RakeCount);
    }

    [Fact]
    public void CloudTriggerIsFetchedAndApplied()
    {
        GameRun.Start();
        // Waits up to 300 for the cloud fetch. The fetched trigger sets fail levels "3-5-8" and
        // the Operator pay type.
        Assert.True(Engine.RunUntil(() => GlobalHttpUtil.Instance.IsGotCloud, 300));
        Assert.Equal("3-5-8", CloudUtil.instance.GetDefaultTriggerData().FailLevels);
        Assert.True(CloudUtil.instance.IsNetTriggerData);
        Assert.Equal((int)SwitchPayTypes.Operator, Android.AtomAppDevice.SwitchPayType);
    }

    [Fact]
    public void TriggerPrefersOwnChannelAndLastValidVersion()
    {
        GameRun.Start();
        GameRun.ToMain();
        // Of the three rows, the SP001 one without a version is chosen (FailLevels "2"), not ALL
        // or the VersionCode 99 row, while versionCode is 100. Its PayType 1 gives Other.
        CloudUtil.instance.SaveTrigger("[{\"ChannelID\":\"ALL\",\"PayType\":0,\"FailLevels\":\"1\"}," +
            "{\"ChannelID\":\"SP001\",\"PayType\":1,\"OpCode\":2,\"FailLevels\":\"2\"}," +
            "{\"ChannelID\":\"SP001\",\"VersionType\":1,\"VersionCode\":99,\"FailLevels\":\"3\"}]");
        Assert.Equal("2", CloudUtil.instance.GetDefaultTriggerData().FailLevels);
        Assert.Equal((int)SwitchPayTypes.Other, Android.AtomAppDevice.SwitchPayType);
        // OpCode from the net locks the main menu.
        Assert.Equal(2, PA.RoleData.OpCode);
        // OpCode 2 hides the root panel.
        Assert.False(UI.goPanelRoot.activeSelf);

        // Text that is not JSON keeps the lists; no SP001 row falls back to ALL.
        CloudUtil.instance.SaveTrigger("{broken");
        // Broken JSON leaves the previous lists and choice in place.
        Assert.Equal("2", CloudUtil.instance.GetDefaultTriggerData().FailLevels);
        CloudUtil.instance.SaveTrigger("[{\"ChannelID\":\"ALL\",\"FailLevels\":\"1\"},{\"ChannelID\":\"SP009\",\"FailLevels\":\"9\"}]");
        // With no SP001 row, the ALL row applies and the pay type returns to Operator.
        Assert.Equal("1", CloudUtil.instance.GetDefaultTriggerData().FailLevels);
        Assert.Equal((int)SwitchPayTypes.Operator, Android.AtomAppDevice.SwitchPayType);
    }

    [Fact]
    public void OpeningStoryThenTutorialCompletesAndIsRecorded()
    {
        var dir = GameRun.Start();
        Assert.NotNull(Commands.Find("OpenStoryDialog.goSkipBtn"));
        // The story flag is already cleared while the story shows, so no later run shows it again.
        Assert.False(PA.RoleData.ShowOpenStory);
        GameRun.Do("tick 200");
        Assert.Null(Commands.Find("OpenStoryDialog.goSkipBtn"));
        Assert.False(PA.RoleData.ShowOpenStory);
        // After 200 ticks the story is gone, the root panel shows and the tutorial is running.
        Assert.True(UI.goPanelRoot.activeSelf);
        Assert.True(PA.IsTutorialHandling);
        Assert.NotNull(Commands.Find("PlayTutorial.goPortait"));
        GameRun.Do("click PanelLogin.loginBtn");
        var soft = UI.GetComponent<SoftTutorailUtil>();
        // During the tutorial the gate-mode hint stays hidden.
        Assert.False(soft.goGateModeBtn.activeSelf);

        GameRun.ToMain();
        Assert.False(PA.IsTutorialHandling);
        Assert.Null(Commands.Find("PlayTutorial.goPortait"));
        Assert.DoesNotContain(GameRun.Do("show"), line => line.StartsWith("PanelTutorial/"));
        Assert.True(PA.GetTutorialArchive("900001").IsCompleted);
        // The saved tutorial row stores IsCompleted as the string "True".
        Assert.Contains("\"900001\",\"IsCompleted\":\"True\"", ReadArchive(dir)["Datas/bin_archive_tutorials"].ToJsonString());
        // The soft hints show once no tutorial runs, until the sixth normal level unlocks.
        Assert.True(soft.goGateModeBtn.activeSelf);
        // Unlocking 81206 hides the hint once Refresh runs.
        PA.GetLevelArchive("81206").UnLock = true;
        soft.Refresh();
        Assert.False(soft.goGateModeBtn.activeSelf);
    }

    [Fact]
    public void LoginLeadsToMain()
    {
        GameRun.Start();
        GameRun.Do("tick 200");
        Assert.True(UI.goPanelLogin.activeSelf);
        GameRun.Do("click PanelLogin.loginBtn");
        Assert.False(UI.goPanelLogin.activeSelf);
        Assert.True(UI.goPanelMain.activeSelf);
        // Login sets Main as the default entry.
        Assert.Equal(PanelStack.Main, DataCenter.defaultEntry);
    }

    [Fact]
    public void EscapeOpensExitDialogAndExitSavesFirst()
    {
        var dir = GameRun.Start();
        GameRun.ToMain();
        // The exit dialog belongs to DataLoader, not to a panel.
        var dialog = UnityEngine.Object.FindObjectOfType<DataLoader>().exitDialog.gameObject;
        GameRun.Do("key escape", "tick 1");
        Assert.True(dialog.activeSelf);
        GameRun.Do("click ExitDialog.goContinueBtn");
        Assert.False(dialog.activeSelf);
        // Continue closes the dialog without requesting quit.
        Assert.False(Engine.QuitRequested);

        PA.AddCoin(777);
        GameRun.Do("key escape", "tick 1", "click ExitDialog.goExitBtn", "tick 2");
        Assert.True(Engine.QuitRequested);
        // Exit saves before quitting: 5000 + 777 coins appear under 63002 in the file.
        Assert.Equal("5777", Amount(ReadArchive(dir), "63002"));
    }

    [Fact]
    public void OptionsSoundSensitivityResetAndInfo()
    {
        var dir = GameRun.Start();
        GameRun.ToMain();
        GameRun.Do("click PanelMain.optionBtn");
        var option = UI.GetComponent<PanelOption>();
        Assert.True(UI.goPanelOption.activeSelf);
        // The version label reads versionCode-channel, and the info label includes the screen
        // width.
        Assert.Equal("100-SP001", option.versionLabel.text);
        Assert.Contains("x=1280", option.infoLabel.text);
        Assert.Equal(DCAccount.AccountId, option.accountLabel.text);

        GameRun.Do("click PanelOption.soundBtn");
        // Sound off mutes the mixer and sets listener volume to 0.
        Assert.False(PA.RoleData.SoundOn);
        Assert.True(DarkTonic.MasterAudio.MasterAudio.MixerMuted);
        Assert.Equal(0f, AudioListener.volume);
        GameRun.Do("type PanelOption.sensitiveSlider 0.8");
        Assert.Equal(0.8f, PA.RoleData.OpSensitive);
        // show prints "path: value" lines, which the asserts match by their endings.
        var shown = GameRun.Do("show");
        Assert.Contains(shown, l => l.EndsWith("PanelOption.soundBtn: False"));
        Assert.Contains(shown, l => l.EndsWith("PanelOption.sensitiveSlider: 0.8"));

        // Saved on pause; the next run shows the same options.
        GameRun.Do("pause");
        GameRun.Start(dir);
        GameRun.Do("tick 3", "click PanelLogin.loginBtn", "click PanelMain.optionBtn");
        option = UI.GetComponent<PanelOption>();
        shown = GameRun.Do("show");
        Assert.Contains(shown, l => l.EndsWith("PanelOption.soundBtn: False"));
        Assert.Contains(shown, l => l.EndsWith("PanelOption.sensitiveSlider: 0.8"));

        // Reset restores sound on and sensitivity 0.5.
        GameRun.Do("click PanelOption.resetBtn");
        Assert.True(PA.RoleData.SoundOn);
        Assert.False(DarkTonic.MasterAudio.MasterAudio.MixerMuted);
        Assert.True(option.soundBtn.value);
        Assert.Equal(0.5f, option.sensitiveSlider.value);
        GameRun.Do("click PanelOption.backBtn");
        Assert.True(UI.goPanelMain.activeSelf);
    }

    [Fact]
    public void ReEntryFromBattleSkipsTheReadAndShowsDefaultEntryAndAccount()
    {
        GameRun.Start();
        GameRun.ToMain();
        PA.AddCoin(10);
        // As a battle's exit does: the entry scene again, with Main as the default entry.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(Scenes.Entry);
        GameRun.Do("tick 10");
        // Re-entry keeps the in-memory archive, so the 10 added coins remain without a read.
        Assert.Equal(5010, PA.Coin);
        Assert.True(UI.goPanelMain.activeSelf);
        GameRun.Do("click PanelMain.optionBtn");
        Assert.Equal(DCAccount.AccountId, UI.GetComponent<PanelOption>().accountLabel.text);
        Assert.Equal("100-SP001", UI.GetComponent<PanelOption>().versionLabel.text);
    }

    [Fact]
    public void CorruptOrEmptyArchiveFallsBackToBackupThenDefaults()
    {
        var dir = GameRun.Start();
        PA.AddCoin(100);
        GameRun.Do("pause");
        // Makes the backup an exact copy of the saved main file.
        File.Copy(Path.Combine(dir, "bin_local"), Path.Combine(dir, "bin_local_bk"));

        // A broken main file: the backup is copied over it and read.
        File.WriteAllText(Path.Combine(dir, "bin_local"), "AAAA" + File.ReadAllText(Path.Combine(dir, "bin_local")));
        // The "AAAA" prefix breaks the main file. The run reads 5100 from the backup and copies it
        // byte for byte over the main file.
        GameRun.Start(dir);
        Assert.Equal(5100, PA.Coin);
        Assert.Equal(File.ReadAllText(Path.Combine(dir, "bin_local_bk")), File.ReadAllText(Path.Combine(dir, "bin_local")));

        // An empty main file and a backup that decrypts to no JSON: the bundled defaults.
        File.WriteAllText(Path.Combine(dir, "bin_local"), "");
        File.WriteAllText(Path.Combine(dir, "bin_local_bk"), DataEncrypt.instance.EncryptData("not json"));
        // Neither file yields an archive, so the bundled defaults load: 5000 coins and the opening
        // story again.
        GameRun.Start(dir);
        Assert.True(DC.dataLoaded);
        Assert.Equal(5000, PA.Coin);
        Assert.NotNull(Commands.Find("OpenStoryDialog.goSkipBtn"));
    }

    [Fact]
    public void EmptySectionsFallBackAndVersionSyncRefillsLists()
    {
        var dir = GameRun.Start();
        PA.AddCoin(50);
        GameRun.Do("pause");
        var archive = ReadArchive(dir);
        // Props emptied, one level, task and daily removed, tutorials emptied and the vip section
        // dropped.
        archive["Datas/bin_archive_props"] = new JsonArray();
        archive["Datas/bin_archive_levels"].AsArray().RemoveAt(archive["Datas/bin_archive_levels"].AsArray().Count - 1);
        archive["Datas/bin_archive_tasks"].AsArray().RemoveAt(0);
        archive["Datas/bin_archive_tutorials"] = new JsonArray();
        archive["Datas/bin_archive_dailys"].AsArray().RemoveAt(0);
        archive.Remove("Datas/bin_archive_vip");
        // The first weapon slot points at a weapon the save no longer holds.
        var weapons = archive["Datas/bin_archive_weapons"].AsArray();
        // Walks backward so that RemoveAt does not skip the next element.
        for (int i = weapons.Count - 1; i >= 0; i--)
        {
            if ((string)weapons[i]["SeqID"] == "1") weapons.RemoveAt(i);
        }
        WriteArchive(dir, "bin_local", archive);

        GameRun.Start(dir);
        // Empty props fall back to 5000 coins. Version sync refills levels, tasks and dailies to
        // the table counts, the empty tutorials leave 900001 open, vip is recreated, and slot 1
        // again points at an equipped weapon "1".
        Assert.Equal(5000, PA.Coin);
        Assert.Equal(DC.LevelDatas.Count, PA.LevelDatas.Count);
        Assert.Equal(DC.TaskDatas.Count, PA.TaskDatas.Count);
        Assert.Equal(DC.DailyDatas.Count, PA.DailyDatas.Count);
        Assert.False(PA.GetTutorialArchive("900001").IsCompleted);
        Assert.NotNull(PA.RoleVipData);
        Assert.Equal("1", PA.WeaponSeqID1);
        Assert.True(PA.WeaponDatas["1"].Equip);
    }
}
