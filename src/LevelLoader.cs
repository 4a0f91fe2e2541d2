/*
 * Loads a level prefab into the running scene, keeps its round, path and pass controllers, and
 * moves a dungeon run from one round to the next. Awake decides the entry mode, and Start then
 * picks the level data: by active scene name when DataCenter had not yet loaded data (direct
 * entry), otherwise from the default level data. Each load destroys any previous level instance,
 * carries its kill totals into the new PassController, and raises OnLevelLoaded. DungeonNextLevel
 * advances the round and shows a round warning; when that finishes, the controllers are reset, the
 * prefab is reloaded, or a new scene is loaded asynchronously.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/**
 * 关卡加载器，分为2种情况:
 *  1.关卡直接进入，用于调试，
 *  2.关卡依次进入
 */
public class LevelLoader : MonoBehaviour {

    public delegate void LevelChangeDelegate();
    /// <summary>
    /// Raised at the end of every LoadLevel(LevelData), after all three controllers have been
    /// fetched from the new instance, so listeners can read them.
    /// </summary>
    public LevelChangeDelegate OnLevelLoaded;
    
    /// <summary>
    /// Non-null means a level instance from an earlier load exists and must be cleaned and
    /// destroyed before a new one is created.
    /// </summary>
    GameObject goLevel;
    RoundController roundController;
    PathController pathController;
    PassController passController;
    RolePlayer rolePlayer;
    public RoundController RoundController
    {
        get
        {
            return roundController;
        }
    }
    public PathController PathController
    {
        get
        {
            return pathController;
        }
    }
    public PassController PassController
    {
        get
        {
            return passController;
        }
    }
    public RolePlayer RolePlayer
    {
        get
        {
            return rolePlayer;
        }
        set
        {
            rolePlayer = value;
        }
    }

    List<RoleMerc> roleMercs = new List<RoleMerc>();
    public List<RoleMerc> RoleMercs
    {
        get
        {
            return roleMercs;
        }
        set
        {
            roleMercs = value;
        }
    }

    public string CurrentLevelID { get; set; }
    public string NextLevelID { get; set; }

    //true:直接进入当前场景，用于调试
    //false:从起始场景或上一场景进入，正常使用
    bool directEnter = false;

    /// <summary>
    /// Runs before Start, so directEnter is already set when LoadLevel reads it. If the scene was
    /// opened without DataCenter's data loaded, LoadLevel must load the data itself.
    /// </summary>
    void Awake()
    {
        //是否使用了预置
        if (DataCenter.instance.dataLoaded)
        {
            directEnter = false;
        }
        else
        {
            directEnter = true; 
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    #region 关卡加载

    void Start()
    {
        //加载关卡
        LoadLevel();
    }

    /**
    * 加载关卡
    */
    void LoadLevel()
    {
        //加载关卡配置
        LevelData levelData = null;
        // Direct entry loads the data first, because GetLevelDataByScene depends on data that is
        // not loaded yet.
        if(directEnter)
        {
            //关卡名称,读取Data文件，通过日期最近的Data解析
            DataCenter.instance.LoadData();
            //解析当前场景名称
            string sceneName = SceneManager.GetActiveScene().name;
            //获取场景配置
            levelData = DataCenter.instance.GetLevelDataByScene(sceneName);
        }
        else
        {
            //关卡数据
            levelData = DataCenter.instance.GetDefaultLevelData();
        }

        //加载场景
        LoadLevel(levelData);
    }

    /**
    * 加载关卡
    */
    void LoadLevel(LevelData levelData)
    {
        Debug.Log("加载关卡配置!+"
            + " ID=" + levelData.ID
            + " Mode=" + levelData.Mode
            + " Chapter=" + levelData.Chapter
            + " ChapterPrefab=" + levelData.ChapterPrefab
            + " Level=" + levelData.Level
            + " LevelPrefab=" + levelData.LevelPrefab
            );

        //处理击杀数
        int TotalHeadKill = 0;
        // Totals stay zero on the first load; on a reload they are copied from the old
        // PassController before that instance is destroyed.
        int TotalNormalKill = 0;
        int TotalComboKill = 0;
        //删除存在的关卡
        if (goLevel != null)
        {
            //获取当前的击杀数
            TotalHeadKill = passController.TotalHeadKill;
            TotalNormalKill = passController.TotalNormalKill;
            TotalComboKill = passController.TotalComboKill;

            //删除回合
            roundController.Clean();
            //删除道路
            pathController.Clean();
            //删除关卡
            Destroy(goLevel);
        }

        //加载关卡场景预置
        GameObject go = Resources.Load("Levels/" + levelData.LevelPrefab) as GameObject;
        // The prefab's root object is expected to carry RoundController, PathController and
        // PassController, since all three GetComponent results are used directly.
        goLevel = Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;
        roundController = goLevel.GetComponent<RoundController>();
        roundController.levelData = levelData;

        //当前关卡道路
        pathController = goLevel.GetComponent<PathController>();
        
        //解析过关控制器
        passController = goLevel.GetComponent<PassController>();
        passController.ParseLevelData(levelData);
        // The kill totals are written after ParseLevelData, so the carried-over values are the
        // last ones set.
        passController.TotalHeadKill = TotalHeadKill;
        passController.TotalNormalKill = TotalNormalKill;
        passController.TotalComboKill = TotalComboKill;

        //初始化场景
        ChangeLevelLoaded();

        Debug.Log("加载关卡配置!-");
    }

    /**
     * 加载下一回合
     */
    public void DungeonNextLevel()
    {
        //当前回合
        DungeonData currentDungeonData = DataCenter.instance.GetDefaultDungeonData();

        //最后挑战的回合索引
        DungeonKey dungeonKey = new DungeonKey();
        dungeonKey.ID = currentDungeonData.dataKey.ID;
        // Same dungeon ID with the next round, e.g. Round 3 becomes Round 4. If no data exists for
        // Round 4, the dungeon counts as passed.
        dungeonKey.Round = currentDungeonData.dataKey.Round + 1;
        //下一回合
        DungeonData dungeonData = DataCenter.instance.GetDungeonData(dungeonKey, true);

        //是否已经通关
        if (dungeonData == null)
        {
            Debug.Log("回合" + currentDungeonData.dataKey.Round + "挑战成功! 已经是最后一回合!");

            //通关
            DataCenter.dungeronPassed = true;
        }
        else
        {
            Debug.Log("回合" + currentDungeonData.dataKey.Round + "/" + currentDungeonData.LevelID + "挑战成功! 继续挑战下一回合" + dungeonData.dataKey.Round + "/" + dungeonData.LevelID + "!");

            //获取存档，关卡记录＋过关记录
            //关卡存档
            DungeonDataArchive dungeonArchive = DataCenter.instance.PlayerArchive.GetDungeonArchive();
            dungeonArchive.LastRound = dungeonKey.Round;  //更新最后挑战关卡
            // BestRound only ever rises; a LastRound of 4 replaces a BestRound of 3 but never a
            // BestRound of 6.
            if (dungeonArchive.BestRound < dungeonArchive.LastRound)
            {
                dungeonArchive.BestRound = dungeonArchive.LastRound;  //更新最远关卡记录
            }

            // These two IDs are compared in OnRoundWarningDone to decide how much must be
            // reloaded.
            CurrentLevelID = currentDungeonData.LevelID;
            NextLevelID = dungeonData.LevelID;

            //更新默认回合
            DataCenter.instance.SaveDefaultDungeon(dungeonData.dataKey);

            //倒计时
            BattleUIController.instance.panelBattleControl.roundWarningTimer.OnTriggerDone += OnRoundWarningDone;
            // The handler is subscribed before the warning is shown so the timer's completion is
            // not missed.
            BattleUIController.instance.panelBattleControl.ShowRoundWarning(dungeonArchive.LastRound);
            //角色动画
            BattleUIController.instance.panelBattleControl.ChangeRound();
        }
    }

    /// <summary>
    /// Runs when the round warning timer fires. It unsubscribes first so later triggers of the same
    /// timer don't repeat the switch.
    /// </summary>
    private void OnRoundWarningDone(GameObject prefab, GameObject go)
    {
        //忽视后面的事件
        BattleUIController.instance.panelBattleControl.roundWarningTimer.OnTriggerDone -= OnRoundWarningDone;

        //如果是同一个关卡场景，则怪物组和道路不用更新，直接使用
        if (CurrentLevelID == NextLevelID)
        {
            //重置
            Debug.Log("使用既有场景，重置当前关卡配置+");
            // Same level ID: the existing instance is kept and only its controllers are reset.
            passController.Reset();
            roundController.Reset();
            pathController.Reset();
            Debug.Log("使用既有场景，重置当前关卡配置-");
        }
        else
        {
            //统计关卡结束
            AnalyseUtil.LevelComplete(CurrentLevelID);

            //当前场景配置
            LevelData preLevelData = DataCenter.instance.GetLevelData(CurrentLevelID);
            //默认回合配置
            LevelData defaultLevelData = DataCenter.instance.GetDefaultLevelData();

            //统计关卡开始
            AnalyseUtil.LevelBegin(defaultLevelData.ID);

            //是否使用了同一个场景
            if (preLevelData.ChapterPrefab == defaultLevelData.ChapterPrefab)
            {
                //重置至下一个回合
                Debug.Log("使用既有场景，加载新的关卡配置+");
                // Same chapter scene: only the level prefab is replaced, and LoadLevel keeps the
                // kill totals from the old PassController.
                LoadLevel(defaultLevelData);
                Debug.Log("使用既有场景，加载新的关卡配置-");
            }
            else
            {
                //显示关卡加载界面
                BattleUIController.instance.ShowLoadingPanel();

                //加载新场景
                SceneManager.LoadSceneAsync(defaultLevelData.ChapterPrefab);
            }
        }
    }

    #endregion

    #region on Level loaded

    private void ChangeLevelLoaded()
    {
        // Invoked only when at least one listener is subscribed.
        if (OnLevelLoaded != null)
        {
            OnLevelLoaded.Invoke();
        }
    }

    #endregion

}
