/*
 * Fills a recycled grid with the player's mercenaries, optionally narrowed to one weapon category.
 * Awake hands the grid its root, its template and three callbacks, records the scroll content's
 * starting position, and subscribes every category button. Start then runs the first load. A
 * category click changes the filter, resets the scroll view if it has moved, and reloads.
 * LoadDatas wraps its UpdateItem calls between StartGrid and EndGrid. The grid calls
 * OnItemDataSave to bind archive and config data to each cell, and the sort comparer reads those
 * bound fields.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;


public class WareHouseMerc : MonoBehaviour 
{
	public GameObject goEntryRoot;
	public GameObject itemGroup;
	public GameObject itemTemp;
	/// <summary>
	/// The position of a button in this list chooses the filter in OnCategoryBtnClick: 0 All, 1
	/// Rifle, 2 Snipe, 3 Scatter, 4 Gatling.
	/// </summary>
	public List<GameObject> goCategoryBtns = new List<GameObject>();
	public GameObject goGridContent;

	private ReuseGrid reuseGrid;
	/// <summary>
	/// Captured once in Awake and compared later to tell whether the list has been scrolled.
	/// </summary>
	private Vector3 gridContentPoint = Vector3.zero;
	/// <summary>
	/// Starts as All, so the first load from Start is unfiltered.
	/// </summary>
	private WeaponTypes showCategoryType = WeaponTypes.All;

	void Awake()
	{
		reuseGrid = new ReuseGrid();
		reuseGrid.OnGridCustomSort = OnGridCustomSort;
		reuseGrid.OnItemDataSave = OnItemDataSave;
		reuseGrid.OnItemRefresh = OnItemRefresh;

		reuseGrid.GridRoot = itemGroup;
		reuseGrid.ItemTemplate = itemTemp;


		foreach (GameObject goCategoryBtn in goCategoryBtns)
		{
			UIEventListener.Get(goCategoryBtn).onClick += OnCategoryBtnClick;
		}

		gridContentPoint = goGridContent.transform.position;
	}

	// Use this for initialization
	void Start () 
	{
		LoadDatas();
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

		// A button that is not among the first five entries leaves targetType as Identity, and
		// LoadDatas then keeps only mercenaries whose weapon type is Identity.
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

		// Clicking the category that is already active returns here, so neither the scroll
		// position nor the grid is touched.
		if (showCategoryType == targetType)
		{
			return;
		}


		showCategoryType = targetType;
		// The reset runs before the reload, so the refilled grid is shown from the scroll view's
		// starting position.
		ResetScrollPosition(gridContentPoint, goGridContent);

		LoadDatas();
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


	public void LoadDatas()
	{
		// Guards against a call that arrives before Awake has built the grid.
		if (reuseGrid == null)
		{
			return;
		}

		reuseGrid.StartGrid();


		Dictionary<string, MercDataArchive> playerMercs = DataCenter.instance.PlayerArchive.MercDatas;

		foreach (string mercID in playerMercs.Keys)
		{
			MercDataArchive tempArchive = playerMercs[mercID];
			// Config is looked up by the archive's MercID, but the dictionary key is what goes to
			// the grid and comes back into OnItemDataSave.
			MercData config = DataCenter.instance.GetMercData(tempArchive.MercID, true);

			if (showCategoryType != WeaponTypes.All && config.WeaponType != showCategoryType)
			{
				continue;
			}

			reuseGrid.UpdateItem(mercID);
		}
		

		reuseGrid.EndGrid();
	}


	/// <summary>
	/// The grid calls this with the key given to UpdateItem. It stores the archive entry and its
	/// config on the cell, because the sort comparer reads both from there.
	/// </summary>
	private void OnItemDataSave(GameObject goGridItem, string itemKey)
	{
		GridItemMerc gridItem = goGridItem.GetComponent<GridItemMerc>();

		MercDataArchive dataArchive = DataCenter.instance.PlayerArchive.GetMercArchive(itemKey, false);
		gridItem.dataArchive = dataArchive;
		gridItem.configData = DataCenter.instance.GetMercData(dataArchive, true);

		goGridItem.name = dataArchive.MercID;
	}

	private void OnItemRefresh(GameObject goGridItem)
	{
		GridItemMerc gridItem = goGridItem.GetComponent<GridItemMerc>();
		gridItem.RefreshInWarehouse();
	}

	/// <summary>
	/// Orders strongest first: higher P0Power at level 1, then higher P0Power at the archive's
	/// level, then more stars, otherwise 0. Example: level-1 powers 100 and 100 tie, and
	/// current-level powers 150 and 120 return -1, putting lhs ahead.
	/// </summary>
	public static int OnGridCustomSort(Transform lhs, Transform rhs)
	{
		GridItemMerc lhsGridItem = lhs.gameObject.GetComponent<GridItemMerc>();
		GridItemMerc rhsGridItem = rhs.gameObject.GetComponent<GridItemMerc>();

		MercDataArchive lhsDataArchive = lhsGridItem.dataArchive;
		MercDataArchive rhsDataArchive = rhsGridItem.dataArchive;
		MercData lhsConfigData = lhsGridItem.configData;
		MercData rhsConfigData = rhsGridItem.configData;

		float lhsBasePower = lhsConfigData.P0Power(1);
		float rhsBasePower = rhsConfigData.P0Power(1);

		if (lhsBasePower > rhsBasePower)
		{
			return -1;
		}
		else if (lhsBasePower < rhsBasePower)
		{
			return 1;
		}

		lhsBasePower = lhsConfigData.P0Power(lhsDataArchive.Level);
		rhsBasePower = rhsConfigData.P0Power(rhsDataArchive.Level);

		if (lhsBasePower > rhsBasePower)
		{
			return -1;
		}
		else if (lhsBasePower < rhsBasePower)
		{
			return 1;
		}

		int lhsStar = lhsDataArchive.Star;
		int rhsStar = rhsDataArchive.Star;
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


	/// <summary>
	/// Only redraws the existing cells through OnItemRefresh. It does not re-read the archive or
	/// reapply the filter; LoadDatas does that.
	/// </summary>
	public void RefreshMercs()
	{
		if (reuseGrid == null)
		{
			return;
		}

		reuseGrid.RefreshItems();
	}
}
