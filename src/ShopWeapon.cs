/*
 * Shows shop weapons in a ReuseGrid filtered by a category picked with toggle buttons and sorted
 * by combat power, with buy and detail actions on each item. showWeaponType holds the current
 * category. EnterToggle and category clicks set it, reset the scroll and rebuild the list through
 * LoadWeapons, which also updates the toggle. Another screen can call SetSpecialToggle before the
 * page is shown so that EnterShow opens on that category.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class ShopWeapon : ShopCategoryBase
{
	public GameObject goWeaponGroup;
	public GameObject goWeaponTemp;
	public List<GameObject> goWeaponCategoryBtns = new List<GameObject>();
	/// <summary>
	/// Holds the category requested through SetSpecialToggle; EnterShow reads it and then replaces
	/// it with Identity.
	/// </summary>
	private WeaponTypes specialToggle;
	public GameObject goWeaponContent;
	public GameObject goWeaponDetail;
	private WeaponTypes showWeaponType = WeaponTypes.All;
	private ReuseGrid reuseGrid;
	private Vector3 weaponContentPoint = Vector3.zero;

	public override void Awake()
	{
		base.Awake();
		for (int i = 0; i < goWeaponCategoryBtns.Count; i++)
		{
			UIEventListener.Get(goWeaponCategoryBtns[i]).onClick += OnWeaponCategoryBtnClick;
		}

		this.weaponContentPoint = this.goWeaponContent.transform.position;

		this.reuseGrid = new ReuseGrid();
		this.reuseGrid.OnGridCustomSort = OnWeaponCustomSort;
		this.reuseGrid.OnItemDataSave = OnWeaponItemDataSave;
		this.reuseGrid.OnItemRefresh = OnWeaponItemRefresh;
		this.reuseGrid.GridRoot = this.goWeaponGroup;
		this.reuseGrid.ItemTemplate = this.goWeaponTemp;
	}

	// Use this for initialization
	private void Start()
	{
		this.LoadWeapons();
	}

	// Update is called once per frame
	private void Update()
	{

	}

	public override void EnterShow()
	{
		base.EnterShow();
		// Any value other than None is entered as the category and then replaced with Identity.
		// Only None leads to All.
		if (this.specialToggle != WeaponTypes.None)
		{
			this.EnterToggle(this.specialToggle);
			this.specialToggle = WeaponTypes.Identity;
		}
		else
		{
			EnterToggle(WeaponTypes.All);
		}
	}

	public void SetSpecialToggle(WeaponTypes destCategory)
	{
		this.specialToggle = destCategory;
	}
	
	public void EnterToggle(WeaponTypes destCategory)
	{
		this.showWeaponType = destCategory;
		this.ResetScrollPosition(this.weaponContentPoint, this.goWeaponContent);
		this.LoadWeapons();
	}

	/// <summary>
	/// Maps button indexes 0 to 4 to All, Rifle, Snipe, Scatter and Gatling. Any other index,
	/// including -1 for a button not in the list, gives Identity.
	/// </summary>
	private WeaponTypes GetWeaponTypeByIndex(int categoryIndex)
	{
		WeaponTypes destCategory = WeaponTypes.Identity;
		switch (categoryIndex)
		{
			case 0:
				destCategory = WeaponTypes.All;
				break;
			case 1:
				destCategory = WeaponTypes.Rifle;
				break;
			case 2:
				destCategory = WeaponTypes.Snipe;
				break;
			case 3:
				destCategory = WeaponTypes.Scatter;
				break;
			case 4:
				destCategory = WeaponTypes.Gatling;
				break;
		}
		return destCategory;
	}

	/// <summary>
	/// Works the other way from GetWeaponTypeByIndex. Any type outside those five, including
	/// Identity, maps to index 0.
	/// </summary>
	private int GetIndexByWeaponType(WeaponTypes destCategory)
	{
		int destIndex = 0;
		switch (destCategory)
		{
			case WeaponTypes.All:
				destIndex = 0;
				break;
			case WeaponTypes.Rifle:
				destIndex = 1;
				break;
			case WeaponTypes.Snipe:
				destIndex = 2;
				break;
			case WeaponTypes.Scatter:
				destIndex = 3;
				break;
			case WeaponTypes.Gatling:
				destIndex = 4;
				break;
		}
		return destIndex;
	}

	/// <summary>
	/// Switches on the matching button's UIToggle, so the highlighted button follows categories
	/// entered from code as well as by clicks.
	/// </summary>
	private void ActiveToggle(WeaponTypes destCategory)
	{
		int index = GetIndexByWeaponType(destCategory);
		if (goWeaponCategoryBtns.Count <= index)
		{
			Debug.LogWarning("武器分类按钮设定不足错误！" + index + "/" + goWeaponCategoryBtns.Count);
		}
		GameObject goToggleBtn = goWeaponCategoryBtns[index];
		UIToggle uiToggle = goToggleBtn.GetComponent<UIToggle>();
		if (uiToggle != null)
		{
			uiToggle.value = true;
		}
	}

	private void OnWeaponCategoryBtnClick(GameObject goToggleBtn)
	{
		int destIndex = -1;
		for (int i = 0; i < goWeaponCategoryBtns.Count; i++)
		{
			if (goWeaponCategoryBtns[i] == goToggleBtn)
			{
				destIndex = i;
				break;
			}
		}
		WeaponTypes destCategory = GetWeaponTypeByIndex(destIndex);
		// Clicking the category already shown does nothing, so the scroll position is kept.
		if (this.showWeaponType == destCategory)
		{
			return;
		}
		this.showWeaponType = destCategory;
		this.ResetScrollPosition(this.weaponContentPoint, this.goWeaponContent);
		this.LoadWeapons();
	}

	private void ResetScrollPosition(Vector3 startPoint, GameObject goContent)
	{
		if (startPoint != goContent.transform.position)
		{
			UIScrollView scrollView = goContent.GetComponent<UIScrollView>();
			scrollView.ResetPosition();
		}
	}	

	public void LoadWeapons()
	{
		if (this.reuseGrid == null)
		{
			return;
		}
		
		this.reuseGrid.StartGrid();
		Dictionary<string, ShopWeaponData> shopWeaponDatas = DataCenter.instance.ShopWeaponDatas;
		// An entry is listed only when its weapon matches the current category, where All matches
		// every type, IsTakeWeapon is true and MatchSale passes.
		foreach (string key in shopWeaponDatas.Keys)
		{
			ShopWeaponData shopWeaponData = shopWeaponDatas[key];
			WeaponStarData weaponStarData = DataCenter.instance.GetWeaponStarData(shopWeaponData.WeaponID, true);

			if (this.showWeaponType != WeaponTypes.All && weaponStarData.WeaponBaseData.WeaponType != this.showWeaponType)
			{
				continue;
			}
			if (!weaponStarData.WeaponBaseData.IsTakeWeapon())
			{
				continue;
			}
			if (!shopWeaponData.MatchSale())
			{
				continue;
			}
			this.reuseGrid.UpdateItem(key);
		}
		
		this.reuseGrid.EndGrid();
		this.ActiveToggle(this.showWeaponType);
		Debug.Log("显示武器分类" + this.showWeaponType);
	}
	
	private void OnWeaponItemDataSave(GameObject goGridItem, string itemKey)
	{ 
		WeaponGridItem gridWeaponItem = goGridItem.GetComponent<WeaponGridItem>();
		ShopWeaponData shopWeaponData = DataCenter.instance.ShopWeaponDatas[itemKey];
		WeaponStarData weaponStarData = DataCenter.instance.GetWeaponStarData(shopWeaponData.WeaponID, true);
		gridWeaponItem.weaponStarData = weaponStarData;
		gridWeaponItem.OnBuyBtnClick = OnWeaponBuyBtnClick;
		gridWeaponItem.OnDetailBtnClick = OnWeaponDetailBtnClick;
		goGridItem.name = weaponStarData.WeaponID;
	}

	private void OnWeaponItemRefresh(GameObject goGridItem)
	{ 
		WeaponGridItem gridWeaponItem = goGridItem.GetComponent<WeaponGridItem>();
		gridWeaponItem.RefreshInShop();
	}

	/// <summary>
	/// Uses the same order as the skin sort: floored P0Power, highest first, with equal floored
	/// values comparing as 0.
	/// </summary>
	public static int OnWeaponCustomSort(Transform a, Transform b)
	{
		WeaponGridItem gridWeaponItemA = a.gameObject.GetComponent<WeaponGridItem>();
		int powerA = Mathf.FloorToInt(gridWeaponItemA.weaponStarData.WeaponBaseData.P0Power);
		
		WeaponGridItem gridWeaponItemB = b.gameObject.GetComponent<WeaponGridItem>();
		int powerB = Mathf.FloorToInt(gridWeaponItemB.weaponStarData.WeaponBaseData.P0Power);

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


	private void OnWeaponBuyBtnClick(GameObject goWeaponGridItem) 
	{
		WeaponGridItem gridWeaponItem = goWeaponGridItem.GetComponentInParent<WeaponGridItem>();
		WeaponStarData weaponStarData = gridWeaponItem.weaponStarData;
		// The price and price type come from the ShopWeaponData looked up by weapon ID, not from
		// the star data stored on the item.
		ShopWeaponData shopWeaponData = DataCenter.instance.GetShopWeapon(weaponStarData.WeaponID, true);
		
		EntryController.panelShop.BuyGoods(shopWeaponData.PriceType, shopWeaponData.Price, EquipConfirmDialog.EquipTypes.EquipWeapon, weaponStarData.WeaponID, 1);
	}
	
	private void OnWeaponDetailBtnClick(GameObject goWeaponGridItem) 
	{
		// Unlike the buy handler this uses GetComponent, so the click must come from the item
		// object itself. The close delegate and weapon data are set before ShowDialog, which draws
		// the dialog from that data.
		WeaponGridItem gridWeaponItem = goWeaponGridItem.GetComponent<WeaponGridItem>();
		WeaponShopDialog weaponShopDialog = this.goWeaponDetail.GetComponent<WeaponShopDialog>();	
		weaponShopDialog.OnCloseBtnClick = OnWeaponDetailCloseBtnClick;
		weaponShopDialog.weaponStarData = gridWeaponItem.weaponStarData;
		weaponShopDialog.ShowDialog();
	}

	/// <summary>
	/// Only hides the dialog. Its weapon data stays set until the next detail click.
	/// </summary>
	private void OnWeaponDetailCloseBtnClick(GameObject goWeaponDetailDialog)
	{
		goWeaponDetailDialog.SetActive(false);
	}
}
