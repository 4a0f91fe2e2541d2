/*
 * Spawns a poster prefab into each scene, indexes the SmartPosterItem components found in it, and
 * plays poster sets requested by trigger ID. LoadPosters must run after a scene loads to fill the
 * item list. RunPosterSet then builds a SmartPosterSet, queues it in allPosterSets and starts it
 * one end-of-frame later. While no set is queued, each RunPosterSet call first rebuilds the item
 * and set configuration lists from the default cloud trigger data, which the Query methods read.
 * Finished sets report back through OnPosterSetDone and are removed, and the last list entry
 * counts as the running set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlobalPosterUtils : MonoBehaviour
{
    [Tooltip("海报prefab")]
    public GameObject goADPrefab;
    [Tooltip("是否屏蔽所有海报，此参数只有编辑器下有效，打包时默认显示所有海报")]
    public bool maskPoster = true;

    /// <summary>
    /// Sets queued or playing, in request order; an empty list means nothing is playing and lets
    /// the next request refresh configuration.
    /// </summary>
    private List<SmartPosterSet> allPosterSets = new List<SmartPosterSet>();
    /// <summary>
    /// Poster components found under the current scene's prefab instance, rebuilt by each
    /// LoadPosters call and kept free of duplicates.
    /// </summary>
    private List<SmartPosterItem> allPosterItems = new List<SmartPosterItem>();

    /// <summary>
    /// Configuration rows rebuilt by UpdateCloudParam; they stay empty until the first RunPosterSet
    /// refresh, so queries return null before that.
    /// </summary>
    private List<SmartPosterItemData> allItemDatas = new List<SmartPosterItemData>();
    private List<SmartPosterSetData> allSetDatas = new List<SmartPosterSetData>();

    // 海报弹出检查器
    private PosterPopupChecker popupChecker = new PosterPopupChecker();

    //单例
    /// <summary>
    /// 获取海报工具单例
    /// The instance.
    /// </summary>
    private static GlobalPosterUtils _instance = null;

    /// <summary>
    /// 获取海报工具单例
    /// The instance.
    /// </summary>
    public static GlobalPosterUtils Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// 海报广告的父节点
    /// The GoA ds.
    /// </summary>
    public GameObject GoADs { get; set; }

    /// <summary>
    /// 获取所有海报Item
    /// The get all poster items.
    /// </summary>
    /// <returns>
    /// The all poster items.
    /// </returns>
    public List<SmartPosterItem> GetAllPosterItems()
    {
        return allPosterItems;
    }

    /// <summary>
    /// 游戏中GameUIController
    /// The controller in battle.
    /// </summary>
    public BattleUIController ControllerInBattle { get; set; }

    /// <summary>
    /// 入口界面EntryUIController
    /// The controller in entry.
    /// </summary>
    public EntryUIController ControllerInEntry { get; set; }

    /// <summary>
    /// 启动与合并Awake方法
    /// </summary>
    void Awake()
    {
        // A later instance returns without registering, leaving Instance on the first one and its
        // own maskPoster at the inspector value.
        if (_instance != null)
        {
            Debug.Log("跳过二次实例化！GlobalPosterUtils");
            return;
        }

        Debug.Log("实例化 GlobalPosterUtils");
        _instance = this;
        maskPoster = false;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 此方法仅在场景加载后调用，各场景独立。
    /// Loads the posters.
    /// </summary>
    /// <param name='goPosterRoot'>
    /// Go root.
    /// </param>
    public void LoadPosters(GameObject goPosterRoot)
    {
        Debug.Log("加载所有海报节点+");
        // Controllers are looked up again for each scene, and either one is null when its type is
        // absent from the scene.
        ControllerInBattle = GameObject.FindObjectOfType<BattleUIController>();
        ControllerInEntry = GameObject.FindObjectOfType<EntryUIController>();
        // Finding both kinds in one scene only logs a warning; loading continues with both
        // references set.
        if (ControllerInBattle != null && ControllerInEntry)
        {
            Debug.LogWarning("当前场景找到不同Controller错误！");
        }

        // The lists are cleared before the prefab check, so a missing prefab still leaves no
        // entries from the previous scene. Queued sets are dropped without their done callback, so
        // the next RunPosterSet refreshes configuration.
        allPosterSets.Clear();
        allPosterItems.Clear();

        if (goADPrefab == null)
        {
            Debug.LogError("未设定海报Prefab错误！");
            return;
        }

        // GoADs is reassigned to the new instance on every call.
        GoADs = GameObject.Instantiate(goADPrefab) as GameObject;
        goPosterRoot.transform.AddChildToTarget(GoADs.transform, true);
        GoADs.SetActive(true);
        goPosterRoot.SetActive(true);

        // The true argument includes inactive objects, and the array also holds GoADs itself, so
        // posters in hidden branches are indexed too.
        Transform[] allTrans = GoADs.GetComponentsInChildren<Transform>(true);
        foreach (Transform transform in allTrans)
        {
            // A transform without its own item also scans its descendants, so the same component
            // is met more than once, and Contains keeps one copy of each. Example: GoADs has no
            // item and its children A and B do; visiting GoADs adds A and B, then visiting A and B
            // finds them already listed.
            SmartPosterItem spi = transform.GetComponent<SmartPosterItem>();
            if (spi != null)
            {
                if (!allPosterItems.Contains(spi))
                {
                    allPosterItems.Add(spi);
                }
            }
            else
            {
                SmartPosterItem[] spis = transform.GetComponentsInChildren<SmartPosterItem>(true);
                foreach (SmartPosterItem child in spis)
                {
                    if (!allPosterItems.Contains(child))
                    {
                        allPosterItems.Add(child);
                    }
                }
            }
        }

        Debug.Log("加载所有海报节点-" + allPosterItems.Count);
    }

    /// <summary>
    /// 更新
    /// Updates the poster data by triggersCloud.
    /// </summary>
    /// <param name='cloudData'>
    /// Cloud data.
    /// </param>
    private void UpdateCloudParam(CloudTriggerData cloudData)
    {
        // Called from RunPosterSet only while no set is queued, so both configuration lists change
        // only between runs.
        Debug.Log("更新所有海报和海报组参数+");

        //海报
        allItemDatas.Clear();
        //钻石
        SmartPosterItemData itemData = SmartPosterItemData.CreateData(SmartPosterItemIDs.PayID3_Diamod2580, cloudData.PayID3_Diamod2580_Skin);
        // Twelve item rows are added in fixed order. The first nine take their skin value from
        // cloudData, while PayID16_PT, PayID17_Deluxe and PayID18_Senior are created with 0.
        allItemDatas.Add(itemData);
        //钻石
        itemData = SmartPosterItemData.CreateData(SmartPosterItemIDs.PayID4_Diamod4350, cloudData.PayID4_Diamod4350_Skin);
        allItemDatas.Add(itemData);
        //金币
        itemData = SmartPosterItemData.CreateData(SmartPosterItemIDs.PayID6_Coin288888, cloudData.PayID6_Coin288888_Skin);
        allItemDatas.Add(itemData);
        //月卡
        itemData = SmartPosterItemData.CreateData(SmartPosterItemIDs.PayID7_MonthCard, cloudData.PayID7_MonthCard_Skin);
        allItemDatas.Add(itemData);
        //新手超值礼包
        itemData = SmartPosterItemData.CreateData(SmartPosterItemIDs.PayID10_Newbie, cloudData.PayID10_Newbie_Skin);
        allItemDatas.Add(itemData);
        //超值礼包
        itemData = SmartPosterItemData.CreateData(SmartPosterItemIDs.PayID11_Super, cloudData.PayID11_Super_Skin);
        allItemDatas.Add(itemData);
        //补给礼包
        itemData = SmartPosterItemData.CreateData(SmartPosterItemIDs.PayID12_Supply, cloudData.PayID12_Supply_Skin);
        allItemDatas.Add(itemData);
        //特殊礼包A
        itemData = SmartPosterItemData.CreateData(SmartPosterItemIDs.PayID13_SWeapon, cloudData.PayID13_SWeapon_Skin);
        allItemDatas.Add(itemData);
        //特殊礼包B
        itemData = SmartPosterItemData.CreateData(SmartPosterItemIDs.PayID14_SMerc, cloudData.PayID14_SMerc_Skin);
        allItemDatas.Add(itemData);
        //精英礼包
        itemData = SmartPosterItemData.CreateData(SmartPosterItemIDs.PayID16_PT, 0);
        allItemDatas.Add(itemData);
        //豪华礼包
        itemData = SmartPosterItemData.CreateData(SmartPosterItemIDs.PayID17_Deluxe, 0);
        allItemDatas.Add(itemData);
        //至尊礼包
        itemData = SmartPosterItemData.CreateData(SmartPosterItemIDs.PayID18_Senior, 0);
        allItemDatas.Add(itemData);

        //海报组
        allSetDatas.Clear();
        //菜单界面游戏开始动画
        SmartPosterSetData setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S1_Main_GameStart, cloudData.S1_Main_GameStart_Order, false);
        // Twenty-nine set rows follow, each taking its order value from the matching cloudData
        // field, and the third argument is false for every set except S20_LevelSelect_Mystical.
        allSetDatas.Add(setData);
        //菜单界面战斗失败时
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S2_Main_BattleBack, cloudData.S2_Main_BattleBack_Order, false);
        allSetDatas.Add(setData);
        //进入商店界面
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S3_Shop_Enter, cloudData.S3_Shop_Enter_Order, false);
        allSetDatas.Add(setData);
        //进入仓库背道
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S4_Warehouse_Enter, cloudData.S4_Warehouse_Enter_Order, false);
        allSetDatas.Add(setData);
        //进入小队界面
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S5_Team_Enter, cloudData.S5_Team_Enter_Order, false);
        allSetDatas.Add(setData);
        //购买钻石的金币
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S6_BuyDiamond_Enter_Coin, cloudData.S6_BuyDiamond_Enter_Coin_Order, false);
        allSetDatas.Add(setData);
        //购买钻石的钻石
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S6_BuyDiamond_Enter_Diamond, cloudData.S6_BuyDiamond_Enter_Diamond_Order, false);
        allSetDatas.Add(setData);
        //进入翻金币界面
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S7_FlipCard_Enter, cloudData.S7_FlipCard_Enter_Order, false);
        allSetDatas.Add(setData);
        //进入选择关卡界面
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S8_LevelSelect_Enter, cloudData.S8_LevelSelect_Enter_Order, false);
        allSetDatas.Add(setData);
        //关卡购买界面
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S10_Battle_NoProp, cloudData.S10_Battle_NoProp_Order, false);
        allSetDatas.Add(setData);
        //进入材料界面
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S11_Uncharted_Enter, cloudData.S11_Uncharted_Enter_Order, false);
        allSetDatas.Add(setData);
        //进入地下城
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S12_Dungeon_Enter, cloudData.S12_Dungeon_Enter_Order, false);
        allSetDatas.Add(setData);
        //战斗失败界面
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S13_GameOver_Lose, cloudData.S13_GameOver_Lose_Order, false);
        allSetDatas.Add(setData);
        //电池电量不足界面
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S14_GameReady_PowerLack, cloudData.S14_GameReady_PowerLack_Order, false);
        allSetDatas.Add(setData);
        //进入神秘之地
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S20_LevelSelect_Mystical, cloudData.S20_LevelSelect_Mystical_Order, CloudUtil.instance.GetDefaultTriggerData().IsEnableMysticalForcePay());
        allSetDatas.Add(setData);
        //金币不足
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S21_No_Coin, cloudData.S21_No_Coin_Order, false);
        allSetDatas.Add(setData);
        //钻石不足
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S22_No_Diamond, cloudData.S22_No_Diamond_Order, false);
        allSetDatas.Add(setData);
        //钻石
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S50_PayID3_Diamod2580, cloudData.S50_PayID3_Diamod2580_Order, false);
        allSetDatas.Add(setData);
        //钻石
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S51_PayID4_Diamod4350, cloudData.S51_PayID4_Diamod4350_Order, false);
        allSetDatas.Add(setData);
        //金币
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S52_PayID6_Coin288888, cloudData.S52_PayID6_Coin288888_Order, false);
        allSetDatas.Add(setData);
        //月卡
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S53_PayID7_MonthCard, cloudData.S53_PayID7_MonthCard_Order, false);
        allSetDatas.Add(setData);
        //新手超值礼包
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S54_PayID10_Newbie, cloudData.S54_PayID10_Newbie_Order, false);
        allSetDatas.Add(setData);
        //超值礼包
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S55_PayID11_Super, cloudData.S55_PayID11_Super_Order, false);
        allSetDatas.Add(setData);
        //补给礼包
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S56_PayID12_Supply, cloudData.S56_PayID12_Supply_Order, false);
        allSetDatas.Add(setData);
        //特殊礼包A
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S57_PayID13_SWeapon, cloudData.S57_PayID13_SWeapon_Order, false);
        allSetDatas.Add(setData);
        //特殊礼包B
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S58_PayID14_SMerc, cloudData.S58_PayID14_SMerc_Order, false);
        allSetDatas.Add(setData);
        //精英礼包
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S59_PayID16_PT, cloudData.S59_PayID16_PT_Order, false);
        allSetDatas.Add(setData);
        //豪华礼包
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S60_PayID17_Deluxe, cloudData.S60_PayID17_Deluxe_Order, false);
        allSetDatas.Add(setData);
        //至尊礼包
        setData = SmartPosterSetData.CreateData(SmartPosterSetIDs.S61_PayID18_Senior, cloudData.S61_PayID18_Senior_Order, false);
        allSetDatas.Add(setData);
        Debug.Log("更新所有海报和海报组参数-");
    }

    /// <summary>
    /// 按照ID查询一条海报Data
    /// </summary>
    /// <returns>
    /// The poster data by I.
    /// </returns>
    /// <param name='pid'>
    /// Pay i.
    /// </param>
    public SmartPosterItemData QueryPosterDataByID(SmartPosterItemIDs pid)
    {
        //找到海报
        foreach (SmartPosterItemData psd in allItemDatas)
        {
            // A linear scan returns the first row with the ID, or null when the list has not been
            // filled yet or holds no such ID.
            if (psd.PosterID == pid)
            {
                return psd;
            }
        }
        return null;
    }

    /// <summary>
    /// Queries the poster by I.
    /// </summary>
    /// <returns>
    /// The poster by I.
    /// </returns>
    /// <param name='pid'>
    /// Pay i.
    /// </param>
    public List<SmartPosterItem> QueryPosterItemsByID(SmartPosterItemIDs pid)
    {
        // Each call returns a new list, so changing it does not touch allPosterItems; it is empty
        // when no loaded poster carries the ID.
        List<SmartPosterItem> spis = new List<SmartPosterItem>();
        foreach (SmartPosterItem spi in allPosterItems)
        {
            if (spi.PosterID == pid)
            {
                spis.Add(spi);
            }
        }
        return spis;
    }

    /// <summary>
    /// 随机按照ID查询一个海报Item
    /// </summary>
    /// <returns>
    /// The random poster by I.
    /// </returns>
    /// <param name='pid'>
    /// Pay i.
    /// </param>
    public SmartPosterItem QueryRandomPosterItemByID(SmartPosterItemIDs pid)
    {
        List<SmartPosterItem> spis = QueryPosterItemsByID(pid);
        // No matching poster gives null instead of indexing an empty list.
        if (spis.Count == 0)
        {
            return null;
        }

        //随机出一个海报
        int index = UnityEngine.Random.Range(0, spis.Count);
        // Random.Range with int bounds excludes the maximum, so with 3 matches the index is 0, 1
        // or 2.
        return spis[index];
    }

    /// <summary>
    /// 按照ID查询一条海报组Data
    /// </summary>
    /// <returns>
    /// The poster set data by I.
    /// </returns>
    /// <param name='sid'>
    /// Sid.
    /// </param>
    public SmartPosterSetData QueryPosterSetDataByID(SmartPosterSetIDs sid)
    {
        // Returns the first row with the set ID, or null before the first refresh or for an ID
        // outside the twenty-nine rows.
        foreach (SmartPosterSetData psd in allSetDatas)
        {
            if (psd.PosterSetID == sid)
            {
                return psd;
            }
        }
        return null;
    }


    /// <summary>
    /// 当前播放的海报组配置是否为强制
    /// </summary>
    /// <returns>
    /// The running set force pay.
    /// </returns>
    public bool IsRunningSetForcePay()
    {
        // The result is false when nothing is queued or when the top set has no running data.
        SmartPosterSet ps = TopRunningPosterSet();
        if (ps == null)
        {
            return false;
        }
        SmartPosterSetData psd = ps.PosterSetDataRunning;
        if (psd == null)
        {
            return false;
        }
        return psd.ForcePay;
    }

    /// <summary>
    /// Tops the running poster set.
    /// </summary>
    /// <returns>
    /// The running poster set.
    /// </returns>
    private SmartPosterSet TopRunningPosterSet()
    {
        // The most recently added set counts as the running one.
        int count = allPosterSets.Count;
        if (count == 0)
        {
            return null;
        }
        else
        {
            return allPosterSets[count - 1];
        }
    }

    /// <summary>
    /// 播放一个海报组
    /// </summary>
    /// <param name='sid'>
    /// Sid.
    /// </param>
    public SmartPosterSet RunPosterSet(SmartPosterSetIDs sid, bool checkBuyHistory = true)
    {
        Debug.Log("播放海报组" + sid);
        //已经屏蔽了海报
        if (maskPoster || !popupChecker.IsPopupEnable(sid))
        {
            return null;
        }

        //如果没有海报组在播放
        if (!IsPosterSetRunning())
        {
            //更新参数
            UpdateCloudParam(CloudUtil.instance.GetDefaultTriggerData());
        }

        //如果有海报组在播放，那么新创建的故事板在海报组播放完成后播放。否则立即播放。
        SmartPosterSet ps = new SmartPosterSet();
        // The buy-history flag is set before IsPosterSetEnable, so it is in place when that check
        // runs.
        ps.IsCheckBuyHistory = checkBuyHistory;
        if (ps.IsPosterSetEnable(sid))
        {
            // The set joins the list before it starts, so IsPosterSetRunning and
            // TopRunningPosterSet see it at once, and the done callback is wired before StartRun
            // can fire it.
            allPosterSets.Add(ps);
            ps.OnPosterSetDone = OnPosterSetDone;
            StartCoroutine(DelayRunPosterSet(ps));
            return ps;
        }
        // A disabled set is never added, so it does not hold off the next configuration refresh.
        return null;
    }

    /// <summary>
    /// Delaies the run poster set.
    /// </summary>
    /// <returns>
    /// The run poster set.
    /// </returns>
    /// <param name='posterSet'>
    /// Poster set.
    /// </param>
    private IEnumerator DelayRunPosterSet(SmartPosterSet posterSet)
    {
        // Waiting until the end of the frame lets RunPosterSet return the set to its caller before
        // StartRun runs.
        yield return new WaitForEndOfFrame();
        posterSet.StartRun();
    }

    private void OnPosterSetDone(SmartPosterSet pst)
    {
        int i;
        // Removes the first entry that is the same object, and an unknown set leaves the list
        // unchanged. Once the last one is removed, the next RunPosterSet refreshes configuration.
        for (i = 0; i < allPosterSets.Count; i++)
        {
            if (pst == allPosterSets[i])
            {
                allPosterSets.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Is the poster set running.
    /// </summary>
    /// <returns>
    /// The poster set running.
    /// </returns>
    private bool IsPosterSetRunning()
    {
        if (allPosterSets.Count > 0)
        {
            return true;
        }
        return false;
    }
}
