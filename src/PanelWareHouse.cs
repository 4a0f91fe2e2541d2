/*
 * Top-level warehouse panel. Awake caches the six category components from goWareHouseRoot and
 * subscribes to DataCenter's warehouse-change event, and OnDestroy removes that handler. Each
 * change kind is routed to its category: add/remove kinds reload that list, equip and amount kinds
 * refresh it, and merc kinds do nothing. When fragments may have changed, the fragment tab's
 * new-flag is recomputed. The back and shop buttons leave navigation to EntryUIController.
 */
using UnityEngine;

public class PanelWareHouse : MonoBehaviour {

	public GameObject backBtn;
	public GameObject goWareHouseRoot;
	WareHouseWeapon wareHouseWeapon;
	WareHouseSkin wareHouseSkin;
	WareHouseMerc wareHouseMerc;
	WareHouseFragment wareHouseFragment;
	WareHouseProp wareHouseProp;
	WareHousePart wareHousePart;
	
	public GameObject goFragmentBtn;
	public GameObject goShopBtn;
	
	public UIToggle defaultToggle;
	EntryUIController entryController;
	
	public WareHouseWeapon WeaponGroup {get {return wareHouseWeapon;}}
	public WareHouseSkin SkinGroup {get {return wareHouseSkin;}}
	public WareHouseMerc MercGroup {get {return wareHouseMerc;}}
	public WareHouseFragment FragmentGroup {get {return wareHouseFragment;}}
	public WareHouseProp PropGroup {get {return wareHouseProp;}}
	public WareHousePart PartGroup {get {return wareHousePart;}}

	/// <summary>
	/// All six categories must be components on goWareHouseRoot. A missing one leaves its field
	/// null, and any change case that uses it would throw.
	/// </summary>
	void Awake() {
		entryController = GetComponent<EntryUIController>();
		wareHouseWeapon = goWareHouseRoot.GetComponent<WareHouseWeapon>();
		wareHouseSkin = goWareHouseRoot.GetComponent<WareHouseSkin>();
		wareHouseMerc = goWareHouseRoot.GetComponent<WareHouseMerc>();
		wareHouseFragment = goWareHouseRoot.GetComponent<WareHouseFragment>();
		wareHouseProp = goWareHouseRoot.GetComponent<WareHouseProp>();
		wareHousePart = goWareHouseRoot.GetComponent<WareHousePart>();

		// This pairs with the removal in OnDestroy, so the DataCenter singleton keeps no handler
		// for a destroyed panel.
		DataCenter.instance.OnWareHouseChanged += OnWareHouseChanged;
	}

	void Start () {
		UIEventListener.Get(backBtn).onClick += OnBackBtnClick;
		UIEventListener.Get(goShopBtn).onClick += OnGoShopBtnClick;
	}
	
	void Update () {
	
	}
	
	void OnDestroy() {
		DataCenter.instance.OnWareHouseChanged -= OnWareHouseChanged;
	}
	
	/// <summary>
	/// This activates the panel through the controller's reference, switches the default toggle on,
	/// and then runs the warehouse-enter poster set.
	/// </summary>
	public void EnterShow(){
		entryController.goPanelWarehouse.SetActive(true);
		defaultToggle.value = true;
		GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S4_Warehouse_Enter, true);
	}

	void OnBackBtnClick(GameObject go) {
		entryController.BackPrevPanel();
	}

	void OnGoShopBtnClick(GameObject go) {
		entryController.ShowNextPanel(PanelStack.Shop);
	}
	
	/// <summary>
	/// Add/remove kinds call the Load methods, and equip and amount kinds call the Refresh methods.
	/// Both merc kinds and any value not listed change nothing.
	/// </summary>
	void OnWareHouseChanged(WareHouseChanges changeContent) {
		// Only All, FragmentAddRemove and FragmentAmountChange set this, so the badge check runs
		// once after the switch and only for fragment-related changes.
		bool fragmentRefresh = false;
		switch (changeContent) {
		case WareHouseChanges.All:
			wareHouseWeapon.LoadWeapons();
			wareHouseSkin.LoadSkins();
			wareHouseFragment.LoadFragments();
			wareHouseProp.LoadProps();
			wareHousePart.LoadParts();
			fragmentRefresh = true;
			break;
		case WareHouseChanges.WeaponAddRemove:
			wareHouseWeapon.LoadWeapons();
			break;
		case WareHouseChanges.WeaponEquip:
			wareHouseWeapon.RefreshWeapons();
			break;
		case WareHouseChanges.SkinAddRemove:
			wareHouseSkin.LoadSkins();
			break;
		case WareHouseChanges.SkinEquip:
			wareHouseSkin.RefreshSkins();
			break;
		case WareHouseChanges.MercAddRemove:
			break;
		case WareHouseChanges.MercEquip:
			break;
		case WareHouseChanges.FragmentAddRemove:
			wareHouseFragment.LoadFragments();
			fragmentRefresh = true;
			break;
		case WareHouseChanges.FragmentAmountChange:
			wareHouseFragment.RefreshFragments();
			fragmentRefresh = true;
			break;
		case WareHouseChanges.PropAddRemove:
			wareHouseProp.LoadProps();
			break;
		case WareHouseChanges.PropAmountChange:
			wareHouseProp.RefreshProps();
			break;
		case WareHouseChanges.PartAddRemove:
			wareHousePart.LoadParts();
			break;
		case WareHouseChanges.PartAmountChange:
			wareHousePart.RefreshParts();
			break;
		}
		if (fragmentRefresh) {
			RefreshFragmentBtn();
		}
	}
	
	/// <summary>
	/// The notify flag is lit when WareHouseFragment finds at least one visible fragment whose held
	/// count reaches its exchange amount.
	/// </summary>
	void RefreshFragmentBtn() {
		NotifyNewFlag notify = goFragmentBtn.GetComponent<NotifyNewFlag>();
		bool exchangeEnable = FragmentGroup.IsExchangeEnable();
		notify.Refresh(exchangeEnable);
	}
}
