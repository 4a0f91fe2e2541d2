/*
 * Gathers this level's role paths, sorts them into typed sets and answers queries about which
 * roles are alive or cleared. Awake links each batch's enemy paths back to their batch. Start
 * finds the patrol and battle enemy paths under named child transforms and files each path under
 * several PathSetType keys. It then creates or reuses the player and mercenaries, binds them to
 * their paths and tells the RoundController whether to begin in patrol or alarm mode. Kill events
 * reach OnRoleKilled, which records cleared paths in parallel "clear" dictionaries; IsEnemyClear
 * and IsBossClear compare those counts with the full sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathController : MonoBehaviour
{
    public PathVersions pathVersions = PathVersions.PathVersion2;
    /// <summary>
    /// Batches assigned in the Inspector. LoadBatchPath links every enemy path in them to its
    /// batch, and ResetBatchs calls Reset on each one.
    /// </summary>
    public List<BattlePathBatch> navBatchs = new List<BattlePathBatch>();

    /// <summary>
    /// Each PathSetType key maps to one set, and one path can sit in several sets. For example, an
    /// EnemyBoss battle path is added under AllExcludePlayer, EnemyBoss and AllEnemy. Mercenary
    /// paths are also stored here, under Merc.
    /// </summary>
    private Dictionary<PathSetType, BattlePathSet> battlePathSets = new Dictionary<PathSetType, BattlePathSet>();
    private Dictionary<PathSetType, PatrolPathSet> patrolPathSets = new Dictionary<PathSetType, PatrolPathSet>();

    /// <summary>
    /// Battle paths that can no longer respawn (IsMaxBirth) and whose role was killed, filed only
    /// under EnemyBoss and AllEnemy. IsBattleRoleClear compares its counts with battlePathSets.
    /// </summary>
    private Dictionary<PathSetType, BattlePathSet> battlePathSetsClear = new Dictionary<PathSetType, BattlePathSet>();
    /// <summary>
    /// A patrol path is added here when its role, born only once, is killed (UpdateClearList).
    /// </summary>
    private Dictionary<PathSetType, PatrolPathSet> patrolPathSetsClear = new Dictionary<PathSetType, PatrolPathSet>();

    //集火变量
    public ConvergeFireData ConvergeFireTarget = new ConvergeFireData();

    /// <summary>
    /// Awake runs before any Start or Update, so RoundController already finds navPath.navBatch set
    /// when it first checks batch respawns.
    /// </summary>
    void Awake()
    {
        //重排批次路径
		LoadBatchPath();

    }

    /// <summary>
    /// 开始控制批次逻辑
    /// </summary>
    // Use this for initialization
    void Start()
    {
        //订阅路径影响方法
        BattleUIController.instance.OnRoleKilled += OnRoleKilled;
        // The loads below run in order, and CheckAlarm runs after LoadEnemyPaths because it counts
        // the patrol paths that load fills in.
        DataCenter.instance.OnConvergeFireChanged += OnConvergeFireChanged;

		//查角色，只一次，以后重用
		LoadEnemyPaths();
		//将玩家角色放入战斗
		LoadPlayer();
		//将佣兵放入战斗
		LoadMercs();
        //检测路径
        CheckAlarm();
	}

    void OnDestroy()
    {
        // BattleUIController.instance is checked for null before its event is unsubscribed.
        // DataCenter.instance is used directly on the next line.
        if (BattleUIController.instance != null)
        {
            //解除订阅路径影响方法
            BattleUIController.instance.OnRoleKilled -= OnRoleKilled;
        }
        DataCenter.instance.OnConvergeFireChanged -= OnConvergeFireChanged;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only writes the two log lines and holds no other logic.
    /// </summary>
    public void Clean()
    {
        Debug.Log("清空路径中数据+");

        Debug.Log("清空路径中数据-");
    }

    /// <summary>
    /// Three steps run in order: the AllEnemy battle set resets its paths, every clear battle set
    /// cleans its paths, and then every batch resets.
    /// </summary>
    public void Reset()
    {
        Debug.Log("重置路径数据+");

        ResetSettingPaths();

        ResetClearPaths();

        //重排批次路径
        ResetBatchs();

        Debug.Log("重置路径数据-");
    }

    /// <summary>
    /// 恢复战斗路径设置
    /// </summary>
    private void ResetSettingPaths()
    {
        // Only the AllEnemy battle set is passed to ResetPaths. When the level has no battle
        // enemies the set is missing and this step is skipped.
        BattlePathSet battlePathSet = GetBattlePathSet(PathSetType.AllEnemy);
        if (battlePathSet != null)
        {
            battlePathSet.ResetPaths();
        }
    }

	/// <summary>
	/// 恢复当前角色状态路径
	/// </summary>
	private void ResetClearPaths()
    {
        // Each recorded clear battle set has CleanPaths called on it. The keys stay in the
        // dictionary.
        foreach (PathSetType pathType in battlePathSetsClear.Keys)
        {
            BattlePathSet battlePathSet = battlePathSetsClear[pathType];
            
            //重排线路
            battlePathSet.CleanPaths();
        }
    }

    /// <summary>
    /// 重排批次线路
    /// </summary>
	private void ResetBatchs()
    {
        // Calls Reset on every Inspector batch in list order.
        for (int i=0;i<navBatchs.Count;i++)
        {
            BattlePathBatch battlePathBatch = navBatchs[i];
            battlePathBatch.Reset();
        }
    }

    //----------------
    //战斗角色接口
    //----------------

    /// <summary>
    /// 得到所有存活的敌人
    /// </summary>
    public List<NavPathBase> GetAllAlivePath()
    {
        // Shorthand for the AllEnemy key, which holds every enemy type and leaves out hostages.
        return GetAllAlivePath(PathSetType.AllEnemy);
    }

    public List<NavPathBase> GetAllAlivePath(PathSetType pathSetType)
    {
        // The result is a new list each call: alive patrol paths come first, followed by alive
        // battle paths of the same key.
        List<NavPathBase> allAlivePaths = GetAllAlivePatrolPath(pathSetType);

        allAlivePaths.AddRange(GetAllAliveBattlePath(pathSetType));

        return allAlivePaths;
    }

    public List<NavPathBase> GetAllAlivePatrolPath(PathSetType pathSetType)
    {
        // Returns an empty list rather than null when no patrol set exists for the key.
        List<NavPathBase> allAlivePaths = new List<NavPathBase>();

        PatrolPathSet patrolPathSet = GetPatrolPathSet(pathSetType);
        if (patrolPathSet == null)
        {
            return allAlivePaths;
        }

        for (int i=0;i< patrolPathSet.Paths.Count;i++)
        {
            NavPathBase navPath = patrolPathSet.Paths[i];
            // Liveness is read from the path's RoleInPath, so every path in the set needs a role
            // attached when this runs.
            if (!navPath.RoleInPath.RoleHp.IsDeath)
            {
                allAlivePaths.Add(navPath);
            }
        }

        return allAlivePaths;
    }

    public List<NavPathBase> GetAllAliveBattlePath(PathSetType pathSetType)
    {
        // Same filtering as the patrol version, but over the battle set. A missing set gives an
        // empty list.
        List<NavPathBase> allAlivePaths = new List<NavPathBase>();

        BattlePathSet battlePathSet = GetBattlePathSet(pathSetType);
        if (battlePathSet == null)
        {
            return allAlivePaths;
        }
        for (int i = 0; i < battlePathSet.Paths.Count; i++)
        {
            NavPathBase navPath = battlePathSet.Paths[i];
            if (!navPath.RoleInPath.RoleHp.IsDeath)
            {
                allAlivePaths.Add(navPath);
            }
        }

        return allAlivePaths;
    }

    /// <summary>
    /// Returns the path of the highest-priority converge-fire target that is still alive. It
    /// returns null when there is no target or the target is dead.
    /// </summary>
    public NavPathBase GetConvergeFirePath()
    {
        //从集火目标中，根据优先级得到上次响应集火目标
        RoleEnemy targetEnemy = ConvergeFireTarget.QueryTarget();
        if (targetEnemy != null && !targetEnemy.RoleHp.IsDeath)
        {
            return targetEnemy.RoleNav.RolePath;
        }

        return null;
    }

    /// <summary>
    /// 从现有路径列表中得到一个随机存活角色路径
    /// </summary>
    public NavPathBase GetRandomAlivePath()
    {
        // Shorthand that searches the AllEnemy sets.
        return GetRandomAlivePath(PathSetType.AllEnemy);
    }

    /// <summary>
    /// 从现有路径列表中得到一个随机存活角色路径
    /// </summary>
	public NavPathBase GetRandomAlivePath(PathSetType pathSetType)
    {
        //先检测当前巡逻怪
        NavPathBase path = GetRandomAlivePatrolPath(pathSetType);
        // Patrol roles are preferred. The battle set is searched only when the patrol set is
        // missing, empty or has no living role.
        if (path != null)
        {
            return path;
        }

        //再检测当前战斗怪
        path = GetRandomAliveBattlePath(pathSetType);
        return path;
    }

    private NavPathBase GetRandomAliveBattlePath(PathSetType pathSetType)
    {
        // Returns null when no battle set exists for this key. Otherwise the shared list search
        // below decides.
        BattlePathSet battlePathSet = GetBattlePathSet(pathSetType);
        if (battlePathSet != null)
        {
            return GetRandomAlivePath(battlePathSet.Paths);
        }
        return null;
    }

    private NavPathBase GetRandomAlivePatrolPath(PathSetType pathSetType)
    {
        // Returns null when no patrol set exists for this key. Otherwise the shared list search
        // below decides.
        PatrolPathSet patrolPathSet = GetPatrolPathSet(pathSetType);
        if (patrolPathSet != null)
        {
            return GetRandomAlivePath(patrolPathSet.Paths);
        }
        return null;
    }

    /// <summary>
    /// 从现有路径列表中得到一个随机存活角色路径
    /// </summary>
    private NavPathBase GetRandomAlivePath(List<NavPathBase> paths)
    {
        // An empty list gives null. The int overload of Random.Range excludes its upper bound, so
        // randomIndex always falls in 0..Count-1.
        if (paths.Count == 0)
        {
            return null;
        }

        //随机选择起点
        int randomIndex = UnityEngine.Random.Range(0, paths.Count);

        //起点向后找一个存活角色
        int targetIndex = -1;
        // This is a wrap-around scan from a random start. With Count 5 and randomIndex 3, it
        // checks 3 and 4, then 0, 1 and 2, and returns the first living role. A living role that
        // follows a run of dead ones is picked more often than the others.
        for (int i = randomIndex; i < paths.Count; i++)
        {
            NavPathBase path = paths[i];
            if (!path.RoleInPath.RoleHp.IsDeath)
            {
                targetIndex = i;
                break;
            }
        }

        //起点向列表起点找一个存活角色
        if (targetIndex == -1)
        {
            for (int i = 0; i < randomIndex; i++)
            {
                NavPathBase path = paths[i];
                if (!path.RoleInPath.RoleHp.IsDeath)
                {
                    targetIndex = i;
                    break;
                }
            }
        }

        // A targetIndex still at -1 means both passes found every role dead.
        if (targetIndex == -1)
        {
            return null;
        }

        return paths[targetIndex];
    }

    /// <summary>
    /// Returns 0 when no battle set exists, so counts of unused keys can be logged and compared
    /// safely.
    /// </summary>
    private int GetBattlePathCount(PathSetType pathSetType)
    {
        BattlePathSet battlePathSet = GetBattlePathSet(pathSetType);
        if (battlePathSet == null)
        {
            return 0;
        }
        return battlePathSet.Paths.Count;
    }

    /// <summary>
    /// Returns 0 until the first kill of this key is recorded.
    /// </summary>
    private int GetBattlePathClearCount(PathSetType pathSetType)
    {
        BattlePathSet battlePathSet = GetBattlePathSetClear(pathSetType);
        if (battlePathSet == null)
        {
            return 0;
        }
        return battlePathSet.Paths.Count;
    }

    /// <summary>
    /// Returns null when no role of that type was loaded, and callers check for that.
    /// </summary>
    public BattlePathSet GetBattlePathSet(PathSetType pathSetType)
    {
        BattlePathSet battlePathSet = null;
        battlePathSets.TryGetValue(pathSetType, out battlePathSet);
        return battlePathSet;
    }

    private BattlePathSet GetBattlePathSetClear(PathSetType pathSetType)
    {
        BattlePathSet battlePathSet = null;
        battlePathSetsClear.TryGetValue(pathSetType, out battlePathSet);
        return battlePathSet;
    }

    /// <summary>
    /// Returns 0 when the key has no patrol set. CheckAlarm relies on this to switch straight to
    /// alarm mode.
    /// </summary>
    private int GetPatrolPathCount(PathSetType pathSetType)
    {
        PatrolPathSet patrolPathSet = GetPatrolPathSet(pathSetType);
        if (patrolPathSet == null)
        {
            return 0;
        }
        return patrolPathSet.Paths.Count;
    }

    /// <summary>
    /// Returns 0 until the first patrol kill under this key is recorded.
    /// </summary>
    private int GetPatrolPathClearCount(PathSetType pathSetType)
    {
        PatrolPathSet patrolPathSet = GetPatrolPathSetClear(pathSetType);
        if (patrolPathSet == null)
        {
            return 0;
        }
        return patrolPathSet.Paths.Count;
    }

    /// <summary>
    /// Public so RoundController can fetch the patrol set it spawns from.
    /// </summary>
    public PatrolPathSet GetPatrolPathSet(PathSetType pathSetType)
    {
        PatrolPathSet patrolPathSet = null;
        patrolPathSets.TryGetValue(pathSetType, out patrolPathSet);
        return patrolPathSet;
    }

    private PatrolPathSet GetPatrolPathSetClear(PathSetType pathSetType)
    {
        PatrolPathSet patrolPathSet = null;
        patrolPathSetsClear.TryGetValue(pathSetType, out patrolPathSet);
        return patrolPathSet;
    }

    //---------------------
    //路径点分类方式
    //---------------------

    private void AddToBattlePathSets(PathSetType pathSetType, NavPathBase path)
    {
        AddToPathSets(pathSetType, path, battlePathSets);
    }

    private void AddToBattlePathSetsClear(PathSetType pathSetType, NavPathBase path)
    {
        AddToPathSets(pathSetType, path, battlePathSetsClear);
    }

    private void AddToPatrolPathSets(PathSetType pathSetType, NavPathBase path)
    {
        AddToPathSets(pathSetType, path, patrolPathSets);
    }

    private void AddToPatrolPathSetsClear(PathSetType pathSetType, NavPathBase path)
    {
        AddToPathSets(pathSetType, path, patrolPathSetsClear);
    }

    /// <summary>
    /// Creates the set the first time a key is used, stamping it with its PathType, and then
    /// appends the path. The overload below does the same for patrol dictionaries.
    /// </summary>
    private void AddToPathSets(PathSetType pathSetType, NavPathBase path, Dictionary<PathSetType, BattlePathSet> pathSets)
    {
        BattlePathSet battlePathSet = null;
        if (!pathSets.TryGetValue(pathSetType, out battlePathSet))
        {
            battlePathSet = new BattlePathSet();
            battlePathSet.PathType = pathSetType;
            pathSets.Add(pathSetType, battlePathSet);
        }
        battlePathSet.AddPath(path);
    }

    private void AddToPathSets(PathSetType pathSetType, NavPathBase path, Dictionary<PathSetType, PatrolPathSet> pathSets)
    {
        PatrolPathSet patrolPathSet = null;
        if (!pathSets.TryGetValue(pathSetType, out patrolPathSet))
        {
            patrolPathSet = new PatrolPathSet();
            patrolPathSet.PathType = pathSetType;
            pathSets.Add(pathSetType, patrolPathSet);
        }
        patrolPathSet.AddPath(path);
    }

    /// <summary>
    /// 加载当前路径批次
    /// </summary>
    private void LoadBatchPath()
    {
		// Sets the back-reference on each enemy path in every batch. RoundController reads that
		// reference to hold respawns until AllKilled reports the whole batch dead.
		for (int i=0;i<navBatchs.Count;i++)
        {
            BattlePathBatch battlePathBatch = navBatchs[i];
            List<BattlePathEnemy> battlePathEnemys = battlePathBatch.navPaths;
            for (int j=0;j<battlePathEnemys.Count;j++)
            {
                BattlePathEnemy battlePathEnemy = battlePathEnemys[j];
                battlePathEnemy.navBatch = battlePathBatch;
            }
        }
    }

    /// <summary>
    /// 加载当前角色对应路径
    /// </summary>
    private void LoadEnemyPaths()
    {
        // Patrol paths are loaded before battle paths. Both must be loaded before CheckAlarm
        // counts patrol roles.
        LoadEnemyPatrolPaths();
        LoadEnemyBattlePaths();
	}

    private void LoadEnemyPatrolPaths()
    {
        // Requires a child transform named "EnemyPatrolPaths". GetComponentsInChildren with no
        // argument skips inactive objects, so disabled paths are never registered.
        Transform rolePathsRoot = transform.Find("EnemyPatrolPaths");
        PatrolPathEnemy[] patrolPathEnemys = rolePathsRoot.GetComponentsInChildren<PatrolPathEnemy>();
        foreach (PatrolPathEnemy patrolPathEnemy in patrolPathEnemys)
        {
            //预加载与角色路径对应的资源
            patrolPathEnemy.PreLoadObj();

            //角色分类
            AddToPatrolPathSets(PathSetType.AllExcludePlayer, patrolPathEnemy);
            // Every path has already gone into AllExcludePlayer. Hostages go only into Hostage and
            // not into AllEnemy, so they never count toward enemy clearing. Each enemy type goes
            // into its own set plus AllEnemy. Unknown types are logged and stay only in
            // AllExcludePlayer.
            switch (patrolPathEnemy.RoleInPath.SkinData.RoleType)
            {
                case RoundRoleType.Hostage:
                    AddToPatrolPathSets(PathSetType.Hostage, patrolPathEnemy);
                    break;
                case RoundRoleType.EnemyVip:
                    AddToPatrolPathSets(PathSetType.EnemyVip, patrolPathEnemy);
                    AddToPatrolPathSets(PathSetType.AllEnemy, patrolPathEnemy);
                    break;
                case RoundRoleType.EnemyBoss:
                    AddToPatrolPathSets(PathSetType.EnemyBoss, patrolPathEnemy);
                    AddToPatrolPathSets(PathSetType.AllEnemy, patrolPathEnemy);
                    break;
                case RoundRoleType.EnemyRifle:
                    AddToPatrolPathSets(PathSetType.EnemyRifle, patrolPathEnemy);
                    AddToPatrolPathSets(PathSetType.AllEnemy, patrolPathEnemy);
                    break;
                case RoundRoleType.EnemySnipe:
                    AddToPatrolPathSets(PathSetType.EnemySnipe, patrolPathEnemy);
                    AddToPatrolPathSets(PathSetType.AllEnemy, patrolPathEnemy);
                    break;
                case RoundRoleType.EnemyGrenade:
                    AddToPatrolPathSets(PathSetType.EnemyGrenade, patrolPathEnemy);
                    AddToPatrolPathSets(PathSetType.AllEnemy, patrolPathEnemy);
                    break;
                case RoundRoleType.EnemyRpg:
                    AddToPatrolPathSets(PathSetType.EnemyRpg, patrolPathEnemy);
                    AddToPatrolPathSets(PathSetType.AllEnemy, patrolPathEnemy);
                    break;
                case RoundRoleType.EnemyTank:
                    AddToPatrolPathSets(PathSetType.EnemyTank, patrolPathEnemy);
                    AddToPatrolPathSets(PathSetType.AllEnemy, patrolPathEnemy);
                    break;
                case RoundRoleType.EnemyHelicopter:
                    AddToPatrolPathSets(PathSetType.EnemyHelicopter, patrolPathEnemy);
                    AddToPatrolPathSets(PathSetType.AllEnemy, patrolPathEnemy);
                    break;
                case RoundRoleType.EnemyBox:
                    AddToPatrolPathSets(PathSetType.EnemyBox, patrolPathEnemy);
                    AddToPatrolPathSets(PathSetType.AllEnemy, patrolPathEnemy);
                    break;
                default:
                    Debug.Log("回合控制得到未知路径角色=" + patrolPathEnemy.roleID);
                    break;
            }
        }

        // One summary log of per-key patrol counts. Keys without a set print 0.
        Debug.Log("得到巡逻路径条数信息：" +
            "AllExcludePlayer=" + GetPatrolPathCount(PathSetType.AllExcludePlayer) + " " +
            "Hostage=" + GetPatrolPathCount(PathSetType.Hostage) + " " +
            "Enemy=" + GetPatrolPathCount(PathSetType.AllEnemy) + " " +
            "EnemyVip=" + GetPatrolPathCount(PathSetType.EnemyVip) + " " +
            "EnemyBoss=" + GetPatrolPathCount(PathSetType.EnemyBoss) + " " +
            "EnemyRifle=" + GetPatrolPathCount(PathSetType.EnemyRifle) + " " +
            "EnemySnipe=" + GetPatrolPathCount(PathSetType.EnemySnipe) + " " +
            "EnemyGrenade=" + GetPatrolPathCount(PathSetType.EnemyGrenade) + " " +
            "EnemyRpg=" + GetPatrolPathCount(PathSetType.EnemyRpg) + " " +
            "EnemyTank=" + GetPatrolPathCount(PathSetType.EnemyTank) + " " +
            "EnemyHelicopter=" + GetPatrolPathCount(PathSetType.EnemyHelicopter));
    }

    private void LoadEnemyBattlePaths()
    {
        // Requires a child transform named "EnemyBattlePaths". The sorting below mirrors the
        // patrol version but fills battlePathSets.
        Transform rolePathsRoot = transform.Find("EnemyBattlePaths");
        BattlePathEnemy[] battlePathEnemys = rolePathsRoot.GetComponentsInChildren<BattlePathEnemy>();
        foreach (BattlePathEnemy battlePathEnemy in battlePathEnemys)
        {
            //预加载与角色路径对应的资源
            battlePathEnemy.PreLoadObj();

            //角色分类
            AddToBattlePathSets(PathSetType.AllExcludePlayer, battlePathEnemy);
            // The same type-to-key mapping as the patrol sort: Hostage is kept out of AllEnemy,
            // and unknown types stay only in AllExcludePlayer.
            switch (battlePathEnemy.RoleInPath.SkinData.RoleType)
            {
                case RoundRoleType.Hostage:
                    AddToBattlePathSets(PathSetType.Hostage, battlePathEnemy);
                    break;
                case RoundRoleType.EnemyVip:
                    AddToBattlePathSets(PathSetType.EnemyVip, battlePathEnemy);
                    AddToBattlePathSets(PathSetType.AllEnemy, battlePathEnemy);
                    break;
                case RoundRoleType.EnemyBoss:
                    AddToBattlePathSets(PathSetType.EnemyBoss, battlePathEnemy);
                    AddToBattlePathSets(PathSetType.AllEnemy, battlePathEnemy);
                    break;
                case RoundRoleType.EnemyRifle:
                    AddToBattlePathSets(PathSetType.EnemyRifle, battlePathEnemy);
                    AddToBattlePathSets(PathSetType.AllEnemy, battlePathEnemy);
                    break;
                case RoundRoleType.EnemySnipe:
                    AddToBattlePathSets(PathSetType.EnemySnipe, battlePathEnemy);
                    AddToBattlePathSets(PathSetType.AllEnemy, battlePathEnemy);
                    break;
                case RoundRoleType.EnemyGrenade:
                    AddToBattlePathSets(PathSetType.EnemyGrenade, battlePathEnemy);
                    AddToBattlePathSets(PathSetType.AllEnemy, battlePathEnemy);
                    break;
                case RoundRoleType.EnemyRpg:
                    AddToBattlePathSets(PathSetType.EnemyRpg, battlePathEnemy);
                    AddToBattlePathSets(PathSetType.AllEnemy, battlePathEnemy);
                    break;
                case RoundRoleType.EnemyTank:
                    AddToBattlePathSets(PathSetType.EnemyTank, battlePathEnemy);
                    AddToBattlePathSets(PathSetType.AllEnemy, battlePathEnemy);
                    break;
                case RoundRoleType.EnemyHelicopter:
                    AddToBattlePathSets(PathSetType.EnemyHelicopter, battlePathEnemy);
                    AddToBattlePathSets(PathSetType.AllEnemy, battlePathEnemy);
                    break;
                case RoundRoleType.EnemyBox:
                    AddToBattlePathSets(PathSetType.EnemyBox, battlePathEnemy);
                    AddToBattlePathSets(PathSetType.AllEnemy, battlePathEnemy);
                    break;
                default:
                    Debug.Log("回合控制得到未知路径角色=" + battlePathEnemy.roleID);
                    break;
            }
        }

        // One summary log of per-key battle counts. Keys without a set print 0.
        Debug.Log("得到战斗路径条数信息：" +
            "AllExcludePlayer=" + GetBattlePathCount(PathSetType.AllExcludePlayer) + " " +
            "Hostage=" + GetBattlePathCount(PathSetType.Hostage) + " " +
            "Enemy=" + GetBattlePathCount(PathSetType.AllEnemy) + " " +
            "EnemyVip=" + GetBattlePathCount(PathSetType.EnemyVip) + " " +
            "EnemyBoss=" + GetBattlePathCount(PathSetType.EnemyBoss) + " " +
            "EnemyRifle=" + GetBattlePathCount(PathSetType.EnemyRifle) + " " +
            "EnemySnipe=" + GetBattlePathCount(PathSetType.EnemySnipe) + " " +
            "EnemyGrenade=" + GetBattlePathCount(PathSetType.EnemyGrenade) + " " +
            "EnemyRpg=" + GetBattlePathCount(PathSetType.EnemyRpg) + " " +
            "EnemyTank=" + GetBattlePathCount(PathSetType.EnemyTank) + " " +
            "EnemyHelicopter=" + GetBattlePathCount(PathSetType.EnemyHelicopter));
    }

    /// <summary>
    /// 得到角色相关信息
    /// </summary>
    private void LoadPlayer()
    {
        // When BattleUIController has no player yet, the player is built from the default skin's
        // prefab under Resources "Roles/". Otherwise the existing player is only re-bound to this
        // level's player path.
        RolePlayer rolePlayer = BattleUIController.instance.GetRolePlayer();
        if (rolePlayer == null)
        {
            PlayerSkinData playerSkinData = DataCenter.instance.GetDefaultPlayerSkinData();

            GameObject prefabObj = Resources.Load("Roles/" + playerSkinData.Prefab) as GameObject;
            GameObject roleObj = (GameObject)GameObject.Instantiate(prefabObj);
            if (roleObj == null)
            {
                Debug.Log("未得到角色！");
            }
            rolePlayer = roleObj.GetComponent<RolePlayer>();
            rolePlayer.SkinData = playerSkinData;
            // Navigation is stopped right after creation, so the player stays still until a path
            // is bound and Birth runs.
            rolePlayer.RoleNav.StopNav();

            //挂接关卡加载器
            LevelLoader levelLoader = BattleUIController.instance.GetLevelLoader();
            // The new player is handed to the level loader before its path is bound.
            levelLoader.RolePlayer = rolePlayer;

            //生角色战斗路径
            LoadPlayerPath();

            //生当前主战武器
            WeaponControlPlayer WeaponControlPlayer = roleObj.GetComponent<WeaponControlPlayer>();
            // Calls PreLoadObj on the weapon component that sits on the new player object.
            WeaponControlPlayer.PreLoadObj();

            //连接角色与摄像机
            BattleCamera battleCamera = Camera.main.GetComponent<BattleCamera>();
            if (battleCamera == null)
            {
                Debug.Log("Missing battleCamera!");
            }
            // The camera, and then the battle control panel on the next line, are connected before
            // Birth.
            battleCamera.ConnectPlayer();

            //连接角色与手柄
            BattleUIController.instance.panelBattleControl.ConnectPlayer();

            // Birth comes last, after path, weapon, camera and controls are in place.
            rolePlayer.Birth();
        }
        else
        {
            LoadPlayerPath();
        }
    }

    private void LoadPlayerPath()
    {
        // Takes the first BattlePathPlayer found under the "PlayerBattlePaths" child.
        Transform rolePathsRoot = transform.Find("PlayerBattlePaths");
        BattlePathPlayer battlePathPlayer = rolePathsRoot.GetComponentInChildren<BattlePathPlayer>();
        if (battlePathPlayer == null)
        {
            Debug.Log("未得到玩家路径！");
        }

        // The player is read back through BattleUIController rather than passed in. On the first
        // load this must return the player just created above.
        RolePlayer rolePlayer = BattleUIController.instance.GetRolePlayer();
        rolePlayer.RoleNav.RolePath = battlePathPlayer;
    }

    /// <summary>
    /// 得到可用佣兵
    /// </summary>
    private void LoadMercs()
    {
        //查佣兵，只一次，以后重用
        List<RoleMerc> roleMercs = BattleUIController.instance.GetRoleMercs();
        // Mercs persist in BattleUIController's list after the first load. Later loads only bind
        // them to this level's merc paths.
        if (roleMercs.Count > 0)
        {
            // When the list already holds mercenaries, no new ones are created; the existing ones
            // are only paired with this level's merc paths.
            LoadMercPaths();
            return;
        }

        // Up to four archives are tried in this order. Unequipped or missing ones add nothing, so
        // the list holds zero to four mercenaries. List order decides which merc path each one
        // gets.
        LoadMercObj(roleMercs, DataCenter.instance.GetMercArchive1());
        LoadMercObj(roleMercs, DataCenter.instance.GetMercArchive2());
        LoadMercObj(roleMercs, DataCenter.instance.GetMercArchive3());
        LoadMercObj(roleMercs, DataCenter.instance.GetMercArchive4());

        LoadMercPaths();
    }

    private void LoadMercPaths()
    {
        // Requires a "MercBattlePaths" child. Each path loads its nav points and goes into the
        // Merc battle set before any pairing happens.
        Transform rolePathsRoot = transform.Find("MercBattlePaths");
        BattlePathMerc[] battlePathMercs = rolePathsRoot.GetComponentsInChildren<BattlePathMerc>();
        foreach (BattlePathMerc battlePathMerc in battlePathMercs)
        {
            battlePathMerc.LoadNavPoints();
            AddToBattlePathSets(PathSetType.Merc, battlePathMerc);
        }

        List<RoleMerc> roleMercs = BattleUIController.instance.GetRoleMercs();
        BattlePathSet battlePathSet = GetBattlePathSet(PathSetType.Merc);
        if (battlePathSet == null)
        {
            // With no merc paths in the level, no mercenary is deployed.
            return;
        }

        List<NavPathBase> navPaths = battlePathSet.Paths;
        // Mercenary i is paired with path i. With 3 mercs and 5 paths, paths 0 to 2 are used and
        // the loop stops at 3. With 4 mercs and 2 paths, mercs 2 and 3 are not deployed.
        for (int i = 0; i < navPaths.Count; i++)
        {
            BattlePathMerc battlePathMerc = navPaths[i] as BattlePathMerc;
            if (i < roleMercs.Count)
            {
                RoleMerc roleMerc = roleMercs[i];

                // The link is set both ways: the merc's navigator gets the path, and the path's
                // RoleInPath gets the merc.
                roleMerc.RoleNav.RolePath = battlePathMerc;
                Debug.Log("部署佣兵"+i);

                //角色挂接路径点
                battlePathMerc.RoleInPath = roleMerc;

                //角色出生
                battlePathMerc.RoleInPath.transform.parent = BattlePoolManager.instance.GetTempGoRoot("PathBattleMercs").transform;
                // The merc is first parented under the pool's "PathBattleMercs" root and then born
                // on its path.
                battlePathMerc.RoleInPath.Birth();
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// 加载佣兵角色
    /// </summary>
    /// <returns></returns>
    private bool LoadMercObj(List<RoleMerc> roleMercs, MercDataArchive mercArchive)
    {
        // Returns false for a null or unequipped archive, or when no MercData is found. Returns
        // true only when a merc object was created and appended.
        if (mercArchive == null || mercArchive.Equip == false)
        {
            return false;
        }

        MercData mercData = DataCenter.instance.GetMercData(mercArchive, true);
        if (mercData != null)
        {
            // The prefab path is "Roles/" plus the merc data's Prefab, the same folder the player
            // prefab is loaded from.
            GameObject prefabObj = Resources.Load("Roles/" + mercData.Prefab) as GameObject;
            GameObject roleObj = (GameObject)GameObject.Instantiate(prefabObj);
            RoleMerc roleMerc = roleObj.GetComponent<RoleMerc>();
            MercSkinData roleSkinData = new MercSkinData();
            roleSkinData.CreateData(mercArchive);
            roleMerc.SkinData = roleSkinData;
            roleMerc.ArchiveData = mercArchive;
            // A fresh MercSkinData is built from the archive, and navigation is stopped until
            // LoadMercPaths binds a path and calls Birth.
            roleMerc.RoleNav.StopNav();
            roleMercs.Add(roleMerc);

            WeaponControlMerc WeaponControlMerc = roleObj.GetComponent<WeaponControlMerc>();
            // Calls PreLoadObj on the weapon component of the new merc object.
            WeaponControlMerc.PreLoadObj();

            return true;
        }

        return false;
    }

    private void CheckAlarm()
    {
        RoundController roundController = BattleUIController.instance.GetRoundController();
        // A level with no patrol role at all starts in alarm mode, so RoundController spawns
        // battle paths at once. Otherwise it begins in patrol mode and spawns patrol roles.
        if (GetPatrolPathCount(PathSetType.AllExcludePlayer) == 0)
        {
            Debug.Log("未找到巡逻角色，直接进入战斗！");
            roundController.IsPatrolAlarm = true;
        }
        else
        {
            Debug.Log("已找到巡逻角色，正在潜入中！");
            roundController.IsPatrolAlarm = false;
        }
    }
    
    /// <summary>
    /// Records a killed role's path in the clear sets. Patrol paths are recorded on every kill.
    /// Battle paths are recorded only once IsMaxBirth says they will not respawn. The early return
    /// keeps a path from being handled as both kinds.
    /// </summary>
    public void UpdateClearList(RoleKillInfo roleKillInfo)
    {
        PatrolPathEnemy patrolPathEnemy = roleKillInfo.RolePath as PatrolPathEnemy;
        if (patrolPathEnemy != null)
        {
            // A boss is filed under EnemyBoss, and also under AllEnemy when IsEnemy is true, so
            // one kill can add to both clear sets.
            if (RoleData.IsBoss(patrolPathEnemy.RoleInPath.SkinData.RoleType))
            {
                AddToPatrolPathSetsClear(PathSetType.EnemyBoss, patrolPathEnemy);
            }
            if (RoleData.IsEnemy(patrolPathEnemy.RoleInPath.SkinData.RoleType))
            {
                AddToPatrolPathSetsClear(PathSetType.AllEnemy, patrolPathEnemy);
            }
            return;
        }

        BattlePathEnemy battlePathEnemy = roleKillInfo.RolePath as BattlePathEnemy;
        // A kill on a path that is neither kind, or a battle path that still has births left,
        // changes no clear count.
        if (battlePathEnemy == null||!battlePathEnemy.IsMaxBirth())
        {
            return;
        }

        if (RoleData.IsBoss(battlePathEnemy.RoleInPath.SkinData.RoleType))
        {
            AddToBattlePathSetsClear(PathSetType.EnemyBoss, battlePathEnemy);
            Debug.Log("击杀BOSS，清除路径=" + GetBattlePathClearCount(PathSetType.EnemyBoss) + "/" + GetBattlePathCount(PathSetType.EnemyBoss));
        }
        if (RoleData.IsEnemy(battlePathEnemy.RoleInPath.SkinData.RoleType))
        {
            AddToBattlePathSetsClear(PathSetType.AllEnemy, battlePathEnemy);
            // The log shows progress as cleared over total, for example "3/5" for the AllEnemy
            // battle sets.
            Debug.Log("击杀敌人，清除路径=" + GetBattlePathClearCount(PathSetType.AllEnemy) + "/" + GetBattlePathCount(PathSetType.AllEnemy));
        }
    }

    public bool IsEnemyClear()
    {
        // Both halves must hold: every battle path and every patrol path cleared.
        return IsBattleRoleClear(PathSetType.AllEnemy) && IsPatrolRoleClear(PathSetType.AllEnemy);
    }

    /// <summary>
    /// A key with no paths counts 0 against 0 and reports clear. A level without a boss therefore
    /// returns true here straight away.
    /// </summary>
    public bool IsBossClear()
    {
        return IsBattleRoleClear(PathSetType.EnemyBoss) && IsPatrolRoleClear(PathSetType.EnemyBoss);
    }

    public bool IsBattleRoleClear(PathSetType pathSetType)
    {
        int battlePathCount = GetBattlePathCount(pathSetType);
        int battlePathClearCount = GetBattlePathClearCount(pathSetType);
        // Clearing is an exact count match. With 4 AllEnemy battle paths, 4 recorded clears return
        // true and 3 return false.
        if (battlePathCount == battlePathClearCount)
        {
            return true;
        }
        return false;
    }

    public bool IsPatrolRoleClear(PathSetType pathSetType)
    {
        // The patrol counterpart works the same way, and a missing patrol set compares 0 with 0.
        int patrolPathCount = GetPatrolPathCount(pathSetType);
        int patrolPathClearCount = GetPatrolPathClearCount(pathSetType);
        if (patrolPathCount == patrolPathClearCount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 角色死亡回调
    /// </summary>
	private void OnRoleKilled(RoleKillInfo roleKillInfo)
    {
        //根据不同的情况进行相应处理
        UpdateClearList(roleKillInfo);

        //非集火状态
        DataCenter.instance.IsConvergeFire = false;

        //清除之前的集火目标
        ConvergeFireTarget.Clear();

        //实现最后一击回调，由回合控制器响应这个事件
        RoundController roundController = BattleUIController.instance.GetRoundController();
        // The clear lists and converge-fire state are updated before the kill is forwarded, so any
        // clearing check made downstream already includes this kill.
        roundController.OnRoleKilled(roleKillInfo);
    }

    private void OnConvergeFireChanged()
    {
        // Logs, then calls ConvergeFire on the current target only if QueryTarget returns one that
        // is still alive.
        Debug.Log("通知播放集火UI特效！");

        //从集火目标中，根据优先级得到上次响应集火目标
        RoleEnemy targetEnemy = ConvergeFireTarget.QueryTarget();
        if (targetEnemy != null && !targetEnemy.RoleHp.IsDeath)
        {
            targetEnemy.ConvergeFire();
        }
    }
}
