/*
 * One cell in the warehouse fragment grid. Refresh compares the player's held count with
 * fragmentData.Amount, fills labels and quality colours from the weapon's star data, and shows
 * either the exchange button or the lack tip. Clicking exchange spends that many fragments, grants
 * one weapon, redraws this cell and opens the parent WareHouseFragment's dialog for the same
 * fragment.
 */
using UnityEngine;
using System.Collections.Generic;

public class FragmentGridItem : MonoBehaviour {
	
	public UISprite gunTypeSprite;
	public UILabel gunTypeLabel;
	public UISprite gunSprite;
	public UILabel fromLabel;
	public UILabel fragmentLabel;
	public UILabel gunNameLabel;
	public UISprite bannerSprite;
	public UISprite bgSprite;
	public UISprite rank;
	public List<GameObject> goStars = new List<GameObject>();
	public GameObject goLackTip;
	public GameObject goExchangeBtn;
	/// <summary>
	/// This must be set before Refresh or a click; WareHouseFragment assigns it when the grid saves
	/// a cell's data.
	/// </summary>
	public WeaponFragmentData fragmentData;

	void Start () {
		UIEventListener.Get(goExchangeBtn).onClick += OnExchangeBtnClick;
	}
	
	void Update () {
	}
	
	void OnExchangeBtnClick(GameObject go) {
		// Fragments are spent before the weapon is granted, and Refresh runs after both. For
		// example, with 30 held and Amount 30, the cell then shows "0/30" and swaps the button for
		// the lack tip.
		DataCenter.instance.CostGoods(fragmentData.ID, fragmentData.Amount, GoodsCostReasons.FragmentExchange);
		DataCenter.instance.AddGoods(fragmentData.WeaponID, 1, GoodsReasons.FragmentExchange);
		Refresh();
		
		// This needs the cell to sit under the WareHouseFragment object. Its dialog gets
		// fragmentData before EnterShow reads it.
		WareHouseFragment wareHouseFragment = GetComponentInParent<WareHouseFragment>();
		wareHouseFragment.fragmentDailog.fragmentData = fragmentData;
		wareHouseFragment.fragmentDailog.EnterShow();
	}
	
	public void Refresh () {
		int fragmentAmount = DataCenter.instance.PlayerArchive.GetPropAmount(fragmentData.ID);
		int maxFragment = fragmentData.Amount;
		
		WeaponStarData starWeaponData = DataCenter.instance.GetWeaponStarData(fragmentData.WeaponID, true);
		WeaponData weaponData = starWeaponData.WeaponBaseData;
		
		this.gunTypeSprite.spriteName = weaponData.WeaponTypeSprite();
		this.gunTypeLabel.text = weaponData.WeaponTypeDsp();
		this.gunSprite.spriteName = weaponData.Sprite;
		this.fromLabel.text= fragmentData.FromText();
		this.fragmentLabel.text = ""+fragmentAmount + "/" + maxFragment;
		this.gunNameLabel.color = WeaponQuality.GetGunNameColor(starWeaponData.Star);
		this.gunNameLabel.text = weaponData.Name;
		this.bannerSprite.color = WeaponQuality.GetBannerColor(starWeaponData.Star);
		this.bgSprite.color = WeaponQuality.GetBgColor(starWeaponData.Star);
		WeaponQuality.UpdateStars(starWeaponData.Star, this.goStars);
		this.rank.spriteName = WeaponQuality.QueryRankName(weaponData.Rank);
		
		// Equal counts qualify: 30 of 30 shows the button, and 29 of 30 shows the lack tip.
		if (fragmentAmount >= maxFragment) {
			this.goLackTip.SetActive(false);
			this.goExchangeBtn.SetActive(true);
		}
		else {
			this.goLackTip.SetActive(true);
			this.goExchangeBtn.SetActive(false);
		}
	}
}
