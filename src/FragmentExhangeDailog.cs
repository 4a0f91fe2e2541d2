/*
 * Shows the dialog announcing the weapon received from a fragment exchange. A caller first sets
 * fragmentData and then calls EnterShow, which reads the weapon's star data to fill the name,
 * sprite, colours, stars and rank. It then spawns an active copy of the effect template and turns
 * the dialog on. The dismiss button only hides the dialog again.
 */
using UnityEngine;
using System.Collections.Generic;

public class FragmentExhangeDailog : MonoBehaviour {

	public UILabel gunNameLabel;
	public UISprite gunSprite;
	public UISprite bgSprite;
	public List<GameObject> goStars = new List<GameObject>();
	public GameObject goEffectTemplate;
	public UISprite rank;
	public GameObject goDismissBtn;
	public WeaponFragmentData fragmentData;

	void Start () {
		UIEventListener.Get(goDismissBtn).onClick += OnDismissBtnClick;
	}

	void Update () {
	}

	public void EnterShow () {
		WeaponStarData starWeaponData = DataCenter.instance.GetWeaponStarData(fragmentData.WeaponID, true);
		WeaponData weaponData = starWeaponData.WeaponBaseData;
		
		this.gunNameLabel.color = WeaponQuality.GetGunNameColor(starWeaponData.Star);
		this.gunNameLabel.text = "【"+weaponData.Name+"】"+ "  Lv.1";
		this.gunSprite.spriteName = weaponData.Sprite;
		this.bgSprite.color = WeaponQuality.GetBgColor(starWeaponData.Star);
		WeaponQuality.UpdateStars(starWeaponData.Star, this.goStars);
		this.rank.spriteName = WeaponQuality.QueryRankName(weaponData.Rank);
		
		// The template is kept hidden so that only the clone plays; each EnterShow call adds one
		// more clone under the template's parent.
		goEffectTemplate.SetActive(false);
		GameObject effectItem = Instantiate(goEffectTemplate, goEffectTemplate.transform.position, goEffectTemplate.transform.rotation) as GameObject;
		effectItem.SetActive(true);
		// Reassigning the parent keeps the world transform, which can change localScale, so the
		// template's localScale is copied back after parenting.
		effectItem.transform.parent = goEffectTemplate.transform.parent;
		effectItem.transform.localScale = goEffectTemplate.transform.localScale;

		this.gameObject.SetActive(true);
	}
	
	void OnDismissBtnClick(GameObject go) {
		this.gameObject.SetActive(false);
	}
}
