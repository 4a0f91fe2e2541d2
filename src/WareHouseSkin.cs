/*
 * Shows every skin in the player's archive in a ReuseGrid, highest P0Power first, and lets a
 * cell's equip button make that skin the current one. OnItemDataSave binds each cell to its config
 * and attaches the equip callback. EquipSkin writes the chosen ID into the archive, then raises
 * the warehouse and character-info change notifications.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class WareHouseSkin : MonoBehaviour 
{
	public GameObject goEntryRoot;
	public GameObject skinGroup;
	public GameObject skinTemp;

	private ReuseGrid reuseGrid;

	void Awake()
	{
		reuseGrid = new ReuseGrid();
		reuseGrid.OnGridCustomSort = OnGridCustomSort;
		reuseGrid.OnItemDataSave = OnItemDataSave;
		reuseGrid.OnItemRefresh = OnItemRefresh;

		reuseGrid.GridRoot = skinGroup;
		reuseGrid.ItemTemplate = skinTemp;
	}

	// Use this for initialization
	void Start () 
	{
		LoadSkins();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}



	public void LoadSkins()
	{
		if (reuseGrid == null)
		{
			return;
		}

		reuseGrid.StartGrid();
		

		Dictionary<string, PlayerSkinDataArchive> playerSkins = DataCenter.instance.PlayerArchive.SkinDatas;

		// No filtering: every archived skin gets a cell.
		foreach (string skinID in playerSkins.Keys)
		{
			reuseGrid.UpdateItem(skinID);
		}
		

		reuseGrid.EndGrid();
	}
	
	

	private void OnItemDataSave(GameObject goGridItem, string itemKey)
	{
		GridItemSkin gridItem = goGridItem.GetComponent<GridItemSkin>();

		// This uses the indexer, so the key must still be in SkinDatas when the grid calls back,
		// or a KeyNotFoundException is thrown.
		PlayerSkinDataArchive dataArchive = DataCenter.instance.PlayerArchive.SkinDatas[itemKey];
		PlayerSkinData configData = DataCenter.instance.GetPlayerSkinData(dataArchive.ID, true);
		gridItem.skinData = configData;
		gridItem.OnEquipBtnClick = OnSkinEquipBtnClick;

		goGridItem.name = configData.ID;
	}

	private void OnItemRefresh(GameObject goGridItem)
	{
		GridItemSkin gridItem = goGridItem.GetComponent<GridItemSkin>();
		gridItem.RefreshInWarehouse();
	}

	/// <summary>
	/// Descending by floored P0Power, so fractional differences vanish. For example, 12.9 and 12.1
	/// both become 12 and return 0.
	/// </summary>
	public static int OnGridCustomSort(Transform lhs, Transform rhs)
	{
		GridItemSkin lhsGridItem = lhs.gameObject.GetComponent<GridItemSkin>();
		int lhsDataArchive_P0Power = Mathf.FloorToInt(lhsGridItem.skinData.P0Power);
		GridItemSkin rhsGridItem = rhs.gameObject.GetComponent<GridItemSkin>();
		int rhsDataArchive_P0Power = Mathf.FloorToInt(rhsGridItem.skinData.P0Power);

		if (lhsDataArchive_P0Power > rhsDataArchive_P0Power)
		{
			return -1;
		}
		else if (lhsDataArchive_P0Power < rhsDataArchive_P0Power)
		{
			return 1;
		}

		return 0;
	}


	public void RefreshSkins()
	{
		if (reuseGrid == null)
		{
			return;
		}

		reuseGrid.RefreshItems();
	}


	
	private void OnSkinEquipBtnClick(GameObject go)
	{
		// GetComponentInParent walks up from the clicked object, so the callback may receive the
		// button or any child of the cell.
		GridItemSkin gridItem = go.GetComponentInParent<GridItemSkin>();
		
		EquipSkin(gridItem.skinData.ID);
	}
	
	
	public void EquipSkin(string skinID)
	{
		// The archive is updated before the two notifications are raised.
		DataCenter.instance.PlayerArchive.SkinID = skinID;
		DataCenter.instance.ChangeWareHouse(WareHouseChanges.SkinEquip);
		DataCenter.instance.ChangeCharInfo();
	}
	
}
