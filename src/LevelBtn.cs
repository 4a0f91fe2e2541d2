/*
 * Drives one level button on a level-select map. It shows zero to three earned stars and a list of
 * unlock conditions beneath the button. ShowUnlockCond reads up to three conditions from a
 * LevelData, turns each into text with LevelUnlockDsp, and fills pooled LevelUnlockDscItem rows
 * cloned from goUnlockDspTemp into a UIGrid. Awake caches that grid from goUnlockCond, so Awake
 * must run before ShowUnlockCond.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelBtn : MonoBehaviour {

    public GameObject activeEffect;
    public UISprite starEnable1; //星级图标
    public UISprite starDisable1; //星级图标
    public UISprite starEnable2; //星级图标
    public UISprite starDisable2; //星级图标
    public UISprite starEnable3; //星级图标
    public UISprite starDisable3; //星级图标

    public GameObject lockIcon; //锁图标

    public GameObject goUnlockCond;
    private UIGrid condGrid;
    public GameObject goUnlockDspTemp;
    public string levelIDNormal = "81101";
    public string levelIDHard = "82101";
    public string levelIDHell = "83101";
    /// <summary>
    /// Difficulty 1, 2 and 3 pick the normal, hard and hell IDs. Any other value, such as 0 or 4,
    /// falls back to the normal ID.
    /// </summary>
    public string LevelID(int hard)
    {
        switch (hard)
        {
            case 1:
                return levelIDNormal;
            case 2:
                return levelIDHard;
            case 3:
                return levelIDHell;
            default:
                return levelIDNormal;
        }
    }

    /// <summary>
    /// Pool of condition rows created so far. Rows are reused across ShowUnlockCond calls and are
    /// only ever hidden, never removed.
    /// </summary>
    private List<LevelUnlockDscItem> condList = new List<LevelUnlockDscItem>();

    void Awake()
    {
        this.condGrid = goUnlockCond.GetComponent<UIGrid>();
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
    /// Each star slot has an enabled and a disabled sprite, and exactly one of the pair is shown.
    /// For amount 2, slots 1 and 2 show enabled and slot 3 shows disabled. Values outside 0 to 3
    /// match no case and leave all six sprites as they were.
    /// </summary>
    public void SetStar(int amount)
    {
        switch (amount)
        {
            case 0:
                starEnable1.gameObject.SetActive(false);
                starEnable2.gameObject.SetActive(false);
                starEnable3.gameObject.SetActive(false);
                starDisable1.gameObject.SetActive(true);
                starDisable2.gameObject.SetActive(true);
                starDisable3.gameObject.SetActive(true);
                break;
            case 1:
                starEnable1.gameObject.SetActive(true);
                starEnable2.gameObject.SetActive(false);
                starEnable3.gameObject.SetActive(false);
                starDisable1.gameObject.SetActive(false);
                starDisable2.gameObject.SetActive(true);
                starDisable3.gameObject.SetActive(true);
                break;
            case 2:
                starEnable1.gameObject.SetActive(true);
                starEnable2.gameObject.SetActive(true);
                starEnable3.gameObject.SetActive(false);
                starDisable1.gameObject.SetActive(false);
                starDisable2.gameObject.SetActive(false);
                starDisable3.gameObject.SetActive(true);
                break;
            case 3:
                starEnable1.gameObject.SetActive(true);
                starEnable2.gameObject.SetActive(true);
                starEnable3.gameObject.SetActive(true);
                starDisable1.gameObject.SetActive(false);
                starDisable2.gameObject.SetActive(false);
                starDisable3.gameObject.SetActive(false);
                break;
        }
    }

    public void HideUnlockCond()
    {
        goUnlockCond.SetActive(false);
    }

    public void ShowUnlockCond(LevelData levelData)
    {
        // Conditions whose type is 0 are skipped. conds and conds_ar are filled in step, so the
        // same index pairs a condition type with its value.
        List<int> conds = new List<int>();
        List<int> conds_ar = new List<int>();
        if (levelData.UnlockCondition1 != 0)
        {
            conds.Add(levelData.UnlockCondition1);
            conds_ar.Add(levelData.UnlockCondition1Ar);
        }
        if (levelData.UnlockCondition2 != 0)
        {
            conds.Add(levelData.UnlockCondition2);
            conds_ar.Add(levelData.UnlockCondition2Ar);
        }
        if (levelData.UnlockCondition3 != 0)
        {
            conds.Add(levelData.UnlockCondition3);
            conds_ar.Add(levelData.UnlockCondition3Ar);
        }

        // With no conditions the whole block is hidden and the pool is left untouched.
        if (conds.Count == 0)
        {
            goUnlockCond.SetActive(false);
            return;
        }

        goUnlockCond.SetActive(true);
        // The template itself stays hidden; only its clones are shown as rows.
        goUnlockDspTemp.SetActive(false);

        // The pool size is taken before the loop, so rows created in this call are not counted as
        // spares. With 3 pooled rows and 1 condition, row 0 is reused and rows 1 and 2 are hidden
        // by the loop after this one.
        int count_ui = condList.Count;
        int used = 0;
        for (int i = 0; i < conds.Count; i++)
        {
            LevelUnlockDscItem gridItem = null; //UI数据实体
            if (used < count_ui)
            {
                gridItem = condList[used];
                used = used + 1;
            }
            else
            {
                GameObject uiItem = GameObject.Instantiate(goUnlockDspTemp) as GameObject;
                uiItem.SetActive(true);
                condGrid.AddChild(uiItem.transform);
                // The clone is given the template's local scale after it has been added under the
                // grid.
                uiItem.transform.localScale = goUnlockDspTemp.transform.localScale;
                gridItem = uiItem.GetComponent<LevelUnlockDscItem>();
                condList.Add(gridItem);
            }
            gridItem.gameObject.SetActive(true);
            string dsp_desc = LevelUnlockDsp(conds[i], conds_ar[i]);
            RefreshItem(dsp_desc, conds[i], gridItem);
        }

        for (; used < count_ui; used++)
        {
            condList[used].gameObject.SetActive(false);
        }

        condGrid.repositionNow = true;
        condGrid.Reposition();
    }


    private void RefreshItem(string dsc, int cond, LevelUnlockDscItem item)
    {
        // An empty description hides the row even though ShowUnlockCond has just activated it.
        // LevelUnlockDsp returns an empty description for type 0 or an unlisted condition type.
        if (string.IsNullOrEmpty(dsc))
        {
            item.gameObject.SetActive(false);
        }
        else
        {
            item.gameObject.SetActive(true);
            // The star sprite is shown only for condition type 1.
            if (cond == 1)
            {
                item.starSprite.gameObject.SetActive(true);
            }
            else
            {
                item.starSprite.gameObject.SetActive(false);
            }
            item.dscLabel.text = dsc;
        }
    }

    /// <summary>
    /// Builds the Chinese unlock text for one condition. condAr is a count for the star and
    /// character-level conditions. For the two level conditions it is a level ID, which is looked
    /// up in DataCenter to name the level's difficulty and level number.
    /// </summary>
    private string LevelUnlockDsp(int cond, int condAr)
    {
        string condition = string.Empty;
        switch (cond)
        {
            case 0:
                break;
            case (int)LEVEL_UNLOCK_TYPE.NUM_STAR:
                condition = "累计收集" + condAr + "星后解锁";
                break;
            case (int)LEVEL_UNLOCK_TYPE.CHARACTOR_LEVEL:
                condition = "人物到达" + condAr + "级后解锁";
                break;
            case (int)LEVEL_UNLOCK_TYPE.LEVEL_UNLOCK:
                LevelData levelData3 = DataCenter.instance.GetLevelData(condAr.ToString());
                condition = "解锁" + levelData3.GetHardDsp() + "关卡" + levelData3.Level + "后解锁";
                break;
            case (int)LEVEL_UNLOCK_TYPE.LEVEL_PASS:
                LevelData levelData4 = DataCenter.instance.GetLevelData(condAr.ToString());
                condition = "通关" + levelData4.GetHardDsp() + "关卡" + levelData4.Level + "后解锁";
                break;
        }
        return condition;
    }
}
