/*
 * Fills the dungeon-over panel when a dungeon run ends. EnterShow reads the player's dungeon
 * archive, picks the reward entries for the rounds cleared in this run, grants them and lists them
 * in a grid of pooled reward items. On a full clear it also resets the saved dungeon progress to
 * round 1. The OK button then opens the level-up panel if one is pending, and otherwise leaves the
 * battle as a pass.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelBattleDungeonOver : MonoBehaviour {

    public GameObject goPanelBattleDungeonOver;

    public UILabel currentRound;
    public UILabel bestRound;
    public GameObject goOkBtn;
    public GameObject goItemTemp;
    public UIGrid contentGrid;

    /// <summary>
    /// 战斗中的奖励
    /// </summary>
    private List<DungeonRewardItem> gridItems = new List<DungeonRewardItem>();

    private BattleUIController battleController;
	// Use this for initialization
	void Awake () {
        // Found on this same GameObject, and OnOkBtnClick depends on it being there.
        battleController = GetComponent<BattleUIController>();
	}

    void Start() {
        UIEventListener.Get(goOkBtn).onClick += s =>
                {
                    OnOkBtnClick(s);
                };
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void EnterShow()
    {
        goPanelBattleDungeonOver.SetActive(true);

        DungeonDataArchive archive = DataCenter.instance.PlayerArchive.GetDungeonArchive();

        currentRound.text = "第" + archive.LastRound + "波";
        bestRound.text = "第" + archive.BestRound + "波";

        List<DungeonRewardData> dropInfos = new List<DungeonRewardData>();
        
        // Ending without a pass on the same round the run began means no round was cleared. An
        // empty list is shown, which also hides any pooled items left from an earlier show, and
        // nothing is granted.
        if (!DataCenter.dungeronPassed && DataCenter.dungeronStartRound == archive.LastRound)
        {
            ShowDropInfos(dropInfos);
            return;
        }

        DungeonRewardList rewardList = DataCenter.instance.GetDungeonRewardList(archive.ID);

        List<DungeonRewardData> rw_list = rewardList.ItemDatas;
        for (int i = 0; i < rw_list.Count; i++)
        {
            DungeonRewardData item = rw_list[i];
            // A clear rewards every entry from the starting round upward. Otherwise only rounds
            // from the start round up to, but not including, LastRound count: start 3 and
            // LastRound 6 give rounds 3, 4 and 5.
            if (DataCenter.dungeronPassed) // 通过
            {
                if (item.dataKey.Round >= DataCenter.dungeronStartRound)
                {
                    DungeonRewardData rewardData = DungeonRewardData.Create(item);
                    rewardData.UpdateFirstDropData(archive);
                    if (archive.DrawMaxRound < item.dataKey.Round) // 更新最大抽取奖励的次数
                    {
                        archive.DrawMaxRound = item.dataKey.Round;
                    }
                    dropInfos.Add(rewardData);
                }
            }
            else
            {
                if (item.dataKey.Round >= DataCenter.dungeronStartRound && item.dataKey.Round < archive.LastRound)
                {
                    DungeonRewardData rewardData = DungeonRewardData.Create(item);
                    rewardData.UpdateFirstDropData(archive);
                    if (archive.DrawMaxRound < item.dataKey.Round) // 更新最大抽取奖励的次数
                    {
                        archive.DrawMaxRound = item.dataKey.Round;
                    }
                    dropInfos.Add(rewardData);
                }
            }
        
        }

        // AddGoods runs first because it rewrites the amounts held in dropInfos, so the panel
        // shows the adjusted amounts.
        AddGoods(dropInfos);
        ShowDropInfos(dropInfos);

        // This reset must come after the loop, which still reads dungeronPassed. Clearing the flag
        // keeps the next EnterShow from treating a later run as a clear.
        if (DataCenter.dungeronPassed) // 通关重置副本进度
        {
            DataCenter.dungeronPassed = false;
            DungeonKey dk = new DungeonKey();
            dk.ID = archive.ID;
            dk.Round = 1;
            DataCenter.instance.SaveDefaultDungeon(dk);
            DataCenter.instance.PlayerArchive.ResetDungeonRound();
            archive.PassedTimes++;
        }
    }

    private void ShowDropInfos(List<DungeonRewardData> itemDatas)
    {
        // The template is only a source for clones and stays hidden.
        goItemTemp.SetActive(false);

        int itemLen = gridItems.Count;

        int index = 0;

        // The gridItems pool is reused in order. With 5 pooled items and 3 rewards, items 0 to 2
        // are reused and items 3 and 4 are hidden; with 7 rewards, all 5 are reused and 2 are
        // cloned from the template.
        for (int i = 0; i < itemDatas.Count; ++i)
        {
            DungeonRewardItem item = null;
            if (index < itemLen)
            {
                gridItems[index].gameObject.SetActive(true);
                item = gridItems[index];
                ++index;
            }
            else
            {
                GameObject newItem = GameObject.Instantiate(goItemTemp) as GameObject;
                newItem.SetActive(true);

                item = newItem.GetComponent<DungeonRewardItem>();

                contentGrid.AddChild(newItem.transform);

                // The clone's scale is copied from the template after it is placed under the grid.
                newItem.transform.localScale = goItemTemp.transform.localScale;

                gridItems.Add(item);
            }
            item.OpenBox = true;
            item.ItemData = itemDatas[i];
        }

        for (; index < itemLen; ++index)
        {
            gridItems[index].gameObject.SetActive(false);
        }

        // Forces the grid to lay out again now that items were shown, hidden or added.
        contentGrid.repositionNow = true;
        contentGrid.Reposition();
    }

    private void AddGoods(List<DungeonRewardData> dropInfos)
    {
        for (int i = 0; i < dropInfos.Count; ++i)
        {
            DungeonRewardData dropInfo = dropInfos[i];
            // The amounts of the A and B items are replaced in place by their VIP-adjusted values.
            // Item1 to Item3 are then granted with the dungeon-reward reason.
            dropInfo.AItem1Amount = VipEnhance(dropInfo.AItem1, dropInfo.AItem1Amount);
            dropInfo.AItem2Amount = VipEnhance(dropInfo.AItem2, dropInfo.AItem2Amount);
            dropInfo.AItem3Amount = VipEnhance(dropInfo.AItem3, dropInfo.AItem3Amount);
            dropInfo.BItem1Amount = VipEnhance(dropInfo.BItem1, dropInfo.BItem1Amount);
            dropInfo.BItem2Amount = VipEnhance(dropInfo.BItem2, dropInfo.BItem2Amount);
            dropInfo.BItem3Amount = VipEnhance(dropInfo.BItem3, dropInfo.BItem3Amount);
            DataCenter.instance.AddGoods(dropInfo.Item1, dropInfo.Item1Amount, GoodsReasons.DungeonReward);
            DataCenter.instance.AddGoods(dropInfo.Item2, dropInfo.Item2Amount, GoodsReasons.DungeonReward);
            DataCenter.instance.AddGoods(dropInfo.Item3, dropInfo.Item3Amount, GoodsReasons.DungeonReward);
        }
    }

    /// <summary>
    /// Only goods "63004" has its amount passed through the VIP query, and any other ID comes back
    /// unchanged.
    /// </summary>
    private int VipEnhance(string goodsID, int inAmount)
    {
        int outAmount = inAmount;
        switch (goodsID)
        {
            case "63004":
                outAmount = VipCenter.instance.QueryEnhanceExpPlus2(inAmount);
                break;
        }
        return outAmount;
    }

    void OnOkBtnClick(GameObject go) 
    {
        // A pending level-up comes first, and the battle is exited as a pass only when no level-up
        // is flagged.
        if (battleController.panelBattleLevelUp.IsLevelUp)
        {
            battleController.panelBattleLevelUp.EnterShow();
        }
        else
            battleController.BattleExit(BattleLevelOver.Pass);
    
    }
}
