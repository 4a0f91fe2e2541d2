/*
 * A picker of the player's spare weapons that can be used as star-up material. The owning
 * WeaponStarUpItem must be set through StarUpItem before EnterShow. EnterShow filters the player's
 * weapons into gunArchives and builds a ReuseGrid row for each one. Choosing a row hands its
 * archive back to that slot and closes the picker.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponStarMaterialDialog : MonoBehaviour {
	public delegate void ItemBtnDelegate(GameObject item);
	public ItemBtnDelegate OnMaterialChoose = null;

	public GameObject goGunItemGroup = null;
	public GameObject goGunItemTemp = null;
	public GameObject goDismissBtn = null;
	
	private WeaponStarUpItem starUpItem = null;
	private ReuseGrid reuseGrid = null;

	public List<WeaponStarMaterialItem> gunItems = new List<WeaponStarMaterialItem>();
	private List<WeaponDataArchive> gunArchives = new List<WeaponDataArchive>();
	
	public WeaponStarUpItem StarUpItem {
		get {
			return starUpItem;
		}
		
		set {
			starUpItem = value;
		}
	}
	
	// Use this for initialization
	void Awake () {
		LoadReuseGrid();
	}
	
	// Use this for initialization
	void Start () {
		UIEventListener.Get(goDismissBtn).onClick += OnDismissBtnClick;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The grid is built before activation, so the dialog appears with its rows already filled.
	/// </summary>
	public void EnterShow() {
		RefreshGrid(gunItems, goGunItemGroup, goGunItemTemp);
		gameObject.SetActive(true);
	}

	private void LoadReuseGrid() {
		if (reuseGrid == null) {
			reuseGrid = new ReuseGrid();
			reuseGrid.OnGridCustomSort = null;
			reuseGrid.OnItemDataSave = OnItemDataSave;
			reuseGrid.OnItemRefresh = OnItemRefresh;
			reuseGrid.GridRoot = goGunItemGroup;
			reuseGrid.ItemTemplate = goGunItemTemp;
		}
	}

	private void RefreshGrid(List<WeaponStarMaterialItem> gridItems, 
			GameObject goGroup, GameObject goItemTemp) {
		LoadReuseGrid();
		reuseGrid.StartGrid();
		QueryGunArchives();
		// Row keys are list indexes turned into strings ("0", "1", …), and OnItemDataSave parses
		// them back to find the archive.
		for (int i = 0; i < gunArchives.Count; i++) {
			reuseGrid.UpdateItem(string.Empty + i);
		}
		reuseGrid.EndGrid();
	}
	
	private void OnItemDataSave(GameObject goGridItem, string itemKey) {
		WeaponStarMaterialItem gunMaterial = 
				goGridItem.GetComponent<WeaponStarMaterialItem>();
		int index = 0;
		// If the key does not parse, index stays 0 and the row binds to the first archive.
		int.TryParse(itemKey,out index);
		WeaponDataArchive dataArchive = gunArchives [index];
		gunMaterial.archiveData = dataArchive;
		gunMaterial.OnItemClick = OnMaterialGunChoosed;
		goGridItem.name = dataArchive.SeqID;
	}
	private void OnItemRefresh(GameObject goGridItem) {
		WeaponStarMaterialItem gunMaterial = goGridItem.GetComponent<WeaponStarMaterialItem>();
		gunMaterial.Refresh();
	}
		
	private void OnDismissBtnClick(GameObject go) {
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The material goes to the slot that opened this dialog, and the picker hides itself after
	/// every choice.
	/// </summary>
	private void OnMaterialGunChoosed(GameObject goMaterialItem) {
		WeaponStarMaterialItem materialItem = 
				goMaterialItem.GetComponent<WeaponStarMaterialItem>();
		StarUpItem.ChooseMaterial(materialItem);
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// A weapon qualifies only if it has the material ID required for the target weapon, is not
	/// hidden, is not equipped, is not the target itself and is not already chosen in the upgrade
	/// dialog.
	/// </summary>
	private void QueryGunArchives() {
		gunArchives.Clear();
		WeaponUpDialog destDialog = StarUpItem.DestDialog;
		string materialGunID = 
				WeaponQuality.QueryMaterialWeaponID(destDialog.WeaponArchive.WeaponID);
		Dictionary<string, WeaponDataArchive> weaponDatas = 
				DataCenter.instance.PlayerArchive.WeaponDatas;
		foreach (string key in weaponDatas.Keys) {
			WeaponDataArchive archive = weaponDatas[key];
			if (archive.WeaponID != materialGunID) {
				continue;
			}
			if (archive.IsHdieWeapon) {
				continue;
			}
			if (archive.Equip) {
				continue;
			}
			if (archive == destDialog.WeaponArchive) {
				continue;
			}
			if (destDialog.IsMaterialContain(archive)) {
				continue;
			}
			gunArchives.Add(archive);
		}
	}
}
