/*
 * One material slot in a WeaponUpDialog. It either shows an empty placeholder or the chosen
 * weapon. The slot gets a weapon when the material picker calls ChooseMaterial, and it then tells
 * DestDialog. Clear clicks and clicks on either add button are forwarded with the slot's own
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponStarUpItem : MonoBehaviour {
	public delegate void ItemBtnDelegate(GameObject item);
	public ItemBtnDelegate OnClearBtnClick = null;
	public ItemBtnDelegate OnAddBtnClick = null;

	public GameObject goHasGun = null;
	public GameObject goNoGun = null;
	public GameObject goClearBtn = null;
	public GameObject goAddBtn1 = null;
	public GameObject goAddBtn2 = null;
	public UISprite gunSprite = null;
	public UILabel gunNameLabel = null;
	public UISprite bannerSprite = null;
	public UISprite bgSprite = null;
	
	private WeaponDataArchive choosedArchiveData = null;
	private WeaponUpDialog destDialog = null;
	
	public WeaponDataArchive ChoosedArchiveData {
		get {
			return choosedArchiveData;
		}
		set {
			choosedArchiveData = value;
		}
	}
	
	public WeaponUpDialog DestDialog {
		get {
			return destDialog;
		}
		set {
			destDialog = value;
		}
	}
	
	public List<GameObject> goStars = new List<GameObject>();
	
	// Use this for initialization
	void Start () {
		// Both add buttons share one handler, so the listener cannot tell which one was pressed.
		UIEventListener.Get(goClearBtn).onClick += OnClearBtnClicked;
		UIEventListener.Get(goAddBtn1).onClick += OnAddBtnClicked;
		UIEventListener.Get(goAddBtn2).onClick += OnAddBtnClicked;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The archive is stored before DestDialog is notified, so the dialog can read
	/// ChoosedArchiveData from the slot passed in.
	/// </summary>
	public void ChooseMaterial(WeaponStarMaterialItem gunMaterial) {
		ChoosedArchiveData = gunMaterial.archiveData;
		DestDialog.ChooseMaterial(this);
	}
	
	/// <summary>
	/// A null choice shows the empty placeholder and returns before any weapon data is looked up.
	/// </summary>
	public void Refresh() {
		if (ChoosedArchiveData == null) {
			goHasGun.SetActive(false);
			goNoGun.SetActive(true);
			return;
		} else {
			goHasGun.SetActive(true);
			goNoGun.SetActive(false);
		}
		WeaponStarData starData = 
				DataCenter.instance.GetWeaponStarData(ChoosedArchiveData.WeaponID);
		WeaponData weaponData = starData.WeaponBaseData;
		gunNameLabel.color = WeaponQuality.GetGunNameColor(starData.Star);
		gunNameLabel.text = "【" + weaponData.Name + "】  Lv." + ChoosedArchiveData.Level;
		gunSprite.spriteName = weaponData.Sprite;
		bannerSprite.color = WeaponQuality.GetBannerColor(starData.Star);
		bgSprite.color = WeaponQuality.GetBgColor(starData.Star);
		WeaponQuality.UpdateStars(starData.Star, goStars);
	}
	
	private void OnClearBtnClicked(GameObject go) {
		if (OnClearBtnClick != null) {
			OnClearBtnClick(this.gameObject);
		}
	}
	
	private void OnAddBtnClicked(GameObject go) {
		if (OnAddBtnClick != null) {
			OnAddBtnClick(this.gameObject);
		}
	}
}
