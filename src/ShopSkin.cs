/*
 * Lists every player skin from DataCenter in a ReuseGrid sorted by combat power and passes buy
 * clicks to the shared shop panel. The grid is rebuilt in Start and again on every EnterShow. Each
 * item redraws itself through its own RefreshInShop.
 */
using System.Collections.Generic;
using UnityEngine;



public class ShopSkin : ShopCategoryBase
{
	public GameObject goSkin;
	public GameObject goSkinTemp;
	private ReuseGrid reuseGrid;

	public override void Awake()
	{
		base.Awake();

		this.reuseGrid = new ReuseGrid();
		this.reuseGrid.OnGridCustomSort = OnSkinCustomSort;
		this.reuseGrid.OnItemDataSave = OnSkinItemDataSave;
		this.reuseGrid.OnItemRefresh = OnSkinItemRefresh;
		this.reuseGrid.GridRoot = this.goSkin;
		this.reuseGrid.ItemTemplate = this.goSkinTemp;
	}

	// Use this for initialization
	private void Start ()
	{
		this.LoadSkins();
	}
	
	// Update is called once per frame
	private void Update ()
	{
		
	}

	public override void EnterShow()
	{
		base.EnterShow();
		this.LoadSkins();
	}

	public void LoadSkins()
	{
		if (this.reuseGrid == null)
		{
			return;
		}

		this.reuseGrid.StartGrid();
		Dictionary<string, PlayerSkinData> skinDatas = DataCenter.instance.PlayerSkinDatas;
		foreach (string key in skinDatas.Keys)
		{
			this.reuseGrid.UpdateItem(key);
		}
		
		this.reuseGrid.EndGrid();
	}

	private void OnSkinItemDataSave(GameObject goGridItem, string itemKey)
	{
		GridItemSkin gridWeaponItem = goGridItem.GetComponent<GridItemSkin>();
		PlayerSkinData skinData = DataCenter.instance.PlayerSkinDatas[itemKey];
		gridWeaponItem.skinData = skinData;
		gridWeaponItem.OnBuyBtnClick = OnSkinBuyBtnClick;
		goGridItem.name = skinData.ID;
	}

	private void OnSkinItemRefresh(GameObject goGridItem)
	{ 
		GridItemSkin gridWeaponItem = goGridItem.GetComponent<GridItemSkin>();
		gridWeaponItem.RefreshInShop();
	}

	/// <summary>
	/// Sorts by floored P0Power, highest first. Powers 300.9 and 300.1 both floor to 300 and
	/// compare equal, while 301 comes before 300 because the method returns -1.
	/// </summary>
	public static int OnSkinCustomSort(Transform a, Transform b)
	{
		GridItemSkin gridSkinItemA = a.gameObject.GetComponent<GridItemSkin>();
		int powerA = Mathf.FloorToInt(gridSkinItemA.skinData.P0Power);
		
		GridItemSkin gridSkinItemB = b.gameObject.GetComponent<GridItemSkin>();
		int powerB = Mathf.FloorToInt(gridSkinItemB.skinData.P0Power);
		
		if (powerA > powerB)
		{
			return -1;
		}
		else if (powerA < powerB)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}


	private void OnSkinBuyBtnClick(GameObject goSkinGridItem)
	{
		// GetComponentInParent finds the GridItemSkin on the clicked object or on one of its
		// ancestors, so the click may come from a child of the item. The price type, price and
		// skin ID go to BuyGoods with a quantity of 1.
		GridItemSkin gridSkinItem = goSkinGridItem.GetComponentInParent<GridItemSkin>();
		PlayerSkinData skinData = gridSkinItem.skinData;
		
		EntryController.panelShop.BuyGoods(skinData.PriceType, skinData.Price, EquipConfirmDialog.EquipTypes.EquipSkin, skinData.ID, 1);
	}
}
