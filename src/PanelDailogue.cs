/*
 * Plays the story dialogue shown before the default level. EnterShow collects up to six lines from
 * the level's dialogue data, skipping incomplete ones, and either shows the first line or starts
 * the level at once when none remain. Each line is drawn in one of the goDailogues boxes. The
 * box's next button calls OnNextBtnClick, which advances the line and the box index together and
 * starts the level through panelPreBattle after the last line.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 对话界面
/// </summary>
public class PanelDailogue : MonoBehaviour
{
    // 对话框的数量
    public List<GameObject> goDailogues = new List<GameObject>();
    /// <summary>
    /// Position in goDailogues of the box showing the current line; it wraps around the list.
    /// </summary>
    private int dailoguesIndex = 0;
    public int DailoguesIndex
    {
        get { return dailoguesIndex; }
        set { dailoguesIndex = value; }
    }

    private List<DailogueItemData> itemDatas = new List<DailogueItemData>();

    /// <summary>
    /// Index into itemDatas of the line currently on screen.
    /// </summary>
    private int dataIndex = 0;
    public int DataIndex
    {
        get { return dataIndex; }
        set { dataIndex = value; }
    }

    private EntryUIController entryController;

    void Awake()
    {
        entryController = this.GetComponent<EntryUIController>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    // 进场逻辑
    public void EnterShow()
    {
        entryController.goPanelDailogue.SetActive(true);

        LevelData data = DataCenter.instance.GetDefaultLevelData();
        DailogueData dailogue = DataCenter.instance.GetDailogueData(data.ID);

        // 准备对话数据
        DailoguesIndex = 0;
        DataIndex = 0;

        itemDatas.Clear();

        // Each of the six speaker and content pairs becomes a line only when complete. Incomplete
        // pairs are dropped, so the lines after a gap move up.
        DailogueItemData itemData = CreateItemData(dailogue.ID, dailogue.SpeakerID1, dailogue.Content1);
        if (itemData != null)
        {
            itemDatas.Add(itemData);
        }

        itemData = CreateItemData(dailogue.ID, dailogue.SpeakerID2, dailogue.Content2);
        if (itemData != null)
        {
            itemDatas.Add(itemData);
        }

        itemData = CreateItemData(dailogue.ID, dailogue.SpeakerID3, dailogue.Content3);
        if (itemData != null)
        {
            itemDatas.Add(itemData);
        }

        itemData = CreateItemData(dailogue.ID, dailogue.SpeakerID4, dailogue.Content4);
        if (itemData != null)
        {
            itemDatas.Add(itemData);
        }

        itemData = CreateItemData(dailogue.ID, dailogue.SpeakerID5, dailogue.Content5);
        if (itemData != null)
        {
            itemDatas.Add(itemData);
        }

        itemData = CreateItemData(dailogue.ID, dailogue.SpeakerID6, dailogue.Content6);
        if (itemData != null)
        {
            itemDatas.Add(itemData);
        }

        if (itemDatas.Count == 0)
        {
            // 没有对话则直接进入准备战斗界面
            entryController.panelPreBattle.StartLevel(data);
            return;
        }

        // 显示第一个对话框
        ShowDailogue();
    }

    private DailogueItemData CreateItemData(string levelID, string speakerID, string content)
    {
        DailogueItemData itemData = null;
        // Returns null when the level ID, speaker ID or content is empty, which tells EnterShow to
        // skip that pair.
        if (ExtensionHelper.IsEmptyString(levelID) || ExtensionHelper.IsEmptyString(speakerID) || ExtensionHelper.IsEmptyString(content))
        {
            return itemData;
        }

        itemData = new DailogueItemData();
        itemData.ID = levelID;
        itemData.Content = content;
        itemData.speakerData = DataCenter.instance.GetSpeakerData(speakerID);

        return itemData;
    }

    // 显示对话框
    private void ShowDailogue()
    {
        DailogueItemData data = itemDatas[DataIndex];
        for (int i = 0; i < goDailogues.Count; i++)
        {
            GameObject go = goDailogues[i];
            // Only the box at DailoguesIndex is shown. Its handler is assigned with = rather than
            // +=, so reusing a box does not stack calls.
            if (i == DailoguesIndex)
            {
                go.SetActive(true);
                DailogueItem item = go.GetComponent<DailogueItem>();
                item.ItemData = data;
                item.OnNextBtnClick = OnNextBtnClick;
            }
            else
            {
                go.SetActive(false);
            }
        }
    }

    // =============== 响应事件处理 =================

    // 下一步按钮点击响应
    private void OnNextBtnClick(GameObject go)
    {
        if (!NextDailogue())
        {
            // 进入指定关卡的准备战斗界面
            LevelData levelData = DataCenter.instance.GetDefaultLevelData();
            entryController.panelPreBattle.StartLevel(levelData);
        }
    }

    // 下一句对话，如果没有下一句则进入准备战斗界面
    private bool NextDailogue()
    {
        if (goDailogues.Count == 0)
        {
            Debug.Log("没有可用于显示的对话框！");
            return false;
        }

        // 统计打点
        LevelData levelData = DataCenter.instance.GetDefaultLevelData();
        // Analytics are recorded only for levels up to 3 at the lowest difficulty values, labelled
        // with the 1-based number of the line just read.
        if (levelData.Level <= 3 && levelData.HardLevel <= 1)
        {
            // 只统计到3章，这样才有统计校验的意义
            AnalyseUtil.CountEventOnceTutorial(levelData.GetHardDsp() + "关卡" + levelData.Level + "剧情" + (dataIndex + 1));
        }

        // 取得下一个
        dataIndex++;
        // Moving past the last line returns false, which makes OnNextBtnClick start the level.
        if (dataIndex >= itemDatas.Count)
        {
            return false;
        }

        // With two boxes and three lines, the boxes used are 0, 1, then 0 again.
        DailoguesIndex++;
        if (DailoguesIndex >= goDailogues.Count)
        {
            dailoguesIndex = 0;
        }

        ShowDailogue();
        return true;
    }

    // 切换到上一个对话框
    private bool PrevDailogue()
    {
        if (goDailogues.Count == 0)
        {
            Debug.Log("没有可用于显示的对话框！");
            return false;
        }

        // 取得下一个
        dataIndex++;
        if (dataIndex >= itemDatas.Count)
        {
            return false;
        }

        DailoguesIndex--;
        if (dailoguesIndex < 0)
        {
            DailoguesIndex = goDailogues.Count - 1;
        }

        ShowDailogue();
        return true;
    }
}
