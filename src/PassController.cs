/*
 * Tracks kill, headshot, combo, prop-use and damage statistics during a battle, and uses them to
 * decide whether a level is lost, passed, and with how many stars. OnRoleKilled is the per-kill
 * entry point: it updates the counters, checks failure (player or hostage death) before the pass
 * condition, and on a pass dispatches by game mode to a round-over routine. Several of those
 * routines play a bullet-time replay whose timeout callback shows the result panel.
 * UpdateCondStars runs every frame from Update: it refreshes each star condition from the
 * counters, recomputes PassStar and raises OnCondChanged. ParseLevelData loads a level's pass and
 * star conditions, while prop usage arrives through DataCenter's OnBattleUIChanged event,
 * subscribed in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassController : MonoBehaviour
{
    public delegate void CondChangeDelegate();

    /// <summary>
    /// Invoked through ChangePassCond at the end of every UpdateCondStars call, so listeners are
    /// notified once per frame rather than only when a value actually changes.
    /// </summary>
    public CondChangeDelegate OnCondChanged;

    /// <summary>
    /// Replaced wholesale by ParseLevelData; the default instance is only used until a level is
    /// parsed.
    /// </summary>
    public CondPass condPass = new CondPass();
    /// <summary>
    /// ParseLevelData fills this with exactly two entries (star 2 then star 3); the first star is
    /// implied by passing at all.
    /// </summary>
    public List<CondStar> condStars = new List<CondStar>();

    /// <summary>
    /// Counts enemy kills only, because AddKillCount returns early for non-enemy role types.
    /// </summary>
    private int totalNormalKill = 0;
    /// <summary>
    /// Holds the highest combo count seen so far, not a sum of combos.
    /// </summary>
    private int totalComboKill = 0;
    /// <summary>
    /// Counts enemy kills whose damage type was a headshot.
    /// </summary>
    private int totalHeadKill = 0;

    /// <summary>
    /// Per-role-type counterparts of the totals; unlike the totals, these stores count kills of
    /// every role type, enemies or not.
    /// </summary>
    Dictionary<RoundRoleType, int> normalKillStore = new Dictionary<RoundRoleType, int>();
    Dictionary<RoundRoleType, int> comboKillStore = new Dictionary<RoundRoleType, int>();
    Dictionary<RoundRoleType, int> headKillStore = new Dictionary<RoundRoleType, int>();

    /// <summary>
    /// Kill counts keyed by skin ID, for every role killed regardless of type.
    /// </summary>
    Dictionary<string, int> killDetail = new Dictionary<string, int>();
    Dictionary<string, int> propUseDetail = new Dictionary<string, int>();

    /// <summary>
    /// Built lazily by the first AtkStatistic call with five slots: index 0 for the player and
    /// indices 1–4 for mercenary archives 1–4.
    /// </summary>
    List<AtkStatisticData> atkStatisticDatas = new List<AtkStatisticData>();

    /// <summary>
    /// Base star for passing; UpdateCondStars resets it to 1 and adds one for each star condition
    /// that is met.
    /// </summary>
    int passStar = 1;

    #region Property
    public Dictionary<string,int> KillDetail
    {
        get { return killDetail; }
    }

    public int TotalNormalKill
    {
        get { return totalNormalKill; }
        set { totalNormalKill = value; }
    }

    public int TotalComboKill
    {
        get { return totalComboKill; }
        set { totalComboKill = value; }
    }

    public int TotalHeadKill
    {
        get { return totalHeadKill; }
        set { totalHeadKill = value; }
    }

    public Dictionary<string, int> PropUseDetail
    {
        get { return propUseDetail; }
    }

    public List<AtkStatisticData> AtkStatisticDatas
    {
        get { return atkStatisticDatas; }
    }

    public int PassStar
    {
        get { return passStar; }
        set { passStar = value; }
    }

    #endregion

    #region Event
    void Start()
    {
        DataCenter.instance.OnBattleUIChanged += OnBattleUIChanged;
    }

	void Update () {
        UpdateCondStars();
	}

    void OnDestroy()
    {
        DataCenter.instance.OnBattleUIChanged -= OnBattleUIChanged;
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Each helper reads the same kill info independently, so their order does not affect the
    /// result.
    /// </summary>
    private void UpdateKill(RoleKillInfo roleKillInfo)
    {
        AddKillCount(roleKillInfo);
        AddKillDetail(roleKillInfo);

        AddNormalKill(roleKillInfo);
        AddComboKill(roleKillInfo);
        AddHeadKill(roleKillInfo);
    }

    private void AddKillCount(RoleKillInfo roleKillInfo)
    {
        DamageInfo damageInfo = roleKillInfo.RoleDamage;
        RoundRoleType roleType = roleKillInfo.RoleInfo.SkinData.RoleType;

        if (!RoleData.IsEnemy(roleType))
            return;

        totalNormalKill++;

        // Keeps a running maximum: combos of 3 and then 2 leave the total at 3.
        if (damageInfo.IsComboKill)
        {
            if (totalComboKill < damageInfo.ComboKillCount)
            {
                totalComboKill = damageInfo.ComboKillCount;
            }
        }

        // Only headshots change a counter here; the other listed damage types deliberately fall
        // through without counting.
        switch (damageInfo.DamageType)
        {
            case DamageTypes.DamageHead:
                {
                    totalHeadKill++;
                }
                break;
            case DamageTypes.Identity:
            case DamageTypes.DamageBody:
            case DamageTypes.DamageExplode:
            case DamageTypes.DamageCritical:
            case DamageTypes.DamageSkillAtk:
                break;
        }
    }

    private void AddKillDetail(RoleKillInfo roleKillInfo)
    {
        string roleID = roleKillInfo.RoleInfo.SkinData.ID;
        int killCount = 0;
        // TryGetValue leaves killCount at 0 for an unseen ID, so the first kill of a skin stores
        // 1.
        killDetail.TryGetValue(roleID,out killCount);
        killCount++;

        killDetail[roleID] = killCount;
    }

    /// <summary>
    /// Returns 0 for an ID that has never been killed.
    /// </summary>
    public int GetKillDetail(string roleID)
    {
        int killCount = 0;
        killDetail.TryGetValue(roleID, out killCount);
        return killCount;
    }

    #region CondKill

    /// <summary>
    /// No enemy check here, so a kill of any role type is counted under its own type.
    /// </summary>
    private void AddNormalKill(RoleKillInfo roleKillInfo)
    {
        RoundRoleType roleType = roleKillInfo.RoleInfo.SkinData.RoleType;
        int count = GetNormalKill(roleType);
        count++;
        normalKillStore[roleType] = count;
    }

    private int GetNormalKill(RoundRoleType roleType)
    {
        int count = 0;
        normalKillStore.TryGetValue(roleType, out count);
        return count;
    }

    /// <summary>
    /// Stores a per-type maximum in the same way as totalComboKill: a combo of 4 followed by one of
    /// 2 leaves 4.
    /// </summary>
    private void AddComboKill(RoleKillInfo roleKillInfo)
    {
        RoundRoleType roleType = roleKillInfo.RoleInfo.SkinData.RoleType;
        DamageInfo damageInfo = roleKillInfo.RoleDamage;
        if (damageInfo.IsComboKill)
        {
            int count = GetComboKill(roleType);
            if (count < damageInfo.ComboKillCount)
            {
                comboKillStore[roleType] = damageInfo.ComboKillCount;
            }
        }
    }

    private int GetComboKill(RoundRoleType roleType)
    {
        int count = 0;
        comboKillStore.TryGetValue(roleType, out count);
        return count;
    }

    private void AddHeadKill(RoleKillInfo roleKillInfo)
    {
        RoundRoleType roleType = roleKillInfo.RoleInfo.SkinData.RoleType;
        DamageInfo damageInfo = roleKillInfo.RoleDamage;
        switch (damageInfo.DamageType)
        {
            case DamageTypes.DamageHead:
                {
                    int count = GetHeadKill(roleType);
                    count++;
                    headKillStore[roleType] = count;
                }
                break;
            case DamageTypes.Identity:
            case DamageTypes.DamageBody:
            case DamageTypes.DamageExplode:
            case DamageTypes.DamageCritical:
            case DamageTypes.DamageSkillAtk:
                break;
        }
    }

    private int GetHeadKill(RoundRoleType roleType)
    {
        int count = 0;
        headKillStore.TryGetValue(roleType, out count);
        return count;
    }

    #endregion

    #region Prop

    /// <summary>
    /// Adds the reported amount rather than 1; with an existing count of 1 and an amount of 2, the
    /// stored count becomes 3.
    /// </summary>
    private void AddPropUsedCount(string propID, int amount)
    {
        
        int count = GetPropUsedCount(propID);
        count += amount;
        PropUseDetail[propID] = count;
    }

    private int GetPropUsedCount(string propID)
    {
        int count = 0;
        PropUseDetail.TryGetValue(propID,out count);
        return count;
    }

    #endregion

    #endregion

    #region Public

    /// <summary>
    /// Damage is credited by slot index, so the lazy fill below must add the player first and then
    /// archives 1–4 in order. When the owner chain is incomplete, the damage is dropped after the
    /// fill.
    /// </summary>
    public void AtkStatistic(DamageInfo damageInfo)
    {
        if (atkStatisticDatas.Count == 0)
        {
            FillPlayerAtkData();
            FillMercAtkData(DataCenter.instance.GetMercArchive1());
            FillMercAtkData(DataCenter.instance.GetMercArchive2());
            FillMercAtkData(DataCenter.instance.GetMercArchive3());
            FillMercAtkData(DataCenter.instance.GetMercArchive4());
        }

        if (damageInfo.Weapon == null 
            || damageInfo.Weapon.WeaponController == null 
            || damageInfo.Weapon.WeaponController.WeaponOwner == null 
            || damageInfo.Weapon.WeaponController.WeaponOwner.SkinData == null)
            return;

        int index = 0;
        RoleSkinData roleSkinData = damageInfo.Weapon.WeaponController.WeaponOwner.SkinData;
        if (RoleData.IsPlayer(roleSkinData.RoleType))
        {
            index = 0;
        }
        else
        {
            MercSkinData mSkin = roleSkinData as MercSkinData;
            // Archives are matched with == against each DataCenter archive; if none matches, index
            // stays 0 and the damage goes to the player's slot. A mercenary from archive 3, for
            // example, adds to atkStatisticDatas[3].
            if (mSkin.MercArchive == DataCenter.instance.GetMercArchive1())
            {
                index = 1;
            }
            else if (mSkin.MercArchive == DataCenter.instance.GetMercArchive2())
            {
                index = 2;
            }
            else if (mSkin.MercArchive == DataCenter.instance.GetMercArchive3())
            {
                index = 3;
            }
            else if (mSkin.MercArchive == DataCenter.instance.GetMercArchive4())
            {
                index = 4;
            }
        }

        atkStatisticDatas[index].Atk += damageInfo.RealDamage;
    }

    private void FillPlayerAtkData()
    {
        AtkStatisticData data1 = new AtkStatisticData();
        data1.Icon = DataCenter.instance.GetDefaultPlayerSkinData().Sprite;
        atkStatisticDatas.Add(data1);
    }

    /// <summary>
    /// An entry is added even for a null archive, left without an icon, so that the indices used by
    /// AtkStatistic stay aligned.
    /// </summary>
    private void FillMercAtkData(MercDataArchive mercArchiveData)
    {
        AtkStatisticData data = new AtkStatisticData();
        if (mercArchiveData != null)
        {
            MercData mercData = DataCenter.instance.GetMercData(mercArchiveData,true);
            data.Icon = mercData.Icon;
        }

        atkStatisticDatas.Add(data);
    }

    public void OnRoleKilled(RoleKillInfo roleKillInfo)
    {
        //更新击杀数据
        UpdateKill(roleKillInfo);

        //检测是否导致过关·失败 先检测失败
        if (CheckFail(roleKillInfo))
        {
            //若输掉了比赛 就不用检测过关
            return;
        }

        //检测过关
        CheckPass(roleKillInfo);
    }

    /// <summary>
    /// A player death opens the revive panel immediately. A hostage death instead plays bullet time
    /// and routes both cameras' timeouts to OnKillShowDoneFail, so the failure panel waits for the
    /// replay. Any other role type returns false.
    /// </summary>
    private bool CheckFail(RoleKillInfo roleKillInfo)
    {
        bool loss = false;
        RoundRoleType roleType = roleKillInfo.RoleInfo.SkinData.RoleType;
        switch (roleType)
        {
            case RoundRoleType.Player:
                {
                    //game over
                    loss = true;
                    BattleUIController.instance.ShowRevivePanel(BattleFailTypes.PlayerDeath);
                }
                break;
            case RoundRoleType.Hostage:
                {
                    loss = true;
                    BattleUIController.instance.ShowBulletTime(roleKillInfo);
                    CameraManager.instance.killCamera.OnTimeOut = OnKillShowDoneFail;
                    CameraManager.instance.bulletTimeCamera.OnTimeOut = OnKillShowDoneFail;
                }
                break;
        }
        return loss;
    }

    /// <summary>
    /// The kill-all modes complete when the path controller reports the group cleared. The count
    /// mode copies a kill count into condPass, and DetermineCond then decides the pass. The
    /// IsTestBulletTime setting forces a pass regardless of the condition.
    /// </summary>
    private bool CheckPass(RoleKillInfo roleKillInfo)
    {
        bool pass = false;
        RoundRoleType roleType = roleKillInfo.RoleInfo.SkinData.RoleType;

        PathController pathController = BattleUIController.instance.GetPathController();
        switch (condPass.condPassType)
        {
            case CondPassType.KillAllEnemy:
                {
                    if (pathController.IsEnemyClear())
                    {
                        condPass.IsCompleted = true;
                    }
                }
                break;
            case CondPassType.KillAllBoss:
                {
                    if (pathController.IsBossClear())
                    {
                        condPass.IsCompleted = true;
                    }
                    
                }break;
            case CondPassType.KillNSpecailEnemy:
                {
                    // With IsKillSpecial set, only a kill of condPass.killType refreshes
                    // KilledCount from that type's store; killing another type leaves it
                    // unchanged. Otherwise the enemy-only total is used.
                    if (condPass.IsKillSpecial)
                    {
                        if (condPass.killType == roleType)
                        {
                            condPass.KilledCount = GetNormalKill(roleType);
                        }
                    }
                    else
                    {
                        condPass.KilledCount = totalNormalKill;
                    }
                }break;
        }

        if (GlobalSetting.Instance.IsTestBulletTime ||
            condPass.DetermineCond())
        {
            //显示过关
            pass = true;
            RoundOver(roleKillInfo);
        }

        return pass;
    }

    /// <summary>
    /// Game modes other than the three listed end the round without any action.
    /// </summary>
    private void RoundOver(RoleKillInfo roleKillInfo)
    {
        switch (DataCenter.instance.GameMode)
        {
            case BattleGameModes.Normal:
                RoundOverNormal(roleKillInfo);
                break;
            case BattleGameModes.Dungeon:
                RoundOverDungeon(roleKillInfo);
                break;
            case BattleGameModes.Uncharted:
                RoundOverUncharted(roleKillInfo);
                break;
        }
    }

    private void RoundOverNormal(RoleKillInfo roleKillInfo)
    {
        // Recomputes stars first so that PassLevel records the rating as of the final kill.
        UpdateCondStars();
        Debug.Log("玩家 " + PassStar + " 星过关！");
        DataCenter.instance.PlayerArchive.PassLevel(PassStar);
        RoundPassCamera(roleKillInfo);
    }

    private void RoundOverDungeon(RoleKillInfo roleKillInfo)
    {
        LevelLoader levelLoader = BattleUIController.instance.GetLevelLoader();
        levelLoader.DungeonNextLevel();

        // The win replay is shown only if DataCenter.dungeronPassed is set once DungeonNextLevel
        // has run; otherwise nothing further happens here.
        if (DataCenter.dungeronPassed)
        {
            RoundPassCamera(roleKillInfo);
        }
    }

    /// <summary>
    /// In this mode meeting the pass condition only logs a message, with no win panel or replay.
    /// </summary>
    private void RoundOverUncharted(RoleKillInfo roleKillInfo)
    {
        Debug.Log("秘境探险无法成功过关！");
    }

    private void RoundPassCamera(RoleKillInfo roleKillInfo)
    {
        BattleUIController.instance.ShowBulletTime(roleKillInfo);
        // Both cameras get the same callback, so the win panel follows the replay whichever of
        // them raises its timeout.
        CameraManager.instance.killCamera.OnTimeOut = OnKillShowDoneWin;
        CameraManager.instance.bulletTimeCamera.OnTimeOut = OnKillShowDoneWin;
    }

    /// <summary>
    /// Only calls Reset on the pass condition and on each star; the kill, prop and damage counters
    /// held in this class are not cleared here.
    /// </summary>
    public void Reset()
    {
        Debug.Log("重置过关条件+");
        condPass.Reset();
        for (int i = 0; i < condStars.Count; i++)
        {
            CondStar cond = condStars[i];
            cond.Reset();
        }
        Debug.Log("重置过关条件-");
    }

    private void OnKillShowDoneWin()
    {
        BattleUIController.instance.ShowWinPanel();
    }

    private void OnKillShowDoneFail()
    {
        // Switches back to the player camera before the revive panel opens, with the hostage kill
        // as the failure reason.
        CameraManager.instance.SwitchCamera(CameraSwitchTypes.PlayerCamera);
        BattleUIController.instance.ShowRevivePanel(BattleFailTypes.KillHostage);
    }

    /// <summary>
    /// Because PassStar restarts at 1, the result is 1 plus the number of met conditions: with two
    /// stars and both met it is 3.
    /// </summary>
    public void UpdateCondStars()
    {
        PassStar = 1;
        for (int i = 0; i < condStars.Count; i++)
        {
            CondStar cond = condStars[i];
            switch (cond.condStarType)
            {
                case CondStarType.ComboKill:
                    {
                        int count = 0;
                        // Whether the per-type store or the global total is read depends on
                        // condPass.IsKillSpecial, not on the star itself; the star's killType only
                        // picks which store entry is read.
                        if (condPass.IsKillSpecial)
                        {
                            count = GetComboKill(cond.killType);
                        }
                        else
                        {
                            count = totalComboKill;
                        }
                        cond.KilledCount = count;
                    }
                    break;
                case CondStarType.NormalKill:
                    {
                        int count = 0;
                        if (condPass.IsKillSpecial)
                        {
                            count = GetNormalKill(cond.killType);
                        }
                        else
                        {
                            count = totalNormalKill;
                        }
                        cond.KilledCount = count;
                    }
                    break;
                case CondStarType.HeadKill:
                    {
                        int count = 0;
                        if (condPass.IsKillSpecial)
                        {
                            count = GetHeadKill(cond.killType);
                        }
                        else
                        {
                            count = totalHeadKill;
                        }
                        cond.KilledCount = count;
                    }
                    break;
                case CondStarType.Timer:
                    {
                        cond.TimedCount = BattleUIController.instance.panelBattleControl.PassedTime();
                    }
                    break;
                case CondStarType.HpPercent:
                    {
                        // Scales the progress bar value by 100 before DetermineCond compares it.
                        cond.HpPercentedCount = BattleUIController.instance.panelBattleControl.hpProgressBar.value * 100;
                    }
                    break;
                case CondStarType.PropUse:
                    {
                        cond.PropUsedCount = GetPropUsedCount(cond.propID);
                    }break;
            }

            if(cond.DetermineCond())
            {
                PassStar++;
            }
        }

        // This setting overrides the computed rating before listeners are notified.
        if (GlobalSetting.Instance.IsForceFullStar)
        {
            PassStar = 3;
        }
        ChangePassCond();
    }

    #endregion

    #region Private

    public void ParseLevelData(LevelData levelData)
    {
        // Replaces the current pass condition, then clears the star list and adds star 2 and then
        // star 3, which fixes their order in condStars.
        this.condPass = levelData.ParseCondPass();

        condStars.Clear();
        CondStar condstar2 = levelData.ParseCondStar2();
        condStars.Add(condstar2);

        CondStar condstar3 = levelData.ParseCondStar3();
        condStars.Add(condstar3);
    }

    private void ChangePassCond()
    {
        if (OnCondChanged != null)
        {
            OnCondChanged();
        }
    }

    private void OnBattleUIChanged(BattleUIChanges change, BattleUIChangeReason reason, int amount)
    {
        // Only costs count as prop use; changes made for any other reason are ignored.
        if (reason != BattleUIChangeReason.Cost)
            return;

        string propKey = string.Empty;

        // Each listed change is mapped to a fixed prop ID key. Other changes leave the key empty
        // and return without recording anything.
        switch (change)
        {
            case BattleUIChanges.RpgChange:
                propKey = "61002";
                break;
            case BattleUIChanges.GrenadeChange:
                propKey = "61001";
                break;
            case BattleUIChanges.AidChange:
                propKey = "62001";
                break;
            case BattleUIChanges.ReviveChange:
                propKey = "62002";
                break;
        }

        if (string.IsNullOrEmpty(propKey))
            return;

        AddPropUsedCount(propKey,amount);
    }

    #endregion
}
