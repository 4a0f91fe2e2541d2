/*
 * Lists the player's items that are flagged to show in the warehouse and whose config counts them
 * as warehouse parts. They go into a ReuseGrid ordered by item ID. Awake configures the grid and
 * its callbacks, and Start runs the first LoadParts. RefreshParts only redraws the cells already
 * present.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class WareHousePart : MonoBehaviour 
{
	public GameObject goEntryRoot;
	public GameObject partGroup;
	public GameObject partTemp;

	private ReuseGrid reuseGrid;

	void Awake()
	{
		reuseGrid = new ReuseGrid();
		reuseGrid.OnGridCustomSort = OnGridCustomSort;
		reuseGrid.OnItemDataSave = OnItemDataSave;
		reuseGrid.OnItemRefresh = OnItemRefresh;

		reuseGrid.GridRoot = partGroup;
		reuseGrid.ItemTemplate = partTemp;
	}

	// Use this for initialization
	void Start () 
	{
		LoadParts();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}



	public void LoadParts()
	{
		if (reuseGrid == null)
		{
			return;
		}

		reuseGrid.StartGrid();
		

		Dictionary<string, PropDataArchive> playerProps = DataCenter.instance.PlayerArchive.PropDatas;

		foreach (string propID in playerProps.Keys)
		{
			PropDataArchive tempArchive = playerProps[propID];
			// Two filters apply in turn. First the archive's ShowInWarehouse flag, then the config
			// lookup. An item with no config is skipped, so every key given to the grid had a
			// config at load time.
			if (!tempArchive.ShowInWarehouse)
			{
				continue;
			}

			PropData tempData = DataCenter.instance.GetPropData(propID, false);
			if (tempData == null || !tempData.IsWarehousePart())
			{
				continue;
			}

			
			reuseGrid.UpdateItem(propID);
		}
		

		reuseGrid.EndGrid();
	}
	
	

	/// <summary>
	/// Binds only the config, not the archive entry, and names the cell after the config's ID.
	/// </summary>
	private void OnItemDataSave(GameObject goGridItem, string itemKey)
	{
		PartGridItem gridItem = goGridItem.GetComponent<PartGridItem>();

		PropData propData = DataCenter.instance.GetPropData(itemKey, false);
		gridItem.propData = propData;
		
		goGridItem.name = propData.ID;
	}

	private void OnItemRefresh(GameObject goGridItem)
	{
		PartGridItem gridItem = goGridItem.GetComponent<PartGridItem>();
		gridItem.Refresh();
	}

	public void RefreshParts()
	{
		if (reuseGrid == null)
		{
			return;
		}

		reuseGrid.RefreshItems();
	}


	public static int OnGridCustomSort(Transform lhs, Transform rhs)
	{
		PartGridItem lhsGridItem = lhs.gameObject.GetComponent<PartGridItem>();
		PartGridItem rhsGridItem = rhs.gameObject.GetComponent<PartGridItem>();

		// Ascending by ID using string.CompareTo, which compares with the current culture. For
		// example "10" sorts before "9".
		return lhsGridItem.propData.ID.CompareTo(rhsGridItem.propData.ID);
	}
}
