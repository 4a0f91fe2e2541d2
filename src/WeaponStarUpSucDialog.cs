/*
 * A success popup shown after a weapon gains a star. EnterShow draws the upgraded weapon from
 * toArchiveData, compares the star count and maximum level before and after, plays a cloned
 * effect, then activates the dialog. The dismiss button only hides it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class WeaponStarUpSucDialog : MonoBehaviour {
	public UILabel gunNameLabel = null;
	public UISprite gunSprite = null;
	public List<GameObject> goStars = new List<GameObject>();
	public List<GameObject> goStarsFrom = new List<GameObject>();
	public List<GameObject> goStarsTo = new List<GameObject>();
	public UISprite bannerSprite = null;
	public UISprite bgSprite = null;
	public UISprite rank = null;
	public UILabel levelMaxLabelFrom = null;
	public UILabel levelMaxLabelTo = null;
	public GameObject goEffectTemplate = null;
	
	public GameObject goDismissBtn = null;
	
	public WeaponDataArchive toArchiveData = null;
	
	// Use this for initialization
	void Start () {
		UIEventListener.Get(goDismissBtn).onClick += OnDismissBtnClick;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void EnterShow() {
		WeaponStarData starData = DataCenter.instance.GetWeaponStarData(toArchiveData.WeaponID);
		WeaponData weaponData = starData.WeaponBaseData;
		gunNameLabel.color = WeaponQuality.GetGunNameColor(starData.Star);
		gunNameLabel.text = "【" + weaponData.Name + "】  Lv." + toArchiveData.Level;
		gunSprite.spriteName = weaponData.Sprite;
		bannerSprite.color = WeaponQuality.GetBannerColor(starData.Star);
		bgSprite.color = WeaponQuality.GetBgColor(starData.Star);
		WeaponQuality.UpdateStars(starData.Star, goStars);
		rank.spriteName = WeaponQuality.QueryRankName(weaponData.Rank);
		
		// "Before" is taken as one star less than the current count. A weapon now at 3 stars shows
		// 2 stars and QueryMaxLevel(2) on the left, and 3 stars and QueryMaxLevel(3) on the right.
		WeaponQuality.UpdateStars(starData.Star - 1, goStarsFrom);
		WeaponQuality.UpdateStars(starData.Star, goStarsTo);
		levelMaxLabelFrom.text = string.Empty + 
				WeaponQuality.QueryMaxLevel(starData.Star - 1);
		levelMaxLabelTo.text = string.Empty + WeaponQuality.QueryMaxLevel(starData.Star);
		
		// The template stays inactive and only clones are shown. Each call instantiates one new
		// clone at the template's position and rotation, places it under the same parent and
		// copies its local scale.
		goEffectTemplate.SetActive(false);
		GameObject goEffect = GameObject.Instantiate(
				goEffectTemplate, goEffectTemplate.transform.position, 
				goEffectTemplate.transform.rotation) as GameObject;
		goEffect.SetActive(true);
		goEffect.transform.parent = goEffectTemplate.transform.parent;
		goEffect.transform.localScale = goEffectTemplate.transform.localScale;
		gameObject.SetActive(true);
	}
	
	private void OnDismissBtnClick(GameObject go) {
		gameObject.SetActive(false);
	}
}
