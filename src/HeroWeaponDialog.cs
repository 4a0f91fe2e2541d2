/*
 * Shows a two-offer purchase panel for a hero weapon and, once both offers are bought, a button
 * that grants the weapon itself. EnterShow clears pending-purchase flags, fills amount and price
 * labels from pay data and sets button visibility from archive flags. A buy click records its pay
 * id in the PayChecker and starts the platform payment. The result arrives through
 * OnPayStateChanged, which grants goods, sets the archive flag for the pending offer and refreshes
 * the buttons. The draw click grants the weapon, marks it drawn and hands it to RewardDialog for
 * display.
 */
using UnityEngine;

public class HeroWeaponDialog : MonoBehaviour
{
	// [public vars]
	public EntryUIController entryController;
	public GameObject goCloseBtn;
	public GameObject goOkBtn;

	public GameObject goDrawBtn;
	public GameObject goDrawDoneBtn;

	public UILabel amount1Label;
	public UILabel price1Label;
	public GameObject goBuyBtn1;
	public GameObject goBuyDoneBtn1;
	public GameObject goFinger1;

	public UILabel amount2Label;
	public UILabel price2Label;
	public GameObject goBuyBtn2;
	public GameObject goBuyDoneBtn2;
	public GameObject goFinger2;

	public RewardDialog rewardDialog;

	// [private vars]
	private bool IsPaying1 = false;
	private bool IsPaying2 = false;
	
	// [public properties]
	public string payID1 = "2004";
	public string payID2 = "2004";
	public string rewardHeroWeaponID = "15001";
	
	// [private properties]
	private PayChecker payChecker = new PayChecker();
	
	void Awake()
	{
	}
	
	void Start()
	{
		UIEventListener.Get(goCloseBtn).onClick += OnCloseBtnClicked;
		UIEventListener.Get(goOkBtn).onClick += OnOkBtnClicked;
		UIEventListener.Get(goDrawBtn).onClick += OnDrawBtnClicked;
		
		UIEventListener.Get(goBuyBtn1).onClick += OnBuyBtn1Clicked;
		UIEventListener.Get(goBuyBtn2).onClick += OnBuyBtn2Clicked;
		
		// Subscribed on the shared singleton, so OnDestroy removes it and the singleton keeps no
		// handler pointing at a destroyed dialog.
		AtomAppUtil.Instance.OnPayStateChanged += OnPayStateChanged;
	}
	
	void Update()
	{
	}
	
	void OnDestroy()
	{
		AtomAppUtil.Instance.OnPayStateChanged -= OnPayStateChanged;
	}
	
	// 关闭
	void OnCloseBtnClicked(GameObject go)
	{
		gameObject.SetActive(false);
	}
	
	// 确定, 关闭窗口
	void OnOkBtnClicked(GameObject go)
	{
		gameObject.SetActive(false);
	}

	// 领取主角武器
	void OnDrawBtnClicked(GameObject go)
	{
		// The drawn flag is set before granting, so UpdateBtns at the end shows the done marker
		// instead of the draw button.
		DataCenter.instance.PlayerArchive.RoleData.IsHeroWeaponDraw = true;
		DataCenter.instance.AddGoods(rewardHeroWeaponID, 1, GoodsReasons.TaskReward);
		
		System.Collections.Generic.List<RewardData> weaponRewards = new System.Collections.Generic.List<RewardData>();
		RewardData rewardData = new RewardData();
		rewardData.CreateData(rewardHeroWeaponID, 1);
		weaponRewards.Add(rewardData);
		// RewardDialog puts this single entry in its gun or other list depending on whether weapon
		// star data exists for the id.
		rewardDialog.SetRewardInfo(weaponRewards);
		rewardDialog.ShowRewardInfo();
		
		UpdateBtns();
	}

	// 购买1
	void OnBuyBtn1Clicked(GameObject go)
	{
		if(IsPaying1){
			return;
		}
		IsPaying1 = true;
		// The id is saved first; OnPayStateChanged accepts only a result whose id matches it.
		payChecker.SavePayID(payID1);
		AtomAppUtil.Instance.CallPay(payID1);
	}
	
	// 购买2
	void OnBuyBtn2Clicked(GameObject go)
	{
		if(IsPaying2){
			return;
		}
		IsPaying2 = true;
		
		payChecker.SavePayID(payID2);
		AtomAppUtil.Instance.CallPay(payID2);
	}
	
	// 每次显示
	public void EnterShow()
	{
		gameObject.SetActive(true);
		
		// Clears pay flags left over from an earlier opening so both buy buttons respond again.
		ResetPaying();
		UpdatePayInfo();
		UpdateBtns();
	}
	
	// 更新计费显示
	void UpdatePayInfo()
	{
		// 物品1
		PayData payData = DataCenter.instance.GetPayData(payID1);
		amount1Label.text = "x" + payData.Amount1;
		if(DataCenter.IsChannelSP){
			// Price is divided by 100, so a Price of 600 shows "6元购买" on SP channels and "6元"
			// elsewhere; 50 shows 0.5.
			price1Label.text = string.Empty + payData.Price / 100f + "元购买";
		}else{
			price1Label.text = string.Empty + payData.Price / 100f + "元";
		}
		
		// 物品2
		payData = DataCenter.instance.GetPayData(payID2);
		// Only Amount1 of the pay data is shown as the count.
		amount2Label.text = "x" + payData.Amount1;
		if(DataCenter.IsChannelSP){
			price2Label.text = string.Empty + payData.Price / 100f + "元购买";
		}else{
			price2Label.text = string.Empty + payData.Price / 100f + "元";
		}
	}
	
	// 更新按钮
	void UpdateBtns()
	{
		UpdateFinger();
		UpdateBtnText();
		
		// buy1
		if(DataCenter.instance.PlayerArchive.RoleData.IsHeroWeaponBuy1){
			goBuyBtn1.SetActive(false);
			goBuyDoneBtn1.SetActive(true);
		}else{
			goBuyBtn1.SetActive(true);
			goBuyDoneBtn1.SetActive(false);
		}
		
		// buy2
		if(DataCenter.instance.PlayerArchive.RoleData.IsHeroWeaponBuy2){
			goBuyBtn2.SetActive(false);
			goBuyDoneBtn2.SetActive(true);
		}else{
			goBuyBtn2.SetActive(true);
			goBuyDoneBtn2.SetActive(false);
		}
		
		// 领取按钮
		if(DataCenter.instance.PlayerArchive.RoleData.IsHeroWeaponBuy1 && DataCenter.instance.PlayerArchive.RoleData.IsHeroWeaponBuy2){
			if(DataCenter.instance.PlayerArchive.RoleData.IsHeroWeaponDraw){
				goOkBtn.SetActive(false);
				goDrawBtn.SetActive(false);
				goDrawDoneBtn.SetActive(true);
			}else{
				goOkBtn.SetActive(false);
				goDrawBtn.SetActive(true);
				goDrawDoneBtn.SetActive(false);
			}
		}else{
			goOkBtn.SetActive(true);
			goDrawBtn.SetActive(false);
			goDrawDoneBtn.SetActive(false);
		}
	}
	
	// 更新手指
	void UpdateFinger()
	{
		goFinger1.SetActive(false);
		goFinger2.SetActive(false);

		CloudTriggerData cloudData = CloudUtil.instance.GetDefaultTriggerData();
		// Fingers stay hidden unless cloud data enables them; then only the first unbought offer
		// gets one, offer 1 before offer 2.
		if(!cloudData.IsEnableHeroWeaponFinger()){
			return;
		}

		if(!DataCenter.instance.PlayerArchive.RoleData.IsHeroWeaponBuy1){
			goFinger1.SetActive(true);
		}else if(!DataCenter.instance.PlayerArchive.RoleData.IsHeroWeaponBuy2){
			goFinger2.SetActive(true);
		}
	}
	
	// 更新按钮文字
	void UpdateBtnText()
	{
		UILabel lab1 = goBuyBtn1.GetComponentInChildren<UILabel>();
		UILabel lab2 = goBuyBtn2.GetComponentInChildren<UILabel>();

		CloudTriggerData cloudData = CloudUtil.instance.GetDefaultTriggerData();
		// Cloud value 2 or 3 changes the wording on both buy buttons; any other value keeps the
		// purchase wording.
		switch(cloudData.HeroWeaponFinger){
		case 2:{
			lab1.text = "确定";
			lab2.text = "确定";
			break;}
		case 3:{
			lab1.text = "领取";
			lab2.text = "领取";
			break;}
		default:
			lab1.text = "购买";
			lab2.text = "购买";
			break;
		}
	}
	
	// 计费控制点结果
	void OnPayStateChanged(string payID, PayStates state)
	{
		// A failed result or one with a different id only clears the pending flags; when the ids
		// match, the saved id is cleared even if the payment failed.
		if(!payChecker.MatchPayIDAndSuc(payID, state)){
			ResetPaying();
			return;
		}

		// 增加钻石
		DataCenter.instance.AddGoodsByPayID(payID, GoodsReasons.CostCashBuyDiamond);

		// 更新计费历史记录
		SmartPosterItem.UpdatePayHistory(payID);

		// 保存档案
		if(IsPaying1){
			DataCenter.instance.PlayerArchive.RoleData.IsHeroWeaponBuy1 = true;
		}
		if(IsPaying2){
			DataCenter.instance.PlayerArchive.RoleData.IsHeroWeaponBuy2 = true;
		}
		
		ResetPaying();
		UpdateBtns();
	}
	
	void ResetPaying()
	{
		IsPaying1 = false;
		IsPaying2 = false;
	}
}
