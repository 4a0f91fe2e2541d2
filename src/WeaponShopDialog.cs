/*
 * Shows a detail card for one weapon: its type, picture, star-based colours, description, power
 * and rank, plus seven stats compared at level 1 and at the maximum weapon level. A caller must
 * set weaponStarData before calling ShowDialog, which activates the object and then fills it
 * through RefreshDialog. Each stat has a label and a slider for both levels, and each slider is
 * scaled by a private maximum field. The close button only calls OnCloseBtnClick with this
 * dialog's GameObject and leaves hiding the dialog to the caller.
 */
using System.Collections.Generic;
using UnityEngine;



public class WeaponShopDialog : MonoBehaviour
{
	public CloseBtnDelegate OnCloseBtnClick;

	public UISprite gunTypeSprite;
	public UILabel gunTypeLabel;
	public UISprite gunSprite;
	public UILabel powerLabel;
	public UILabel gunNameLabel;
	public UISprite bannerSprite;
	public UISprite bgSprite;
	public UILabel dspLabel;

	public List<GameObject> goStars = new List<GameObject>();


	public UILabel level1Label;
	public UILabel levelMaxLabel;

	public UILabel attkLabel1;
	public UILabel attkLabel2;
	public UISlider attkSlider1;
	public UISlider attkSlider2;
	/// <summary>
	/// Each stat is divided by its maximum to set the slider, so an attack of 1250 fills half of
	/// the 2500 attack bar.
	/// </summary>
	private float attkMax = 2500.0f;

	public UILabel criticalLabel1;
	public UILabel criticalLabel2;
	public UISlider criticalSlider1;
	public UISlider criticalSlider2;
	private float criticalMax = 150;
	
	public UILabel rateLabel1;
	public UILabel rateLabel2;
	public UISlider rateSlider1;
	public UISlider rateSlider2;
    private float rateMax = 40;

	public UILabel magLabel1;
	public UILabel magLabel2;
	public UISlider magSlider1;
	public UISlider magSlider2;
	private float magMax = 500.0f;
	
	public UILabel reloadLabel1;
	public UILabel reloadLabel2;
	public UISlider reloadSlider1;
	public UISlider reloadSlider2;
	private float reloadMax = 5.0f;

	public UILabel accLabel1;
	public UILabel accLabel2;
	public UISlider accSlider1;
	public UISlider accSlider2;
	/// <summary>
	/// Accuracy bars start from accBase: the slider shows (accuracy − 75) / 40, so an accuracy of
	/// 95 gives 0.5 and 75 gives 0.
	/// </summary>
	private float accBase = 75;
	private float accMax = 40.0f;

	public UILabel pierceLabel1;
	public UILabel pierceLabel2;
	public UISlider pierceSlider1;
	public UISlider pierceSlider2;
    private float pierceMax = 500.0f;

    public UISprite rank;

	public GameObject goCloseBtn;
	[HideInInspector]
	public WeaponStarData weaponStarData;

	private void Start()
	{
		UIEventListener.Get(goCloseBtn).onClick += OnCloseClicked;
	}

	private void Update()
	{

	}

	/// <summary>
	/// The object is activated first and then refreshed, each time the dialog is shown.
	/// </summary>
	public void ShowDialog()
	{
		this.gameObject.SetActive(true);
		this.RefreshDialog();
	}

	public void RefreshDialog()
	{
		WeaponData weaponData = weaponStarData.WeaponBaseData;

		this.gunTypeSprite.spriteName = weaponData.WeaponTypeSprite();
		this.gunTypeLabel.text = weaponData.WeaponTypeDsp();

		this.gunSprite.spriteName = weaponData.Sprite;

		// The name colour, banner colour and background colour all follow the star count, through
		// WeaponQuality.
		this.gunNameLabel.color = WeaponQuality.GetGunNameColor(this.weaponStarData.Star);
		this.bannerSprite.color = WeaponQuality.GetBannerColor(this.weaponStarData.Star);
		this.bgSprite.color = WeaponQuality.GetBgColor(this.weaponStarData.Star);

		this.dspLabel.text = weaponData.Dsc;
		this.powerLabel.text = "战力: " + weaponData.P0Power;

		this.gunNameLabel.text = "【" + weaponData.Name +"】  Lv.1";

		this.level1Label.text = "Lv.1";
		// Level-1 values come straight from the WeaponData fields and are printed without a
		// format. Max-level values come from the OnLevel methods at this level and use the format
		// 0.##, so 12.345 shows as 12.35.
		int maxLevel = WeaponQuality.QueryMaxLevelWeapon();
		this.levelMaxLabel.text = "Lv." + maxLevel;

		this.attkLabel1.text = "" + weaponData.P1Attack;
		this.attkLabel2.text = "" + weaponData.P1AttackOnLevel(maxLevel).ToString("0.##");
		this.attkSlider1.value = weaponData.P1Attack / this.attkMax;
		this.attkSlider2.value = weaponData.P1AttackOnLevel(maxLevel) / this.attkMax;		

		this.criticalLabel1.text = "" + weaponData.P2Critical;
		this.criticalLabel2.text = "" + weaponData.P2CriticalOnLevel(maxLevel).ToString("0.##");
		this.criticalSlider1.value = weaponData.P2Critical / this.criticalMax;
		this.criticalSlider2.value = weaponData.P2CriticalOnLevel(maxLevel) / this.criticalMax;
		
		this.rateLabel1.text = "" + weaponData.P3Rate;
		this.rateLabel2.text = "" + weaponData.P3RateOnLevel(maxLevel).ToString("0.##");
		this.rateSlider1.value = weaponData.P3Rate / this.rateMax;
		this.rateSlider2.value = weaponData.P3RateOnLevel(maxLevel) / this.rateMax;

		//弹量/换弹速度
		this.magLabel1.text = "" + weaponData.P4Mag;
		this.magLabel2.text = "" + weaponData.P4MagOnLevel(maxLevel).ToString("0.##");
		this.magSlider1.value = weaponData.P4Mag / this.magMax;
		this.magSlider2.value = weaponData.P4MagOnLevel(maxLevel) / this.magMax;

		this.reloadLabel1.text = "" + weaponData.P5Reload;
		this.reloadLabel2.text = "" + weaponData.P5ReloadOnLevel(maxLevel).ToString("0.##");
		// The reload bar is reversed so that a shorter reload fills more of it: a reload of 2
		// gives (5 − 2) / 5 = 0.6.
		this.reloadSlider1.value = (this.reloadMax - weaponData.P5Reload)  / this.reloadMax;
		this.reloadSlider2.value = (this.reloadMax - weaponData.P5ReloadOnLevel(maxLevel)) / this.reloadMax;

		this.accLabel1.text = "" + weaponData.P6Acc;
		this.accLabel2.text =  "" + weaponData.P6AccOnLevel(maxLevel).ToString("0.##");
		this.accSlider1.value = (weaponData.P6Acc - this.accBase) / this.accMax;
		this.accSlider2.value = (weaponData.P6AccOnLevel(maxLevel) - this.accBase) / this.accMax;

		this.pierceLabel1.text = "" + weaponData.P11Pierce;
		this.pierceLabel2.text =  "" + weaponData.P11PierceOnLevel(maxLevel).ToString("0.##");
		this.pierceSlider1.value = weaponData.P11Pierce / this.pierceMax;
		this.pierceSlider2.value = weaponData.P11PierceOnLevel(maxLevel) / this.pierceMax;

		// The stars and the rank sprite are drawn last, from the star count and the weapon's rank,
		// through WeaponQuality.
		WeaponQuality.UpdateStars(this.weaponStarData.Star, this.goStars);

        this.rank.spriteName = WeaponQuality.QueryRankName(weaponData.Rank);
	}
	
	private void OnCloseClicked(GameObject go)
	{
		if (this.OnCloseBtnClick != null)
		{
			this.OnCloseBtnClick(this.gameObject);
		}
	}

	public delegate void CloseBtnDelegate(GameObject confirmDialog);
}
