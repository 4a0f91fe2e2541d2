/*
 * A reusable weapon card that draws one weapon on several screens: the mercenary detail, the
 * mercenary weapon picker, the warehouse, the shop and a discounted hot-sell list. The caller sets
 * dataArchive (owned weapons) or weaponStarData (shop entries), then calls the RefreshIn method
 * for that screen. Each of these shows or hides the buttons for that screen, then fills the same
 * sprites, labels, colours, stars and rank from WeaponData and WeaponQuality. Button clicks are
 * passed on through the public delegates.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponGridItem : MonoBehaviour {
	/// <summary>
	/// Every handler receives this card's own GameObject, not the button that was pressed, so a
	/// listener can read dataArchive or weaponStarData with GetComponent.
	/// </summary>
	public delegate void ClickBtnDelegate(GameObject packGridItem);
	public ClickBtnDelegate OnEquipBtnClick = null;
	public ClickBtnDelegate OnSellBtnClick = null;
	public ClickBtnDelegate OnEnhanceBtnClick = null;
	public ClickBtnDelegate OnBuyBtnClick = null;
	public ClickBtnDelegate OnDetailBtnClick = null;
	
	/// <summary>
	/// The Refresh methods fill these widgets. RefreshInHotSell allows gunNameLabel and the
	/// original-price widgets to be null, but the other methods use them without checks.
	/// </summary>
	public UISprite gunTypeSprite = null;
	public UILabel gunTypeLabel = null;
	public UISprite gunSprite = null;
	public UILabel powerLabel = null;
	public UILabel gunNameLabel = null;
	public UISprite bannerSprite = null;
	public UISprite bgSprite = null;
	public UISprite priceOrigSprite = null;
	public UILabel priceOrigLabel = null;
	public UISprite priceSprite = null;
	public UILabel priceLabel = null;
	public UISprite rank = null;

	/// <summary>
	/// These objects are shown or hidden by each RefreshIn method, so only the actions that fit the
	/// current screen are visible.
	/// </summary>
	public GameObject goHasEquip = null;
	public UILabel hasEquipLabel = null;
	public GameObject goEquipBtn = null;
	public GameObject goSellBtn = null;
	public GameObject goEnhanceBtn = null;
	
	public GameObject goHasBuy = null;
	public GameObject goBuyBtn = null;
	public GameObject goDetailBtn = null;

	/// <summary>
	/// WeaponQuality.UpdateStars receives this list together with the weapon's star count.
	/// </summary>
	public List<GameObject> goStars = new List<GameObject>();

	/// <summary>
	/// dataArchive is the owned weapon that the mercenary and warehouse refreshes read, and those
	/// refreshes overwrite weaponStarData from its WeaponID. The shop and hot-sell refreshes read
	/// weaponStarData directly, so the caller must set it before calling them.
	/// </summary>
	public WeaponDataArchive dataArchive = null;
	public WeaponStarData weaponStarData = null;
	
	// Use this for initialization
	void Start () {
		// Each button is subscribed only if it is assigned, so a card layout can leave out buttons
		// its screen does not use. Subscribing happens once, in Start.
		if (goEquipBtn != null) {
			UIEventListener.Get(goEquipBtn).onClick += OnEquipBtnClicked;
		}
		
		if (goSellBtn != null) {
			UIEventListener.Get(goSellBtn).onClick += OnSellBtnClicked;
		}
		
		if (goEnhanceBtn != null) {
			UIEventListener.Get(goEnhanceBtn).onClick += OnEnhanceBtnClicked;
		}
		
		if (goBuyBtn != null) {
			UIEventListener.Get(goBuyBtn).onClick += OnBuyBtnClicked;
		}
		
		if (goDetailBtn != null) {
			UIEventListener.Get(goDetailBtn).onClick += OnDetailBtnClicked;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Equip and enhance are shown together only when the archive is equipped, and both are hidden
	/// otherwise. Power is computed at the owned level, and the name reads like "【Name】  Lv.5" for
	/// a level 5 archive.
	/// </summary>
	public void RefreshInMercDetail() {
		weaponStarData = DataCenter.instance.GetWeaponStarData(dataArchive.WeaponID);
		WeaponData weaponData = weaponStarData.WeaponBaseData;
		if (dataArchive.Equip) { // replace & enhance btn
			goEquipBtn.SetActive(true);
			goEnhanceBtn.SetActive(true);
		} else { // equip btn
			goEquipBtn.SetActive(false);
			goEnhanceBtn.SetActive(false);
		}
		
		gunTypeSprite.spriteName = weaponData.WeaponTypeSprite();
		gunTypeLabel.text = weaponData.WeaponTypeDsp();
		gunSprite.spriteName = weaponData.Sprite;
		powerLabel.text = "战力: " + weaponData.P0PowerOnLevel(dataArchive.Level);
		gunNameLabel.text = "【" + weaponData.Name + "】  Lv." + dataArchive.Level;
		gunNameLabel.color = WeaponQuality.GetGunNameColor(weaponStarData.Star);
		bannerSprite.color = WeaponQuality.GetBannerColor(weaponStarData.Star);
		bgSprite.color = WeaponQuality.GetBgColor(weaponStarData.Star);
		WeaponQuality.UpdateStars(weaponStarData.Star, goStars);
		rank.spriteName = WeaponQuality.QueryRankName(weaponData.Rank);
	}

	/// <summary>
	/// When the weapon is equipped, the equip button is replaced by the in-use marker and its
	/// label. When it is not, the equip button comes back and the marker is hidden.
	/// </summary>
	public void RefreshInMercWeaponSelecter() {
		weaponStarData = DataCenter.instance.GetWeaponStarData(dataArchive.WeaponID);
		WeaponData weaponData = weaponStarData.WeaponBaseData;
		if (dataArchive.Equip) { // has wear
			goEquipBtn.SetActive(false);
			goHasEquip.SetActive(true);
			hasEquipLabel.text = "使用中";
		} else {
			goEquipBtn.SetActive(true);
			goHasEquip.SetActive(false);			
		}
		
		gunTypeSprite.spriteName = weaponData.WeaponTypeSprite();
		gunTypeLabel.text = weaponData.WeaponTypeDsp();
		gunSprite.spriteName = weaponData.Sprite;
		powerLabel.text = "战力: " + weaponData.P0PowerOnLevel(dataArchive.Level);
		gunNameLabel.text = "【" + weaponData.Name + "】  Lv." + dataArchive.Level;
		gunNameLabel.color = WeaponQuality.GetGunNameColor(weaponStarData.Star);
		bannerSprite.color = WeaponQuality.GetBannerColor(weaponStarData.Star);
		bgSprite.color = WeaponQuality.GetBgColor(weaponStarData.Star);
		WeaponQuality.UpdateStars(weaponStarData.Star, goStars);
		rank.spriteName = WeaponQuality.QueryRankName(weaponData.Rank);
	}

	/// <summary>
	/// An equipped weapon cannot be equipped again or sold, so both buttons are hidden and the
	/// marker shows who uses it. Unequipped weapons get both buttons back.
	/// </summary>
	public void RefreshInWarehouse() {
		weaponStarData = DataCenter.instance.GetWeaponStarData(dataArchive.WeaponID);
		WeaponData weaponData = weaponStarData.WeaponBaseData;
		if (dataArchive.Equip) { // has wear
			goEquipBtn.SetActive(false);
			goSellBtn.SetActive(false);
			goHasEquip.SetActive(true);
			// The label is chosen in order: mercenary use first, then the main weapon, and any
			// other equipped weapon falls to the last label.
			if (dataArchive.IsMercEquiped()) {
				hasEquipLabel.text = "佣兵使用";
			} else if (dataArchive == DataCenter.instance.GetMainWeaponArchive()) {
				hasEquipLabel.text = "主手使用";
			} else {
				hasEquipLabel.text = "副手使用";
			}
		} else {
			goEquipBtn.SetActive(true);
			goSellBtn.SetActive(true);
			goHasEquip.SetActive(false);			
		}
		
		gunTypeSprite.spriteName = weaponData.WeaponTypeSprite();
		gunTypeLabel.text = weaponData.WeaponTypeDsp();
		gunSprite.spriteName = weaponData.Sprite;
		powerLabel.text = "战力: " + weaponData.P0PowerOnLevel(dataArchive.Level);
		gunNameLabel.text = "【" + weaponData.Name + "】  Lv." + dataArchive.Level;
		gunNameLabel.color = WeaponQuality.GetGunNameColor(weaponStarData.Star);
		bannerSprite.color = WeaponQuality.GetBannerColor(weaponStarData.Star);
		bgSprite.color = WeaponQuality.GetBgColor(weaponStarData.Star);
		WeaponQuality.UpdateStars(weaponStarData.Star, goStars);
		rank.spriteName = WeaponQuality.QueryRankName(weaponData.Rank);
	}

	/// <summary>
	/// A shop entry has no owned archive, so power uses the base P0Power and the name is fixed at
	/// Lv.1. The price comes from the ShopWeaponData looked up by weaponStarData.WeaponID, and the
	/// buy button is reset to visible on every call.
	/// </summary>
	public void RefreshInShop() {
		WeaponData weaponData = weaponStarData.WeaponBaseData;
		ShopWeaponData shopWeaponData = DataCenter.instance.GetShopWeapon(weaponStarData.WeaponID);
		
		goBuyBtn.SetActive(true);
		goHasBuy.SetActive(false);
		
		gunTypeSprite.spriteName = weaponData.WeaponTypeSprite();
		gunTypeLabel.text = weaponData.WeaponTypeDsp();
		gunSprite.spriteName = weaponData.Sprite;
		powerLabel.text = "战力: " + weaponData.P0Power;
		gunNameLabel.text = "【" + weaponData.Name + "】  Lv.1";
		priceSprite.spriteName = shopWeaponData.PriceType;
		priceLabel.text = " x" + shopWeaponData.Price;
		gunNameLabel.color = WeaponQuality.GetGunNameColor(weaponStarData.Star);
		bannerSprite.color = WeaponQuality.GetBannerColor(weaponStarData.Star);
		bgSprite.color = WeaponQuality.GetBgColor(weaponStarData.Star);
		WeaponQuality.UpdateStars(weaponStarData.Star, goStars);
		rank.spriteName = WeaponQuality.QueryRankName(weaponData.Rank);
	}

	/// <summary>
	/// Works like RefreshInShop, but the optional original-price widgets show the full price and
	/// priceLabel shows the discounted one.
	/// </summary>
	public void RefreshInHotSell(float discount) {
		WeaponData weaponData = weaponStarData.WeaponBaseData;
		ShopWeaponData shopWeaponData = DataCenter.instance.GetShopWeapon(weaponStarData.WeaponID);
		
		goBuyBtn.SetActive(true);
		goHasBuy.SetActive(false);
		
		gunTypeSprite.spriteName = weaponData.WeaponTypeSprite();
		gunTypeLabel.text = weaponData.WeaponTypeDsp();
		gunSprite.spriteName = weaponData.Sprite;
		powerLabel.text = "战力: " + weaponData.P0Power;
		if (gunNameLabel != null) {
			gunNameLabel.text = "【" + weaponData.Name + "】  Lv.1";
		}
		if (priceOrigSprite != null) {
			priceOrigSprite.spriteName = shopWeaponData.PriceType;
		}
		if (priceOrigLabel != null) {
			priceOrigLabel.text = " x" + shopWeaponData.Price;
		}
		priceSprite.spriteName = shopWeaponData.PriceType;
		// The discounted price is rounded down. A price of 100 with discount 0.75 gives 75, and 99
		// with 0.5 gives 49.5, which floors to 49.
		priceLabel.text = " x" + Mathf.FloorToInt(shopWeaponData.Price * discount);
		if (gunNameLabel != null) {
			gunNameLabel.color = WeaponQuality.GetGunNameColor(weaponStarData.Star);
		}
		bannerSprite.color = WeaponQuality.GetBannerColor(weaponStarData.Star);
		bgSprite.color = WeaponQuality.GetBgColor(weaponStarData.Star);
		WeaponQuality.UpdateStars(weaponStarData.Star, goStars);
		rank.spriteName = WeaponQuality.QueryRankName(weaponData.Rank);
	}

	private void OnEquipBtnClicked(GameObject go) {
		if (OnEquipBtnClick != null) {
			OnEquipBtnClick(this.gameObject);
		}
	}

	private void OnSellBtnClicked(GameObject go) {
		if (OnSellBtnClick != null) {
			OnSellBtnClick(this.gameObject);
		}
	}

	private void OnEnhanceBtnClicked(GameObject go) {
		if (OnEnhanceBtnClick != null) {
			OnEnhanceBtnClick(this.gameObject);
		}
	}
	
	private void OnBuyBtnClicked(GameObject go) {
		if (OnBuyBtnClick != null) {
			OnBuyBtnClick(this.gameObject);
		}
	}

	private void OnDetailBtnClicked(GameObject go) {
		if (OnDetailBtnClick != null) {
			OnDetailBtnClick(this.gameObject);
		}
	}
}
