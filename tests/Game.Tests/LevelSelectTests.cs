// Level select, sweep, pre-battle, dialogue, dungeon and uncharted entry (jobs.md §D, jobs 47-52).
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
            Assert.Empty(GameRun.Do("click " + name, "tick 3"));
        }
    }

    /// <summary>A new player at Main; when given, the first normal level is passed with these stars.</summary>
    static string ToMain(int passStars = -1)
    {
        var save = GameRun.Start();
        GameRun.ToMain();
        if (passStars >= 0)
        {
            var level = Archive.GetLevelArchive("81101");
            level.Pass = true;
            level.MaxStar = passStars;
            Archive.UpdateTotalStar();
        }
        return save;
    }

    [Fact]
    public void Job47_ChooseLevel_DetailsUnlockAndSecondClickOpensPreBattle()
    {
        ToMain(passStars: 2);
        Click("PanelMain.battleBtn");
        Assert.Equal("新兵 边境哨所", Label("PanelLevelSelect.levelName"));
        Assert.Equal("200", Label("PanelLevelSelect.recommandPower"));
        Assert.Equal("[13FF00]305[-]", Label("PanelLevelSelect.rolePower"));
        Assert.Equal("x2", Label("PanelLevelSelect.dropGoods1Amount"));
        Assert.Equal("2/3", Label("PanelLevelSelect.starTotal"));
        // Entering the map unlocked level 2 (level 1 passed); a 2-star level cannot be swept.
        Assert.True(Archive.GetLevelArchive("81102").UnLock);
        Assert.False(Shown("PanelLevelSelect.rakeBtn"));

        Click("LevelBtn2");
        Assert.Equal("81102", Archive.RoleData.GetSelectLevelID());
        Assert.Equal("[FF0000]305[-]", Label("PanelLevelSelect.rolePower"));
        Click("LevelBtn2");
        Assert.True(Ui.goPanelPreBattle.activeSelf);
        Assert.True(Shown("PanelPreBattle.startBtn"));

        // Hard difficulty: the hint is cleared, level 1 stays locked behind "pass normal level 5".
        Click("PanelPreBattle.backBtn", "PanelLevelSelect.hardBtn2");
        Assert.False(Archive.RoleData.HardUnlockTip2);
        Assert.False(Archive.GetLevelArchive("82101").UnLock);
        Assert.Contains("通关", Label("LevelBtn1/LevelBtn.goUnlockCond/LevelBtn.goUnlockDspTemp(Clone)/LevelUnlockDscItem.dscLabel"));
    }
}
