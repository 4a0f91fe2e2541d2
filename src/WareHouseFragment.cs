/*
 * Builds the warehouse fragment tab on a ReuseGrid. LoadFragments walks the player's prop archive
 * and keeps entries shown in the warehouse that are weapon fragments for weapons passing
 * IsTakeWeapon. It feeds their ids to the grid between StartGrid and EndGrid. The grid uses
 * OnItemDataSave to bind each cell to its fragment, OnItemRefresh to redraw it, and
 * OnGridCustomSort to order cells. IsExchangeEnable repeats the walk to report whether any
 * fragment is ready to exchange.
 */
using UnityEngine;
using System.Collections.Generic;

public class WareHouseFragment : MonoBehaviour {

	public GameObject goEntryRoot;
	
	public GameObject fragmentGroup;
	public GameObject fragmentTemp;
	ReuseGrid reuseGrid;
	
	public FragmentExhangeDailog fragmentDailog;
	
	/// <summary>
	/// LoadFragments and RefreshFragments return early while reuseGrid is null, so they only do
	/// work once Awake has built the grid.
	/// </summary>
	void Awake () {
		reuseGrid = new ReuseGrid();
		reuseGrid.OnGridCustomSort = OnGridCustomSort;
		reuseGrid.OnItemDataSave = OnItemDataSave;
		reuseGrid.OnItemRefresh = OnItemRefresh;
		reuseGrid.GridRoot = fragmentGroup;
		reuseGrid.ItemTemplate = fragmentTemp;
	}

	void Start () {
		LoadFragments();
	}

	void Update () {
	}
	
	/// <summary>
	/// This returns true at the first qualifying fragment. Unlike LoadFragments, it has no
	/// IsTakeWeapon check, so a fragment kept out of the grid can still light the badge.
	/// </summary>
	public bool IsExchangeEnable() {
		Dictionary<string, PropDataArchive> propDatas = DataCenter.instance.PlayerArchive.PropDatas;
		foreach(string id in propDatas.Keys) {
			PropDataArchive playerData = propDatas[id];
			if (playerData.ShowInWarehouse == false) {
				continue;
			}
			
			WeaponFragmentData fragmentData = DataCenter.instance.GetWeaponFragmentData(id, false);
			if (fragmentData == null) {
				continue;
			}
			
			int fragmentAmount = DataCenter.instance.PlayerArchive.GetPropAmount(fragmentData.ID);
			int maxFragment = fragmentData.Amount;
			if (fragmentAmount >= maxFragment) {
				return true;
			}
		}
		return false;
	}
	
	public void LoadFragments() {
		if (this.reuseGrid == null) return;
		
		// This is fixed at All, so the weapon-type check below never skips an entry.
		WeaponTypes wareHouseType = WeaponTypes.All;
		
		reuseGrid.StartGrid();
		Dictionary<string, PropDataArchive> propDatas = DataCenter.instance.PlayerArchive.PropDatas;
		foreach(string id in propDatas.Keys) {
			PropDataArchive playerData = propDatas[id];
			if (playerData.ShowInWarehouse == false) {
				continue;
			}
			
			WeaponFragmentData fragmentData = DataCenter.instance.GetWeaponFragmentData(id, false);
			// Props that are not weapon fragments get no fragment data and are skipped.
			if (fragmentData == null) {
				continue;
			}
			
			WeaponStarData starWeaponData = DataCenter.instance.GetWeaponStarData(fragmentData.WeaponID, true);
			if (wareHouseType != WeaponTypes.All && starWeaponData.WeaponBaseData.WeaponType != wareHouseType) {
				continue;
			}
			if (starWeaponData.WeaponBaseData.IsTakeWeapon() == false) {
				continue;
			}

			reuseGrid.UpdateItem(id);
		}
		reuseGrid.EndGrid();
	}
	
	/// <summary>
	/// Binds the cell to the fragment for this id and names the GameObject after the fragment's ID.
	/// </summary>
	void OnItemDataSave(GameObject goGridItem, string itemKey) {
		FragmentGridItem fragmentGridItem = goGridItem.GetComponent<FragmentGridItem>();
		WeaponFragmentData weaponFragmentData = DataCenter.instance.GetWeaponFragmentData(itemKey, false);
		fragmentGridItem.fragmentData = weaponFragmentData;
		goGridItem.name = weaponFragmentData.ID;
	}
	
	void OnItemRefresh(GameObject goGridItem) {
		FragmentGridItem fragmentGridItem = goGridItem.GetComponent<FragmentGridItem>();
		fragmentGridItem.Refresh();
	}
	
	/// <summary>
	/// PanelWareHouse calls this for amount changes, while additions and removals go through
	/// LoadFragments.
	/// </summary>
	public void RefreshFragments() {
		if (this.reuseGrid == null) return;

		reuseGrid.RefreshItems();
	}

	/// <summary>
	/// Cells with more fragments held come first; ties fall back to floored P0Power, highest first.
	/// For example, 12 held beats 5, giving -1. With 5 each and powers of 340.7 and 340.2, both
	/// floor to 340 and the result is 0.
	/// </summary>
	public static int OnGridCustomSort(Transform a, Transform b) {
		FragmentGridItem agi = a.gameObject.GetComponent<FragmentGridItem>();
		FragmentGridItem bgi = b.gameObject.GetComponent<FragmentGridItem>();
		int aFragmentAmount = DataCenter.instance.PlayerArchive.GetPropAmount(agi.fragmentData.ID);
		int bFragmentAmount = DataCenter.instance.PlayerArchive.GetPropAmount(bgi.fragmentData.ID);
		if (aFragmentAmount > bFragmentAmount) {
			return -1;
		}
		else if (aFragmentAmount < bFragmentAmount) {
			return 1;
		}
		
		WeaponStarData aWeaponStarData = DataCenter.instance.GetWeaponStarData(agi.fragmentData.WeaponID, true);
		WeaponStarData bWeaponStarData = DataCenter.instance.GetWeaponStarData(bgi.fragmentData.WeaponID, true);
		int aPower = Mathf.FloorToInt(aWeaponStarData.WeaponBaseData.P0Power);
		int bPower = Mathf.FloorToInt(bWeaponStarData.WeaponBaseData.P0Power);
		if (aPower > bPower) {
			return -1;
		}
		else if (aPower < bPower) {
			return 1;
		}
		
		return 0;
	}
}
