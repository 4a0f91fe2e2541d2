// Battle: each test fights on the start's level and role content (host/Prefabs.cs: a patrol
// and three rifles on every level; from the second level on a fourth kind of enemy, a hostage, an oil drum and a
// road block; a boss where the level asks for one; supply boxes on the uncharted level) and runs the battle through
// the game's own classes, frames stepped by the host's loop.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BattleTests
{
    /// <summary>From Main through level select and the pre-battle panel (and the level's dialogue) into the battle.</summary>
    static void EnterBattle()
    {
        GameRun.Do("click PanelMain.battleBtn", "tick 5", "click PanelLevelSelect.startBtn", "tick 5", "click PanelPreBattle.startBtn", "tick 5");
        // A team below the level's recommended power is offered supplies and warned; the player starts anyway.
        for (int i = 0; i < 5 && Commands.Find("SmartPosterItem.goCloseNormal") != null; i++)
        {
            GameRun.Do("click SmartPosterItem.goCloseNormal", "tick 5");
        }
        if (Commands.Find("PowerLackDialog.goForceStartBtn") != null)
        {
            GameRun.Do("click PowerLackDialog.goForceStartBtn", "tick 5");
        }
        for (int i = 0; i < 20 && Commands.Find("DailogueItem.nextDailogueBtn") != null; i++)
        {
            GameRun.Do("click DailogueItem.nextDailogueBtn", "tick 3");
        }
        GameRun.Do("tick 10");
    }

    /// <summary>Into a battle of the level (by default the first); unless asked for the patrol phase, the alarm is
    /// raised as the player's first shot raises it, and the battle paths' enemies come on.</summary>
    static BattleUIController StartBattle(bool merc = true, string level = null, bool alarm = true)
    {
        GameRun.Start();
        GameRun.ToMain();
        var dc = DataCenter.instance;
        if (level != null)
        {
            // The levels before it won, as a player who played them in turn.
            foreach (var before in dc.LevelDatas.Values.TakeWhile(l => l.ID != level))
            {
                var archive = dc.PlayerArchive.GetLevelArchive(before.ID);
                archive.UnLock = archive.Pass = true;
            }
            dc.PlayerArchive.GetLevelArchive(level).UnLock = true;
            dc.SaveDefaultLevelNormal(dc.GetLevelData(level));
        }
        // The starting merc (archive seq 5) joins the team, as PanelMercSelect's battle button does.
        dc.PlayerArchive.MercSeqID1 = merc ? "5" : "";
        EnterBattle();
        if (alarm)
        {
            Alarm();
        }
        return BattleUIController.instance;
    }

    /// <summary>The alarm as the player's first shot raises it (RolePlayer.WeaponShot): the battle paths' enemies come on.</summary>
    static void Alarm()
    {
        GameRun.Do("tick 2");
        BattleUIController.instance.GetRoundController().IsPatrolAlarm = true;
        GameRun.Do("tick 2");
    }

    /// <summary>A new player at the main menu, raised to the role level that unlocks a mode.</summary>
    static PlayerArchive ToMainAtLevel(int level)
    {
        GameRun.Start();
        GameRun.ToMain();
        var pa = DataCenter.instance.PlayerArchive;
        pa.RoleData.RoleLevel = level;
        DataCenter.instance.ChangeMain();
        return pa;
    }

    static RoleBase Enemy(int index = 0)
    {
        return BattleUIController.instance.GetPathController().GetBattlePathSet(PathSetType.AllExcludePlayer).Paths[index].RoleInPath;
    }

    /// <summary>The level's patrol, nearest in the line of fire once the alarm has called it to its last point.</summary>
    static RoleBase Patrol()
    {
        return BattleUIController.instance.GetPathController().GetPatrolPathSet(PathSetType.AllEnemy).Paths[0].RoleInPath;
    }

    static void Hit(RoleBase role, int attack = 100000)
    {
        role.RoleHp.TakeDamage(new DamageInfo { TotalAttack = attack });
    }

    static int EnemiesHp() => Enumerable.Range(0, Prefabs.Enemies.Length).Sum(i => Enemy(i).RoleHp.hp);

    /// <summary>Kills each living enemy of the kind (all of the level's enemies by default), patrol and battle paths.</summary>
    static void HitAll(PathSetType kind = PathSetType.AllEnemy)
    {
        foreach (var path in BattleUIController.instance.GetPathController().GetAllAlivePath(kind))
        {
            Hit(path.RoleInPath);
        }
    }

    [Fact]
    public void PauseResumesOrQuitsToEntry()
    {
        var ui = StartBattle();
        GameRun.Do("click PanelBattleControl.pauseBtn");
        Assert.Equal(BattleGameStates.Pause, ui.GameState);
        Assert.Equal(0f, Time.timeScale);
        GameRun.Do("click PanelBattlePause.goOkBtn");
        Assert.Equal(BattleGameStates.Normal, ui.GameState);
        Assert.Equal(1f, Time.timeScale);
        GameRun.Do("click PanelBattleControl.pauseBtn", "click PanelBattlePause.goBackBtn", "tick 10");
        Assert.Equal(Scenes.Entry, SceneManager.GetActiveScene().name);
        Assert.False(DataCenter.instance.PlayerArchive.GetLevelArchive("81101", false).Pass);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WinningGivesStarsDropsAndTheNextLevel()
    {
        var ui = StartBattle();
        var pa = DataCenter.instance.PlayerArchive;
        int coin = pa.Coin;
        Hit(Patrol());
        Hit(Enemy(0));
        GameRun.Do("tick 300");
        Hit(Enemy(1));
        Hit(Enemy(2));
        GameRun.Do("tick 90");
        Assert.Equal(BattleGameStates.Win, ui.GameState);
        Assert.True(pa.GetLevelArchive("81101", false).Pass);
        // Level 81101: star 2 needs a 3-kill combo (the first kill stands alone), star 3 keeps hp at 50% or more (full).
        Assert.Equal(2, ui.GetPassController().PassStar);
        Assert.Equal(2, pa.GetLevelArchive("81101", false).MaxStar);
        GameRun.Do("click PanelChooseCard.goCloseNormal", "tick 2");
        Assert.True(ui.panelBattleWin.goPanelBattleWin.activeSelf);
        Assert.True(ui.panelBattleWin.goStar1.activeSelf);
        Assert.True(pa.Coin > coin);
        GameRun.Do("click PanelBattleWin.goWinOkBtn", "tick 10");
        Assert.Equal(Scenes.Entry, SceneManager.GetActiveScene().name);
        Assert.Equal("81102", DataCenter.instance.GetDefaultLevelData().ID);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Past the player's birth invincibility, a deadly hit.</summary>
    static void KillPlayer()
    {
        GameRun.Do("tick 160");
        Hit(BattleUIController.instance.GetRolePlayer(), 1000000);
        GameRun.Do("tick 2");
    }

    [Fact]
    public void ControlsDriveThePlayer()
    {
        var ui = StartBattle();
        var hud = ui.panelBattleControl;
        var player = ui.GetRolePlayer();
        var weapons = player.GetComponent<WeaponControlPlayer>();
        var label = hud.timeLabel.text;
        // The patrol is out of the line of fire once its body is gone (2 s).
        Hit(Patrol());
        GameRun.Do("tick 70");
        Assert.NotEqual(label, hud.timeLabel.text);
        GameRun.Do("click PanelBattleControl.goFireBtn", "tick 3");
        Assert.Equal(PlayerStates.AttackIdle1, player.currentState);
        Assert.True(hud.goCrossHairAim.activeSelf);
        int enemyHp = Enemy().RoleHp.hp;
        GameRun.Do("press PanelBattleControl.goFireBtn", "tick 10", "release PanelBattleControl.goFireBtn", "tick 3");
        Assert.Equal(PlayerStates.AttackIdle1, player.currentState);
        Assert.True(weapons.CurrentWeapon.BulletsLeft < weapons.CurrentWeapon.WeaponData.EquipP4Mag);
        Assert.Equal(weapons.CurrentWeapon.BulletsLeft + "/" + weapons.CurrentWeapon.WeaponData.EquipP4Mag, hud.bulletsGunLabel.text);
        Assert.True(Enemy().RoleHp.hp < enemyHp);
        GameRun.Do("click PanelBattleControl.goCrouchBtn", "tick 3", "click PanelBattleControl.goChangeMagBtn", "tick 120");
        Assert.Equal(PlayerStates.CrouchIdle, player.currentState);
        Assert.Equal(weapons.CurrentWeapon.WeaponData.EquipP4Mag, weapons.CurrentWeapon.BulletsLeft);
        GameRun.Do("click PanelBattleControl.goChangeGunBtn", "tick 60");
        Assert.Equal(WeaponTypes.Snipe, weapons.CurrentWeapon.WeaponData.WeaponType);
        GameRun.Do("click PanelBattleControl.goPowerBtn", "tick 2");
        Assert.True(hud.panelSkillWeapon.goEquipToUseTip.activeSelf);
        // Once the first enemy's body is gone (2 s), the power shot lands on the one behind it.
        GameRun.Do("tick 70", "click PanelBattleControl.goTutorialGunBtn", "tick 2", "click PanelBattleControl.goPowerBtn", "tick 30");
        Assert.True(weapons.IsUsingTutorialWeapon());
        Assert.Equal(1, weapons.CurrentWeapon.PowerHitCount);
        Assert.True(Enemy(1).RoleHp.hp < Enemy(1).RoleHp.hpTotal);
        GameRun.Do("drag PanelBattleControl.lookTouchPad 100 0", "tick 30");
        Assert.True(Camera.main.transform.forward.x > 0.1f);
        // The default sensitivity (the slider's middle) turns more than a lower setting does.
        float yaw = Camera.main.transform.eulerAngles.y;
        DataCenter.instance.PlayerArchive.RoleData.OpSensitive = 0.4f;
        GameRun.Do("drag PanelBattleControl.lookTouchPad 100 0", "tick 30");
        Assert.True(Camera.main.transform.eulerAngles.y - yaw < yaw);
        GameRun.Do("click PanelBattleControl.goRightBtn", "tick 60");
        Assert.Equal(PlayerStates.CrouchIdle, player.currentState);
        Assert.Equal(3f, player.transform.position.x, 2);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GrenadeRpgAndFirstAidSpendTheirGoods()
    {
        // No merc: only the grenade and the rocket hurt the rifles here.
        var ui = StartBattle(false);
        var pa = DataCenter.instance.PlayerArchive;
        var player = ui.GetRolePlayer();
        var pass = ui.GetPassController();
        int hp = EnemiesHp();
        GameRun.Do("click PanelBattleControl.goAidBtn", "tick 1");
        Assert.Equal(2, pa.Aid);
        GameRun.Do("click PanelBattleControl.goGrenadeBtn", "tick 3");
        Assert.Equal(PlayerStates.AttackIdle3, player.currentState);
        GameRun.Do("tick 240");
        Assert.Equal(2, pa.Grenade);
        Assert.Equal("2", ui.panelBattleControl.bulletsGrenadeLabel.text);
        Assert.Equal(PlayerStates.CrouchIdle, player.currentState);
        Assert.True(EnemiesHp() < hp);
        hp = EnemiesHp();
        GameRun.Do("click PanelBattleControl.goRpgBtn", "tick 240");
        Assert.True(EnemiesHp() < hp);
        Assert.Equal(1, pa.Rpg);
        Assert.Equal(1, pass.PropUseDetail["61002"]);
        Hit(player, 500);
        int hurt = player.RoleHp.hp;
        GameRun.Do("click PanelBattleControl.goAidBtn", "tick 1");
        Assert.Equal(1, pa.Aid);
        Assert.Equal(System.Math.Min(hurt + DataCenter.aidHpPlus, player.RoleHp.hpTotal), player.RoleHp.hp);
        Assert.Equal(player.RoleHp.hp + "/" + player.RoleHp.hpTotal, ui.panelBattleControl.hpLabel.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MercsFireUseSkillsAndConverge()
    {
        var ui = StartBattle();
        var merc = Assert.Single(ui.GetRoleMercs());
        Assert.Equal(new Vector3(-2, 0, 0), merc.transform.position);
        GameRun.Do("click PanelBattleControl.goConvergeFireBtn", "tick 2");
        Assert.True(DataCenter.instance.IsConvergeFire);
        Assert.Same(Enemy(0), ui.GetPathController().ConvergeFireTarget.QueryTarget());
        Assert.Same(Enemy(0), merc.ShotReceiverPath.RoleInPath);
        GameRun.Do("tick 300");
        Assert.True(ui.GetPassController().AtkStatisticDatas[1].Atk > 0);
        var skill = ui.panelBattleControl.panelSkillMerc.skillItems[0].BattleSkill;
        Assert.True(skill.IsCoolDown);
        GameRun.Do("click BattleItemSkillMerc0", "tick 2");
        Assert.Equal(1, skill.SkillFireCount);
        Assert.False(skill.IsCoolDown);
        // While it runs, the merc's "damage +20%" raises the friendly side's attack and not the enemy's.
        Assert.Equal(1.2f, ui.panelBattleControl.panelSkillMerc.ApplySkillEffect(RoundRoleType.Merc, RoundRoleType.EnemyRifle), 3);
        Assert.Equal(1f, ui.panelBattleControl.panelSkillMerc.ApplySkillEffect(RoundRoleType.EnemyRifle, RoundRoleType.Player), 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BootPlacesPlayerMercsAndAPatrolThatTheFirstShotAlarms()
    {
        var ui = StartBattle(alarm: false);
        var hud = ui.panelBattleControl;
        var loader = ui.GetLevelLoader();
        Assert.Equal(CondPassType.KillAllEnemy, loader.PassController.condPass.condPassType);
        Assert.Equal(2, loader.PassController.condStars.Count);
        // The patrol walks its two points and the battle paths wait; the player's first shot raises the alarm.
        Assert.False(loader.RoundController.IsPatrolAlarm);
        var patrol = Assert.Single(ui.GetPathController().GetPatrolPathSet(PathSetType.AllEnemy).Paths).RoleInPath;
        Assert.True(patrol.gameObject.activeInHierarchy);
        var player = ui.GetRolePlayer();
        Assert.Equal(Vector3.zero, player.transform.position);
        Assert.Equal(PlayerStates.CrouchIdle, player.currentState);
        Assert.Equal(DataCenter.instance.PlayerArchive.RoleData.TotalData.Hp, player.RoleHp.hp);
        Assert.Equal(new Vector3(-2, 0, 0), Assert.Single(ui.GetRoleMercs()).transform.position);
        GameRun.Do("tick 20");
        var enemy = Enemy();
        Assert.False(enemy.gameObject.activeInHierarchy);
        Assert.NotEqual(new Vector3(-2, 0, 10), patrol.transform.position);
        GameRun.Do("click PanelBattleControl.goFireBtn", "tick 3", "press PanelBattleControl.goFireBtn", "tick 3", "release PanelBattleControl.goFireBtn");
        Assert.True(loader.RoundController.IsPatrolAlarm);
        GameRun.Do("tick 60");
        Assert.True(enemy.gameObject.activeInHierarchy);
        Assert.Equal(new Vector3(0.5f, 0, 15), enemy.transform.position);
        Assert.Equal(enemy.RoleHp.hpTotal, enemy.RoleHp.hp);
        Assert.True(hud.goPanelBattleControl.activeInHierarchy);
        Assert.Equal("3", hud.bulletsGrenadeLabel.text);
        Assert.True(hud.goConvergeFireBtn.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The player's current weapon fires one shot along the ray from its camera to the point.</summary>
    static DamageInfo ShootAt(Vector3 point)
    {
        var weapon = BattleUIController.instance.GetRolePlayer().GetComponent<WeaponControlPlayer>().CurrentWeapon;
        var from = Camera.main.transform.position;
        RaycastHit hit;
        Assert.True(Physics.Raycast(new Ray(from, point - from), out hit, 100f, weapon.GetShotIgnore()));
        return weapon.HitDamage(hit);
    }

    [Theory]
    [InlineData("81102", RoundRoleType.EnemySnipe)]
    [InlineData("81103", RoundRoleType.EnemyGrenade)]
    [InlineData("81206", RoundRoleType.EnemyTank)]
    [InlineData("81207", RoundRoleType.EnemyHelicopter)]
    public void EachLaterLevelFieldsAKindThatFiresAtThePlayerAndDies(string level, RoundRoleType kind)
    {
        var ui = StartBattle(false, level);
        GameRun.Do("tick 30");
        // The patrol and the rifles dead, only the level's other enemies fire.
        HitAll(PathSetType.EnemyRifle);
        // The player stands up to aim: a crouched player is out of their line of fire.
        GameRun.Do("click PanelBattleControl.goFireBtn");
        var enemy = (RoleEnemy)Enemy(3);
        Assert.Equal(kind, enemy.SkinData.RoleType);
        var player = ui.GetRolePlayer();
        int hp = player.RoleHp.hp;
        Assert.True(Engine.RunUntil(() => player.RoleHp.hp < hp, 900));
        // Only a tank turns its head on its body.
        Assert.Equal(kind == RoundRoleType.EnemyTank, enemy.roleHead.transform.localRotation != Quaternion.identity);
        ShootAt(enemy.transform.position + new Vector3(0, 1, 0));
        Assert.True(enemy.RoleHp.hp < enemy.RoleHp.hpTotal);
        Hit(enemy);
        GameRun.Do("tick 90");
        Assert.Equal(BattleGameStates.Win, ui.GameState);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OilDrumHurtsItsNeighboursRoadBlockTakesShotsKilledHostageFails()
    {
        var ui = StartBattle(false, "81102", false);
        // Each role keeps its own path's level: a rifle of level 1 keeps its defence when one of level 50 is born after it.
        ui.GetPathController().GetBattlePathSet(PathSetType.AllExcludePlayer).Paths[2].level = 50;
        Alarm();
        GameRun.Do("tick 60");
        var rifle = DataCenter.instance.GetEnemySkinData(Prefabs.Enemies[0]);
        Assert.Equal(rifle.P1DefOnLevel(1), ((EnemySkinData)Enemy(0).SkinData).EquipP1Def);
        Assert.Equal(rifle.P0HpOnLevel(50), Enemy(2).RoleHp.hpTotal);
        var oilDrum = Object.FindObjectOfType<FixedOilDrum>();
        Assert.Equal(DataCenter.instance.GetDefaultLevelData().HpOilDrum, oilDrum.RoleHp.hpTotal);
        int rifleHp = Enemy(0).RoleHp.hp;
        for (int i = 0; i < 20 && oilDrum != null; i++)
        {
            ShootAt(oilDrum.transform.position + new Vector3(0, 0.5f, 0));
        }
        GameRun.Do("tick 5");
        Assert.True(oilDrum == null);
        Assert.True(Enemy(0).RoleHp.hp < rifleHp);
        var roadBlock = Object.FindObjectOfType<FixedRoadBlock>();
        ShootAt(roadBlock.transform.position + new Vector3(0, 0.5f, 0));
        Assert.True(roadBlock.RoleHp.hp < DataCenter.instance.GetDefaultLevelData().HpRoadBlock);
        var hostage = ui.GetPathController().GetBattlePathSet(PathSetType.Hostage).Paths[0].RoleInPath;
        Assert.Equal(DataCenter.instance.GetEnemySkinData(Prefabs.Hostage).LevelHp1, hostage.RoleHp.hpTotal);
        for (int i = 0; i < 20 && hostage.RoleHp.hp > 0; i++)
        {
            ShootAt(hostage.transform.position + new Vector3(0, 1, 0));
        }
        GameRun.Do("tick 90");
        Assert.Equal(BattleGameStates.Revive, ui.GameState);
        Assert.Equal(BattleFailTypes.KillHostage, ui.panelBattleFail.currentFailType);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RpgSoldiersRocketWarnsAndIsShotDown()
    {
        var ui = StartBattle(false, "81104");
        var player = ui.GetRolePlayer();
        // The patrol and the rifles dead, only the level's other enemies fire.
        HitAll(PathSetType.EnemyRifle);
        GameRun.Do("click PanelBattleControl.goFireBtn");
        var warning = ui.panelBattleControl.rpgWarningTimer.gameObject;
        Assert.True(Engine.RunUntil(() => warning.activeSelf, 300));
        // The rocket is on its way from the soldier to the player: a shot along that line brings it down.
        var rocket = Object.FindObjectsOfType<WeaponBulletPlayer>().Single(b => b.Weapon != null && b.Weapon.WeaponData.IsRpg());
        GameRun.Do("tick 6");
        int hp = player.RoleHp.hp;
        Assert.Contains(GameRun.Do("show"), l => l == "timer UI Root/PanelBattleControl.goPanelBattleControl/PanelBattleControl.rpgWarningTimer");
        ShootAt(rocket.transform.position);
        Assert.DoesNotContain(GameRun.Do("show"), l => l.EndsWith("rpgWarningTimer"));
        GameRun.Do("tick 30");
        Assert.Equal(hp, player.RoleHp.hp);
        // The next one, left alone, hits.
        Assert.True(Engine.RunUntil(() => warning.activeSelf, 300));
        Assert.True(Engine.RunUntil(() => player.RoleHp.hp < hp, 60));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BossLevelWarnsAndPassesOnlyWhenTheBossDies()
    {
        var ui = StartBattle(false, "81105");
        Assert.Equal(CondPassType.KillAllBoss, ui.GetPassController().condPass.condPassType);
        Assert.True(Engine.RunUntil(() => ui.panelBattleControl.bossWarningTimer.gameObject.activeSelf, 60));
        var panel = ui.panelBattleControl.panelBattleEnterBoss;
        var boss = ui.GetPathController().GetBattlePathSet(PathSetType.EnemyBoss).Paths[0].RoleInPath;
        Assert.Equal(DataCenter.instance.GetEnemySkinData(Prefabs.Boss).Name, panel.bossNameLabel.text);
        Assert.Equal("等级1", panel.bossLevelLabel.text);
        Assert.Equal(boss.RoleHp.hpTotal.ToString(), panel.bossHpLabel.text);
        HitAll(PathSetType.EnemyRifle);
        HitAll(PathSetType.EnemyVip);
        GameRun.Do("tick 90");
        Assert.Equal(BattleGameStates.Normal, ui.GameState);
        Hit(boss);
        GameRun.Do("tick 90");
        Assert.Equal(BattleGameStates.Win, ui.GameState);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void VipReachingTheEndOfItsPathFailsTheLevel()
    {
        var ui = StartBattle(false, "81105");
        var vip = Enemy(3);
        Assert.Equal(RoundRoleType.EnemyVip, vip.SkinData.RoleType);
        // It waits 20 s at its second point; the level fails once it gets to its last.
        GameRun.Do("tick 300");
        Assert.Equal(BattleGameStates.Normal, ui.GameState);
        Assert.Equal(new Vector3(-2.5f, 0, 20), vip.transform.position);
        Assert.True(Engine.RunUntil(() => ui.GameState != BattleGameStates.Normal, 900));
        Assert.Equal(BattleGameStates.Revive, ui.GameState);
        Assert.Equal(BattleFailTypes.VipGone, ui.panelBattleFail.currentFailType);
        Assert.Equal(new Vector3(-2.5f, 0, 18), vip.transform.position);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void KillsPayCoinsComboAndEndInBulletTime()
    {
        // The gun alone, from the patrol phase: the patrol, then the rifles that the alarm brings, are in the line of fire.
        var ui = StartBattle(false, alarm: false);
        var pa = DataCenter.instance.PlayerArchive;
        int coin = pa.Coin;
        // Each kill's body (and head box) stays 2 s in the line of fire; then the next is shot. The look pad is
        // pulled down against the recoil between bursts.
        for (int i = 0; i < 12 && ui.GameState == BattleGameStates.Normal; i++)
        {
            GameRun.Do("click PanelBattleControl.goCrouchBtn", "tick 3", "click PanelBattleControl.goFireBtn", "tick 3");
            if (ui.GameState != BattleGameStates.Normal)
            {
                break;
            }
            GameRun.Do("press PanelBattleControl.goFireBtn");
            Engine.RunUntil(() => ui.GameState != BattleGameStates.Normal, 90);
            GameRun.Do("drag PanelBattleControl.lookTouchPad 0 -20");
        }
        var pass = ui.GetPassController();
        Assert.Equal(4, pass.TotalNormalKill);
        Assert.InRange(pass.TotalHeadKill, 1, 4); // the spread may drop a shot to the body
        Assert.InRange(pass.TotalComboKill, 3, 4);
        Assert.Equal(coin + 4 * DataCenter.instance.GetEnemySkinData("75001").DropCoin, pa.Coin);
        Assert.Equal(BattleGameStates.BulletTime, ui.GameState);
        Assert.Equal(CameraSwitchTypes.BulletTimeCamera, CameraManager.instance.CurrentCamera);
        Assert.True(Time.timeScale < 1f);
        Engine.RunUntil(() => ui.GameState == BattleGameStates.Win, 1200);
        Assert.Equal(BattleGameStates.Win, ui.GameState);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FlippingACardGrantsOneRewardAndOpenAllNeedsPay()
    {
        var ui = StartBattle();
        var pa = DataCenter.instance.PlayerArchive;
        HitAll();
        GameRun.Do("tick 90");
        var cards = ui.panelBattleWin.chooseCard;
        Assert.True(cards.gameObject.activeInHierarchy);
        GameRun.Do("click PanelChooseCard.cardItems7", "tick 2");
        Assert.True(cards.goChooseErrorTip.activeSelf);
        Assert.Null(cards.cardItems[7].CardData);
        int coin = pa.Coin;
        GameRun.Do("click PanelChooseCard.cardItems0", "tick 40");
        var reward = cards.cardItems[0].CardData;
        Assert.NotNull(reward);
        Assert.True(cards.cardItems[0].goAwardDraw.activeSelf);
        Assert.All(cards.cardItems.Skip(1), c => Assert.NotNull(c.CardData));
        // Open-all (pay 2008) opens every card and grants its coins only when paid; a test's own paid answer reaches the grant.
        int afterPick = pa.Coin;
        try
        {
            Android.AtomAppDevice.AnswerPaid = true;
            GameRun.Do("click PanelChooseCard.goOkNormal", "tick 5");
        }
        finally
        {
            Android.AtomAppDevice.AnswerPaid = false;
        }
        Assert.True(pa.Coin >= afterPick + DataCenter.instance.GetPayData("2008").Amount1);
        Assert.All(cards.cardItems.Take(7), c => Assert.True(c.goAwardDraw.activeSelf));
        Assert.True(ui.confirmDialog.gameObject.activeSelf);
        Assert.True(ui.panelBattleWin.goPanelBattleWin.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DungeonRoundsAdvanceInPlaceAndPayTheClearedRounds()
    {
        var pa = ToMainAtLevel(DataCenter.endlessUnlockLevel);
        pa.MercSeqID1 = "5";
        GameRun.Do("click PanelMain.dungeonBtn", "tick 3", "click PanelDungeonSelect.goNewBtn", "tick 3", "click PanelPreBattle.startBtn", "tick 2",
            "click PowerLackDialog.goForceStartBtn", "tick 10");
        var ui = BattleUIController.instance;
        Assert.Equal(BattleGameModes.Dungeon, DataCenter.instance.GameMode);
        Assert.Equal("85101", ui.GetRoundController().levelData.ID);
        var player = ui.GetRolePlayer();
        Alarm();
        HitAll();
        GameRun.Do("tick 2");
        var dungeon = pa.GetDungeonArchive();
        Assert.Equal(2, dungeon.LastRound);
        Assert.Equal(2, dungeon.BestRound);
        Assert.True(ui.panelBattleControl.roundWarningTimer.gameObject.activeSelf);
        Engine.RunUntil(() => ui.GetRoundController().levelData.ID == "85102", 300);
        Assert.Equal("85102", ui.GetRoundController().levelData.ID);
        Assert.Same(player, ui.GetRolePlayer());
        Alarm();
        // The merc of the first round stands on the new round's merc path.
        Assert.Same(ui.GetPathController().GetBattlePathSet(PathSetType.Merc)?.Paths[0], Assert.Single(ui.GetRoleMercs()).RoleNav.RolePath);
        GameRun.Do("tick 10");
        Assert.True(Enemy().gameObject.activeInHierarchy);
        int diamond = pa.Diamond;
        KillPlayer();
        GameRun.Do("click PanelBattleRevive.goCloseBtn", "tick 2");
        Assert.True(ui.panelBattleDungeonOver.goPanelBattleDungeonOver.activeSelf);
        Assert.Equal(diamond + DataCenter.instance.GetDungeonRewardList(dungeon.ID).ItemDatas[0].AItem1Amount, pa.Diamond);
        GameRun.Do("click PanelBattleDungeonOver.goOkBtn", "tick 10");
        Assert.Equal(Scenes.Entry, SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void UnchartedEndsOnTimeAndPaysTheBoxScore()
    {
        var pa = ToMainAtLevel(DataCenter.unchartedUnlockLevel);
        GameRun.Do("click PanelMain.goUnchartedBtn", "tick 3", "click PanelUncharted.goStartBtn", "tick 10");
        var ui = BattleUIController.instance;
        Assert.Equal(BattleGameModes.Uncharted, DataCenter.instance.GameMode);
        Assert.False(ui.panelBattleControl.goGrenadeBtn.activeSelf);
        Assert.False(ui.panelBattleControl.goAidBtn.activeSelf);
        Assert.True(ui.GetRolePlayer().GetComponent<WeaponControlPlayer>().IsUsingTutorialWeapon());
        int coin = pa.Coin, diamond = pa.Diamond;
        Hit(Enemy(0));
        Hit(Enemy(1));
        Assert.True(Engine.RunUntil(() => ui.GameState == BattleGameStates.Fail, 6000));
        Assert.True(ui.panelBattleUnchartedOver.goPanelBattleUnchartedOver.activeSelf);
        Assert.Equal(coin + 100 / 5, pa.Coin);
        Assert.Equal(diamond + 100 / 40, pa.Diamond);
        GameRun.Do("click PanelBattleUnchartedOver.goOkBtn", "tick 10");
        Assert.Equal(Scenes.Entry, SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GoldWeaponPosterEndsUnpaid()
    {
        var ui = StartBattle();
        var pa = DataCenter.instance.PlayerArchive;
        Assert.False(ui.panelBattleControl.goGoldWeaponBuyBtn.activeSelf);
        GameRun.Do("click PanelBattleControl.goTutorialGunBtn", "tick 2");
        Assert.True(ui.panelBattleControl.goGoldWeaponBuyBtn.activeSelf);
        int diamond = pa.Diamond;
        GameRun.Do("click PanelBattleControl.goGoldWeaponBuyBtn", "tick 3");
        Assert.NotNull(Commands.Find("SmartPosterItem.goOkNormal"));
        GameRun.Do("click SmartPosterItem.goOkNormal", "tick 5");
        Assert.Equal(diamond, pa.Diamond);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HitPartAndDamageTypeScaleTheDamage()
    {
        // No merc: its fire would wear the enemy down between the hits measured here.
        var ui = StartBattle(false);
        GameRun.Do("tick 60");
        var enemy = (RoleEnemy)Enemy();
        var weapon = ui.GetRolePlayer().GetComponent<WeaponControlPlayer>().CurrentWeapon;
        RaycastHit hit;
        Assert.True(Physics.Raycast(new Ray(new Vector3(0.5f, 1.9f, 0), Vector3.forward), out hit, 100f, weapon.GetShotIgnore()));
        Assert.Equal(DamageTypes.DamageHead, weapon.HitDamage(hit).DamageType);
        Assert.True(Physics.Raycast(new Ray(new Vector3(0.5f, 0.5f, 0), Vector3.forward), out hit, 100f, weapon.GetShotIgnore()));
        Assert.Contains(weapon.HitDamage(hit).DamageType, new[] { DamageTypes.DamageBody, DamageTypes.DamageCritical });
        // Without a weapon no armour applies: a head hit counts 5 times, a critical twice, body and blast once.
        foreach (var (type, real) in new[] { (DamageTypes.DamageHead, 50), (DamageTypes.DamageCritical, 20), (DamageTypes.DamageBody, 10), (DamageTypes.DamageExplode, 10) })
        {
            var damage = new DamageInfo { TotalAttack = 10, DamageType = type };
            enemy.RoleHp.TakeDamage(damage);
            Assert.Equal(real, damage.RealDamage);
        }
        // The player loses at least 1 hp a hit, and none while invincible after a birth.
        GameRun.Do("tick 160");
        var player = ui.GetRolePlayer();
        int hp = player.RoleHp.hp;
        player.RoleHp.TakeDamage(new DamageInfo { TotalAttack = 0 });
        Assert.Equal(hp - 1, player.RoleHp.hp);
        player.RoleHp.EnterInvincible(1f);
        Hit(player, 500);
        Assert.Equal(hp - 1, player.RoleHp.hp);
    }

    [Fact]
    public void PassAndStarConditionsFromLevelData()
    {
        GameRun.Start();
        GameRun.Do("tick 30");
        var level = DataCenter.instance.GetLevelData("81103");
        var pass = level.ParseCondPass();
        Assert.Equal(CondPassType.KillAllEnemy, pass.condPassType);
        Assert.False(pass.DetermineCond());
        pass.IsCompleted = true;
        Assert.True(pass.DetermineCond());
        var combo = level.ParseCondStar2();
        Assert.Equal(CondStarType.ComboKill, combo.condStarType);
        combo.KilledCount = combo.killCount - 1;
        Assert.False(combo.DetermineCond());
        combo.KilledCount = combo.killCount;
        Assert.True(combo.DetermineCond());
        var timer = level.ParseCondStar3();
        Assert.Equal(CondStarType.Timer, timer.condStarType);
        timer.TimedCount = timer.timeCount;
        Assert.True(timer.DetermineCond());
        timer.TimedCount = timer.timeCount + 0.1f;
        Assert.False(timer.DetermineCond());
        var kills = new CondPass { condPassType = CondPassType.KillNSpecailEnemy, killCount = 3 };
        kills.KillRole(RoundRoleType.EnemyRifle, 2);
        Assert.False(kills.DetermineCond());
        kills.KillRole(RoundRoleType.EnemyRifle, 3);
        Assert.True(kills.DetermineCond());
        kills.IsKillSpecial = true;
        kills.killType = RoundRoleType.EnemyBoss;
        kills.Reset();
        kills.KillRole(RoundRoleType.EnemyRifle, 5);
        Assert.False(kills.DetermineCond());
    }

    [Fact]
    public void ReviveTokensCostOneThreeFiveSevenNineThenUnpaidBuyFails()
    {
        var ui = StartBattle();
        var pa = DataCenter.instance.PlayerArchive;
        DataCenter.instance.AddGoods("62002", 33, GoodsReasons.CostCashRevive);
        foreach (int cost in new[] { 1, 3, 5, 7, 9, 9 })
        {
            int tokens = pa.Revive;
            KillPlayer();
            Assert.Equal(cost.ToString(), ui.panelBattleRevive.reviveCostLabel.text);
            GameRun.Do("click PanelBattleRevive.goOkBtnFree", "tick 2");
            Assert.Equal(tokens - cost, pa.Revive);
            Assert.Equal(BattleGameStates.Normal, ui.GameState);
        }
        Assert.Equal(0, pa.Revive);
        // Without tokens the buy dialog (pay 2009) ends unpaid: the fail panel, then back to the entry scene.
        KillPlayer();
        Assert.True(ui.panelBattleRevive.goChargeReviveBtnPanel.activeSelf);
        GameRun.Do("click PanelBattleRevive.goOkBtnCharge", "tick 2", "click ConfirmDialog.goOkBtn", "tick 5");
        Assert.Equal(BattleGameStates.Fail, ui.GameState);
        Assert.True(ui.panelBattleFail.goPanelBattleFail.activeSelf);
        GameRun.Do("click PanelBattleFail.goFailOkBtn", "tick 10");
        Assert.Equal(Scenes.Entry, SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DungeonFullClearPaysAndRestartsButAStartRoundFailPaysNothing()
    {
        var pa = ToMainAtLevel(DataCenter.endlessUnlockLevel);
        var dungeon = pa.GetDungeonArchive();
        dungeon.LastRound = dungeon.BestRound = 5;
        int diamond = pa.Diamond;
        GameRun.Do("click PanelMain.dungeonBtn", "tick 3", "click PanelDungeonSelect.goContinueBtn", "tick 3", "click PanelPreBattle.startBtn", "tick 2",
            "click PowerLackDialog.goForceStartBtn", "tick 10");
        var ui = BattleUIController.instance;
        Assert.Equal("85105", ui.GetRoundController().levelData.ID);
        Assert.Equal(diamond - 10, pa.Diamond);
        Alarm();
        HitAll();
        // The boss and the VIP drop their diamonds as they die; the full clear pays its reward on top.
        diamond = pa.Diamond;
        Assert.True(DataCenter.dungeronPassed);
        Assert.True(Engine.RunUntil(() => ui.panelBattleDungeonOver.goPanelBattleDungeonOver.activeSelf, 120));
        var last = DataCenter.instance.GetDungeonRewardList(dungeon.ID).ItemDatas.Last();
        Assert.Equal(diamond + last.AItem1Amount, pa.Diamond);
        Assert.Equal(1, dungeon.PassedTimes);
        Assert.Equal(5, dungeon.DrawMaxRound);
        Assert.Equal(1, DataCenter.instance.GetDefaultDungeonData().dataKey.Round);
        GameRun.Do("click PanelBattleDungeonOver.goOkBtn", "tick 10", "click PanelDungeonSelect.goNewBtn", "tick 3", "click PanelPreBattle.startBtn", "tick 2",
            "click PowerLackDialog.goForceStartBtn", "tick 10");
        ui = BattleUIController.instance;
        Assert.Equal("85101", ui.GetRoundController().levelData.ID);
        diamond = pa.Diamond;
        KillPlayer();
        GameRun.Do("click PanelBattleRevive.goCloseBtn", "tick 2");
        Assert.True(ui.panelBattleDungeonOver.goPanelBattleDungeonOver.activeSelf);
        Assert.Equal(diamond, pa.Diamond);
        Assert.Empty(Engine.Exceptions);
    }
}
