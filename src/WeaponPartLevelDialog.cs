/*
 * A popup that lists the levels which produce a given weapon part, using a ReuseGrid of
 * WeaponPartLevelItem rows. The caller sets PartID and calls ShowDialog. The grid is rebuilt only
 * when PartID has changed since the last build, and the row's go-level click and the close click
 * are passed on through the delegates.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class WeaponPartLevelDialog : MonoBehaviour {
	public delegate void CloseBtnDelegate(GameObject dialog);
	public CloseBtnDelegate OnCloseBtnClick = null;
	public delegate void ItemBtnDelegate(GameObject item);
	public ItemBtnDelegate OnGoLevelBtnClick = null;
	public GameObject goLevelItemTemp = null;
	public UIGrid levelGrid = null;
	public GameObject goHasDropInfo = null;
	public GameObject goNoDropInfo = null;
	public GameObject goCloseBtn = null;
	[HideInInspector]
	public EntryUIController entryController = null;
	
	private ReuseGrid reuseGrid = null;
	
	private string partID = string.Empty;
	/// <summary>
	/// This starts true so the first ShowDialog always builds the list.
	/// </summary>
	private bool  isDirty = true;
	
	public string PartID {
		get {
			return partID;
		}
		// Setting the same ID again leaves the flag alone, so reopening the dialog for one part
		// skips the rebuild.
		set {
			if (partID != value) {
				partID = value;
				isDirty = true;
			}
		}
	}
	
	// Use this for initialization
	void Awake () {
		LoadReuseGrid();
	}

	// Use this for initialization
	void Start () {
		UIEventListener.Get(goCloseBtn).onClick += OnCloseClicked;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// The dialog is activated on every call, but an unchanged PartID returns before the grid is
	/// touched. Rows are built between StartGrid and EndGrid, with one UpdateItem per ProduceLevels
	/// key.
	/// </summary>
	public void ShowDialog() {
		gameObject.SetActive(true);
		if (!isDirty) {
			return;
		}
		isDirty = false;
		LoadReuseGrid();
		reuseGrid.StartGrid();
		PropData propData = DataCenter.instance.GetPropData(PartID);
		Dictionary<string, LevelData> childLevels = propData.ProduceLevels;
		// A part with no producing levels shows only the no-drop info. Both info objects are
		// optional.
		if (childLevels.Count == 0) {
			if (goHasDropInfo != null) {
				goHasDropInfo.SetActive(false);
			}
			if (goNoDropInfo != null) {
				goNoDropInfo.SetActive(true);
			}
		} else {
			if (goNoDropInfo != null) {
				goNoDropInfo.SetActive(false);
			}
			if (goHasDropInfo != null) {
				goHasDropInfo.SetActive(true);
			}
			
			foreach (string itemKey in childLevels.Keys) {
				reuseGrid.UpdateItem(itemKey);
			}
		}		
		reuseGrid.EndGrid();
	}
	
	/// <summary>
	/// Awake and ShowDialog both call this. The null check means the grid and its callbacks are
	/// created only once.
	/// </summary>
	private void LoadReuseGrid() {
		if (reuseGrid == null) {
			reuseGrid = new ReuseGrid();
			reuseGrid.OnGridCustomSort = null;
			reuseGrid.OnItemDataSave = OnItemDataSave;
			reuseGrid.OnItemRefresh = OnItemRefresh;
			reuseGrid.GridRoot = levelGrid.gameObject;
			reuseGrid.ItemTemplate = goLevelItemTemp;
		}
	}
	
	private void OnCloseClicked(GameObject go) {
		if (OnCloseBtnClick != null) {
			OnCloseBtnClick(this.gameObject);
		}
	}
	
	/// <summary>
	/// Binds a row to the level stored under itemKey in the current part's ProduceLevels. It also
	/// renames the row to the level's ID.
	/// </summary>
	private void OnItemDataSave(GameObject goGridItem, string itemKey) {
		WeaponPartLevelItem dialog = 
				goGridItem.GetComponent<WeaponPartLevelItem>();
		PropData propData = DataCenter.instance.GetPropData(PartID);
		LevelData levelData = propData.ProduceLevels[itemKey];
		dialog.ProduceLevelData = levelData;
		dialog.OnGoLevelBtnClick = OnGoLevelBtnClicked;
		goGridItem.name = levelData.ID;
	}
	private void OnItemRefresh(GameObject goGridItem) {
		WeaponPartLevelItem item = goGridItem.GetComponent<WeaponPartLevelItem>();
		item.Refresh();
	}
	
	private void OnGoLevelBtnClicked(GameObject goItem) {
		if (OnGoLevelBtnClick != null) {
			OnGoLevelBtnClick(goItem);
		}
	}
}
