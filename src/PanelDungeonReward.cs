/*
 * Shows the reward preview for the current default dungeon in a pooled grid of cells. ShowDialog
 * activates the panel and rebuilds the grid only when the default dungeon's key differs from the
 * one last shown. Refresh reuses existing cells, clones the hidden template when it needs more and
 * hides any leftovers. Closing calls the optional callback first and then hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelDungeonReward : MonoBehaviour
{
    public delegate void DialogBtnDelegate(GameObject dialog);
    /// <summary>
    /// Called with this component's GameObject, not goPanelDungeonReward, when the close button is
    /// clicked and before the panel is hidden; may be left null.
    /// </summary>
    public DialogBtnDelegate OnCloseBtnClick;

    public GameObject goPanelDungeonReward;
    public GameObject goCloseBtn;

    public GameObject goItemTemp;
    public UIGrid contentGrid;

    private DungeonKey currentKey;
    /// <summary>
    /// Cell pool kept across refreshes; it only grows, and surplus cells are hidden rather than
    /// destroyed.
    /// </summary>
    private List<DungeonRewardItem> gridItems = new List<DungeonRewardItem>();

    private void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(goCloseBtn).onClick += OnCloseClicked;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnCloseClicked(GameObject go)
    {
        if (OnCloseBtnClick != null)
        {
            OnCloseBtnClick(this.gameObject);
        }
        goPanelDungeonReward.SetActive(false);
    }

    public void ShowDialog()
    {
        goPanelDungeonReward.SetActive(true);

        DungeonData defaultDungeonData = DataCenter.instance.GetDefaultDungeonData();
        // Skips the rebuild when the same dungeon is shown again, so the grid keeps its previous
        // contents.
        if (defaultDungeonData.dataKey.IsEqual(currentKey)) return;
        currentKey = defaultDungeonData.dataKey;
        Refresh();
    }

    private void Refresh()
    {
        List<DungeonRewardData> dataList = DataCenter.instance.GetDungeonRewardList(currentKey.ID).ItemDatas;
        DungeonDataArchive dungeonA = DataCenter.instance.PlayerArchive.GetDungeonArchive();

        // The template stays hidden so it never appears as a cell; clones are activated
        // explicitly.
        goItemTemp.SetActive(false);
        int gridCount = gridItems.Count;
        int usedCount = 0;
        for (int i = 0; i < dataList.Count; i++)    //更新或创建需要的UI,如果已有格子超过需要数量，则隐藏多余格子
        {
            DungeonRewardItem item = null;
            // Example: with 5 pooled cells and 3 rewards, cells 0 to 2 are reused and the trailing
            // loop hides cells 3 and 4; with 2 pooled cells and 4 rewards, 2 are reused and 2 are
            // cloned.
            if (usedCount < gridCount)
            {
                gridItems[usedCount].gameObject.SetActive(true);
                item = gridItems[usedCount];
                usedCount++;
            }
            else
            {
                GameObject goItem = GameObject.Instantiate(goItemTemp);
                goItem.SetActive(true);
                item = goItem.GetComponent<DungeonRewardItem>();
                contentGrid.AddChild(goItem.transform);
                goItem.transform.localScale = goItemTemp.transform.localScale;
                gridItems.Add(item);
            }
            DungeonRewardData ItemData = DungeonRewardData.Create(dataList[i]);
            ItemData.UpdateFirstDropData(dungeonA);
            item.ItemData = ItemData;
        }

        for (; usedCount < gridCount; usedCount++)
        {
            gridItems[usedCount].gameObject.SetActive(false);
        }

        contentGrid.repositionNow = true;
        contentGrid.Reposition();
    }
}
