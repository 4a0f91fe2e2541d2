/*
 * Confirms the sale of one owned weapon, identified by WeaponSeqID, which must be set before
 * EnterShow. EnterShow shows the weapon's sprite, name and sale price. Confirming removes the
 * weapon, grants the price as goods of type priceType, notifies OnOkBtnClick and hides the dialog.
 * Either close button notifies OnCloseBtnClick and hides it.
 */
using UnityEngine;

public class SellWeaponDialog : MonoBehaviour
{
	// Delegate
	public delegate void BtnDelegate(GameObject dialog);
	
	// [public vars]
	public BtnDelegate OnOkBtnClick;
	public BtnDelegate OnCloseBtnClick;
	
	public GameObject goCloseBtn1;
	public GameObject goCloseBtn2;
	public GameObject goOkBtn;
	
	public UISprite weaponSprite;
	public UILabel weaponNameLabel;
	public UISprite sellPriceType;
	public UILabel sellPriceLabel;
	
	// [private vars]
	private string weaponSeqID;
	/// <summary>
	/// Goods id paid out on a sale; also used as the sprite name of the price icon.
	/// </summary>
	private string priceType = "63002";
	
	// [public properties]
	public string WeaponSeqID {
		get {
			return weaponSeqID;
		}
		set {
			weaponSeqID = value;
		}
	}
	
	void Start()
	{
		UIEventListener.Get(goCloseBtn1).onClick += OnCloseBtnClicked;
		UIEventListener.Get(goCloseBtn2).onClick += OnCloseBtnClicked;

		UIEventListener.Get(goOkBtn).onClick += OnOkBtnClicked;		
	}
	
	void Update()
	{
	}
	
	// 关闭
	void OnCloseBtnClicked(GameObject go)
	{
		if(OnCloseBtnClick != null){
			OnCloseBtnClick(gameObject);
		}
		gameObject.SetActive(false);
	}
	
	// 变卖, 关闭窗口
	void OnOkBtnClicked(GameObject go)
	{
		// 从英雄身上脱掉武器
		WeaponDataArchive archiveData = DataCenter.instance.PlayerArchive.GetWeaponArchive(weaponSeqID);
		// Archive and star data are read before CostWeapon removes the weapon, because the price
		// needs its level and rank.
		WeaponStarData starData = DataCenter.instance.GetWeaponStarData(archiveData.WeaponID, true);
		
		// 删除武器
		DataCenter.instance.CostWeapon(archiveData.WeaponID, weaponSeqID);
		
		// 变卖回调
		DataCenter.instance.AddGoods(priceType, SellAmount(archiveData, starData.WeaponBaseData), GoodsReasons.SellWeapon);
		
		if(OnOkBtnClick != null){
			OnOkBtnClick(gameObject);
		}
		
		gameObject.SetActive(false);
	}
	
	// 每次显示
	public void EnterShow()
	{
		gameObject.SetActive(true);
		
		WeaponDataArchive archiveData = DataCenter.instance.PlayerArchive.GetWeaponArchive(weaponSeqID);
		WeaponStarData starData = DataCenter.instance.GetWeaponStarData(archiveData.WeaponID, true);
		WeaponData weaponData = starData.WeaponBaseData;
		weaponSprite.spriteName = weaponData.Sprite;
		weaponNameLabel.text = weaponData.Name;
		
		sellPriceType.spriteName = priceType;
		sellPriceLabel.text = string.Empty + SellAmount(archiveData, weaponData);
	}
	
	// 变卖价格
	int SellAmount(WeaponDataArchive archiveData, WeaponData weaponData)
	{
		float rate = WeaponQuality.SellRate(weaponData.Rank);
		// Price is 100 × level × rank rate, floored: level 3 with a rate of 0.5 gives 150, and
		// with a rate of 0.25 gives 75.
		return Mathf.FloorToInt(100 * archiveData.Level * rate);
	}
}
