/*
 * Fills a recycled grid with the player's weapons, keyed by sequence ID and filtered by category.
 * Hidden weapons and weapons that fail IsTakeWeapon are left out. Awake finds the
 * EntryUIController, configures the grid, and subscribes the category buttons. A category click
 * resets the scroll view if it has moved and reloads. Each cell gets equip, sell and enhance
 * callbacks. Equip opens the hand-choice dialog, sell goes to the entry controller's sell dialog,
 * and enhance goes to the gun-status panel.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class WareHouseWeapon : MonoBehaviour 
{
	public GameObject goEntryRoot;
	public WeaponEquipHandDialog handDialog;
	public GameObject gunGroup;
	public GameObject gunTemp;
	/// <summary>
	/// The list index picks the filter in OnCategoryBtnClick: 0 All, 1 Rifle, 2 Snipe, 3 Scatter, 4
	/// Gatling.
	/// </summary>
	public List<GameObject> goCategoryBtns = new List<GameObject>();
	public GameObject goWeaponContent;

	private EntryUIController entryController;
	private ReuseGrid reuseGrid;
	private Vector3 weaponContentPoint = Vector3.zero;
	private WeaponTypes showWeaponType = WeaponTypes.All;

	void Awake()
	{
		// goEntryRoot must carry an EntryUIController, because sell and enhance go through it.
		entryController = goEntryRoot.GetComponent<EntryUIController>();

		reuseGrid = new ReuseGrid();
		reuseGrid.OnGridCustomSort = OnGridCustomSort;
		reuseGrid.OnItemDataSave = OnItemDataSave;
		reuseGrid.OnItemRefresh = OnItemRefresh;

		reuseGrid.GridRoot = gunGroup;
		reuseGrid.ItemTemplate = gunTemp;


		foreach (GameObject goCategoryBtn in goCategoryBtns)
		{
			UIEventListener.Get(goCategoryBtn).onClick += OnCategoryBtnClick;
		}

		weaponContentPoint = goWeaponContent.transform.position;
	}

	// Use this for initialization
	void Start () 
	{
		LoadWeapons();
	}
	
	// Update is called once per frame
	void Update () 
	{

	}


	
	private void OnCategoryBtnClick(GameObject goToggleBtn)
	{
		int index = -1;
		for (int i = 0; i < goCategoryBtns.Count; i++)
		{
			if (goCategoryBtns[i] == goToggleBtn)
			{
				index = i;
				break;
			}
		}

		// Any button beyond the first five leaves the filter at Identity, which then limits the
		// list to weapons of that type.
		WeaponTypes targetType = WeaponTypes.Identity;
		switch (index)
		{
		case 0:
			targetType = WeaponTypes.All;
			break;
		case 1:
			targetType = WeaponTypes.Rifle;
			break;
		case 2:
			targetType = WeaponTypes.Snipe;
			break;
		case 3:
			targetType = WeaponTypes.Scatter;
			break;
		case 4:
			targetType = WeaponTypes.Gatling;
			break;
		default:
			break;
		}

		// Re-clicking the active category leaves the scroll position and the list untouched.
		if (showWeaponType == targetType)
		{
			return;
		}

		
		showWeaponType = targetType;
		// Same check as the mercenary list: ResetPosition runs only if the content has moved from
		// where it was in Awake.
		ResetScrollPosition(weaponContentPoint, goWeaponContent);
		
		LoadWeapons();
	}

	private void ResetScrollPosition(Vector3 startPoint, GameObject goContent)
	{
		// 相同的ScrollView，无需重置
		if (startPoint != goContent.transform.position)
		{
			UIScrollView sv = goContent.GetComponent<UIScrollView>();
			sv.ResetPosition();
		}
	}



	public void LoadWeapons()
	{
		if (reuseGrid == null)
		{
			return;
		}

		// Everything from here to EndGrid runs on every load, including each category switch.
		reuseGrid.StartGrid();

		
		// 清空佣兵上的装备
		DataCenter.instance.PlayerArchive.UpdateMercWeaponEquip();
		Dictionary<string, WeaponDataArchive> playerWeapons = DataCenter.instance.PlayerArchive.WeaponDatas;

		foreach (string weaponSeqID in playerWeapons.Keys)
		{
			// 跳过重复道具
			WeaponDataArchive tempWeaponArchive = playerWeapons[weaponSeqID];
			if (tempWeaponArchive.IsHdieWeapon)
			{
				continue;
			}

			

			
			WeaponStarData configData = DataCenter.instance.GetWeaponStarData(tempWeaponArchive.WeaponID, true);

			
			// The category filter runs before the IsTakeWeapon check, and both just skip the
			// entry.
			if (showWeaponType != WeaponTypes.All && configData.WeaponBaseData.WeaponType != showWeaponType)
			{
				continue;
			}


			// 跳过新手枪械
			if (!configData.WeaponBaseData.IsTakeWeapon())
			{
				continue;
			}

			
			// Keys are sequence IDs, not weapon IDs, so two copies of one weapon get separate
			// cells.
			reuseGrid.UpdateItem(weaponSeqID);
		}
		

		reuseGrid.EndGrid();
	}
	
	

	/// <summary>
	/// The GameObject is named after WeaponID, so copies of the same weapon share a name.
	/// </summary>
	private void OnItemDataSave(GameObject goGridItem, string itemKey)
	{
		WeaponGridItem gridItem = goGridItem.GetComponent<WeaponGridItem>();

		WeaponDataArchive dataArchive = DataCenter.instance.PlayerArchive.WeaponDatas[itemKey];
		gridItem.dataArchive = dataArchive;
		gridItem.OnEquipBtnClick = OnWeaponEquipBtnClick;
		gridItem.OnSellBtnClick = OnWeaponSellBtnClick;
		gridItem.OnEnhanceBtnClick = OnWeaponEnhanceBtnClick;

		goGridItem.name = dataArchive.WeaponID;
	}

	private void OnItemRefresh(GameObject goGridItem)
	{
		WeaponGridItem gridItem = goGridItem.GetComponent<WeaponGridItem>();
		gridItem.RefreshInWarehouse();
	}
	
	/// <summary>
	/// Config is fetched from DataCenter on each comparison. The order is base P0Power, then
	/// P0PowerOnLevel at the archive level, then config Star, each descending. Example: base 80 vs
	/// 80 ties, then on-level 96 vs 90 returns -1, so lhs comes first.
	/// </summary>
	public static int OnGridCustomSort(Transform lhs, Transform rhs)
	{
		WeaponGridItem lhsGridItem = lhs.gameObject.GetComponent<WeaponGridItem>();
		WeaponGridItem rhsGridItem = rhs.gameObject.GetComponent<WeaponGridItem>();

		WeaponStarData lhsConfigData = DataCenter.instance.GetWeaponStarData(lhsGridItem.dataArchive.WeaponID, true);
		WeaponStarData rhsConfigData = DataCenter.instance.GetWeaponStarData(rhsGridItem.dataArchive.WeaponID, true);

		float lhsBasePower = lhsConfigData.WeaponBaseData.P0Power;
		float rhsBasePower = rhsConfigData.WeaponBaseData.P0Power;

		if (lhsBasePower > rhsBasePower)
		{
			return -1;
		}
		else if (lhsBasePower < rhsBasePower)
		{
			return 1;
		}


		lhsBasePower = lhsConfigData.WeaponBaseData.P0PowerOnLevel(lhsGridItem.dataArchive.Level);
		rhsBasePower = rhsConfigData.WeaponBaseData.P0PowerOnLevel(rhsGridItem.dataArchive.Level);
		
		if (lhsBasePower > rhsBasePower)
		{
			return -1;
		}
		else if (lhsBasePower < rhsBasePower)
		{
			return 1;
		}

		int lhsStar = lhsConfigData.Star;
		int rhsStar = rhsConfigData.Star;
		if (lhsStar > rhsStar)
		{
			return -1;
		}
		else if (lhsStar < rhsStar)
		{
			return 1;
		}
		
		return 0;
	}


	public void RefreshWeapons()
	{
		if (reuseGrid == null)
		{
			return;
		}

		reuseGrid.RefreshItems();
	}


	/// <summary>
	/// GetComponentInParent is used here, while sell and enhance use GetComponent. Those two
	/// therefore need the callback argument to be the cell object itself.
	/// </summary>
	private void OnWeaponEquipBtnClick(GameObject goWeaponGridItem)
	{
		WeaponGridItem gridItem = goWeaponGridItem.GetComponentInParent<WeaponGridItem>();

		EquipWeapon(gridItem.dataArchive.SeqID);
	}


	/// <summary>
	/// Nothing is equipped here. The ID is stored on the dialog, and the equip happens when a hand
	/// is chosen there.
	/// </summary>
	public void EquipWeapon(string weaponSeqID)
	{
		handDialog.WeaponSeqID = weaponSeqID;
		handDialog.EnterShow();
	}

	private void OnWeaponSellBtnClick(GameObject goWeaponGridItem)
	{
		WeaponGridItem gridItem = goWeaponGridItem.GetComponent<WeaponGridItem>();
		entryController.ShowSellWeaponDialog(gridItem.dataArchive.SeqID);
	}

	private void OnWeaponEnhanceBtnClick(GameObject goWeaponGridItem)
	{
		WeaponGridItem gridItem = goWeaponGridItem.GetComponent<WeaponGridItem>();
		entryController.panelGunStatus.ShowWeaponEnhance(gridItem.dataArchive);
	}
	
}
