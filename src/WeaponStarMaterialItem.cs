/*
 * One row in the star-up material picker. It draws the weapon held in archiveData with its star
 * colours, stars, rank and level. A click on its choose button is forwarded with the row's own
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponStarMaterialItem : MonoBehaviour {
	public delegate void ItemBtnDelegate(GameObject item);
	public ItemBtnDelegate OnItemClick = null;

	public GameObject goChooseBtn = null;
	public UISprite gunSprite = null;
	public UILabel gunNameLabel = null;
	public UISprite bannerSprite = null;
	public UISprite bgSprite = null;
	public UISprite rank = null;
	
	public WeaponDataArchive archiveData = null;
	public List<GameObject> goStars = new List<GameObject>();
	
	// Use this for initialization
	void Start () {
		UIEventListener.Get(goChooseBtn).onClick += OnItemChoose;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// archiveData must be set before this runs, because the star data is looked up from its
	/// WeaponID.
	/// </summary>
	public void Refresh() {
		WeaponStarData starData = DataCenter.instance.GetWeaponStarData(archiveData.WeaponID);
		WeaponData weaponData = starData.WeaponBaseData;
		gunNameLabel.color = WeaponQuality.GetGunNameColor(starData.Star);
		gunNameLabel.text = "【" + weaponData.Name + "】  Lv." + archiveData.Level;
		gunSprite.spriteName = weaponData.Sprite;
		bannerSprite.color = WeaponQuality.GetBannerColor(starData.Star);
		bgSprite.color = WeaponQuality.GetBgColor(starData.Star);
		WeaponQuality.UpdateStars(starData.Star, goStars);
		rank.spriteName = WeaponQuality.QueryRankName(weaponData.Rank);
	}
	
	private void OnItemChoose(GameObject go) {
		if (OnItemClick != null) {
			OnItemClick(this.gameObject);
		}
	}
}
