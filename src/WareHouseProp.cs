/*
 * Shows the player's warehouse-visible items whose config marks them as warehouse props, one cell
 * per item ID in a ReuseGrid. The grid's callbacks bind each cell to its PropData, redraw it, and
 * sort cells by ID. Start fills the grid once. Call LoadProps again to re-filter, or RefreshProps
 * to redraw only.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class WareHouseProp : MonoBehaviour 
{
	public GameObject goEntryRoot;
	public GameObject propGroup;
	public GameObject propTemp;

	private ReuseGrid reuseGrid;

	void Awake()
	{
		reuseGrid = new ReuseGrid();
		reuseGrid.OnGridCustomSort = OnGridCustomSort;
		reuseGrid.OnItemDataSave = OnItemDataSave;
		reuseGrid.OnItemRefresh = OnItemRefresh;

		reuseGrid.GridRoot = propGroup;
		reuseGrid.ItemTemplate = propTemp;
	}

	// Use this for initialization
	void Start () 
	{
		LoadProps();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}



	public void LoadProps()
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
			// Hidden archive entries are dropped before any config lookup is made.
			if (!tempArchive.ShowInWarehouse)
			{
				continue;
			}

			PropData tempData = DataCenter.instance.GetPropData(propID, false);
			// A missing config skips the item instead of failing. Items that are not warehouse
			// props belong to other lists, such as the parts list.
			if (tempData == null || !tempData.IsWarehouseProp())
			{
				continue;
			}

			
			reuseGrid.UpdateItem(propID);
		}
		

		reuseGrid.EndGrid();
	}
	
	

	/// <summary>
	/// The key is the item ID, so the same ID fetches the config the load loop checked.
	/// </summary>
	private void OnItemDataSave(GameObject goGridItem, string itemKey)
	{
		PropGridItem gridItem = goGridItem.GetComponent<PropGridItem>();

		PropData propData = DataCenter.instance.GetPropData(itemKey, false);
		gridItem.propData = propData;
		
		goGridItem.name = propData.ID;
	}

	private void OnItemRefresh(GameObject goGridItem)
	{
		PropGridItem gridItem = goGridItem.GetComponent<PropGridItem>();
		gridItem.Refresh();
	}

	public void RefreshProps()
	{
		if (reuseGrid == null)
		{
			return;
		}

		reuseGrid.RefreshItems();
	}


	public static int OnGridCustomSort(Transform lhs, Transform rhs)
	{
		PropGridItem lhsGridItem = lhs.gameObject.GetComponent<PropGridItem>();
		PropGridItem rhsGridItem = rhs.gameObject.GetComponent<PropGridItem>();
		
		// Plain string order on ID, ascending. Equal IDs return 0.
		return lhsGridItem.propData.ID.CompareTo(rhsGridItem.propData.ID);
	}

}
