/*
 * Groups the reward entries of one dungeon ID; the getter returns the list object itself, so
 * callers add entries to it directly.
 */
using UnityEngine;
using System.Collections.Generic;

//一个副本ID包含关卡集
[System.Serializable]
public class DungeonRewardList {
	public string ID; //这个副本的ID
	
	private List<DungeonRewardData> itemDatas = new List<DungeonRewardData>();
	public DungeonRewardList(){
	}

	public List<DungeonRewardData> ItemDatas{
		get{
			return itemDatas;
		}
	}

}
