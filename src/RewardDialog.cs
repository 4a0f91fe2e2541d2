/*
 * Presents rewards one popup at a time. SetRewardInfo splits rewards into weapons (ids with weapon
 * star data) and other goods. Each ShowRewardInfo call shows the next weapon alone, and after the
 * last weapon shows all other goods together in one grid. Pressing OK hides the dialog and calls
 * ShowRewardInfo again, so the sequence advances until nothing is left and the lists are cleared.
 */
using UnityEngine;

using System.Collections.Generic;

public class RewardDialog : MonoBehaviour
{
	// [public vars]
	public GameObject goOkBtn;
	
	public GameObject goItemGun;
	public GameObject goEffectGunTemplate;

	public UISprite gunTypeSprite;
	public UILabel gunTypeLabel;
	public UILabel gunNameLabel;
	public UISprite gunSprite;
	public UISprite rank;
	
	public GameObject goItemOther;
	public GameObject goOtherTemplate;
	public GameObject goOtherGrid;
	
	// 星级
	public List<GameObject> goStars = new List<GameObject>();
	
	// [private vars]
	private ReuseGrid reuseGrid;

	/// <summary>
	/// Next weapon reward to show; otherDropShown limits the goods grid to one showing per reward
	/// set.
	/// </summary>
	private int currentGunIndex = 0;
	private bool otherDropShown = false;

	// [public properties]
	public List<RewardData> gunDrops = new List<RewardData>();
	public List<RewardData> otherDrops = new List<RewardData>();
	
	void Start()
	{
		UIEventListener.Get(goOkBtn).onClick += OnOkBtnClicked;
		LoadGrid();
	}

	void Update()
	{
	}
	
	// 加载列表
	void LoadGrid()
	{
		// The grid is built only once; ShowOtherDropInfo also calls this in case it runs before
		// Start.
		if(reuseGrid != null)
		{
			return;
		}
		// 列表
		reuseGrid = new ReuseGrid();
		// Grid items are ordered by goods id through DropCustomSort when the grid repositions.
		reuseGrid.OnGridCustomSort = new System.Comparison<Transform>(DropCustomSort);
		reuseGrid.OnItemDataSave = OnRewardItemDataSave;
		reuseGrid.OnItemRefresh = OnRewardItemRefresh;
		reuseGrid.GridRoot = goOtherGrid;
		reuseGrid.ItemTemplate = goOtherTemplate;
	}
	
	// 清空
	void CleanInfo()
	{
		gunDrops.Clear();
		otherDrops.Clear();
	
		currentGunIndex = 0;
		otherDropShown = false;
	}

	// 设置奖励
	public void SetRewardInfo(List<RewardData> rewardDrops)
	{
		// Any sequence still in progress is discarded.
		CleanInfo();
		
		for(int i = 0; i < rewardDrops.Count; i++){
			RewardData reward = rewardDrops[i];
			
			// 武器
			WeaponStarData starData = DataCenter.instance.GetWeaponStarData(reward.goodsID, false);
			// A reward counts as a weapon when star data exists for its goods id; otherwise it
			// goes to the grid list.
			if(starData != null){
				gunDrops.Add(reward);
				continue;
			}
			
			// 其他
			otherDrops.Add(reward);
		}
	}
	
	// 设置奖励
	public void SetRewardInfo(List<RedeemData> inRedeemDatas)
	{
		CleanInfo();
		
		for(int i = 0; i < inRedeemDatas.Count; i++){
			RewardData reward = new RewardData();
			reward.CreateData(inRedeemDatas[i]);
			
			// 武器
			WeaponStarData starData = DataCenter.instance.GetWeaponStarData(reward.goodsID, false);
			if(starData != null){
				gunDrops.Add(reward);
				continue;
			}
			
			// 其他
			otherDrops.Add(reward);
		}
	}
	
	// 显示
	public void ShowRewardInfo()
	{
		// 武器
		if(currentGunIndex < gunDrops.Count){
			// Weapons come first, one per call. With two weapons and some goods, call 1 shows
			// weapon 1, call 2 weapon 2, call 3 the goods grid, and call 4 clears the lists.
			RewardData reward = gunDrops[currentGunIndex];
			ShowGunDropInfo(reward);
			currentGunIndex++;
			
			return;
		}
		
		// 其他
		if(!otherDropShown && otherDrops.Count > 0){
			otherDropShown = true;
			ShowOtherDropInfo();
			return;
		}
		
		// 清空
		CleanInfo();
	}
	
	// 展示枪的奖励信息
	void ShowGunDropInfo(RewardData rewardData)
	{
		gameObject.SetActive(true);
		
		goItemGun.SetActive(true);
		goItemOther.SetActive(false);
		
		RefreshGunInfo(rewardData);
		ShowEffect();
	}
	
	// 显示枪械信息
	void RefreshGunInfo(RewardData rewardData)
	{
		WeaponStarData starData = DataCenter.instance.GetWeaponStarData(rewardData.goodsID, true);
		
		WeaponData weaponData = starData.WeaponBaseData;
		gunTypeSprite.spriteName = weaponData.WeaponTypeSprite();
		gunTypeLabel.text = weaponData.WeaponTypeDsp();
		gunSprite.spriteName = weaponData.Sprite;
		gunNameLabel.text = "【" + weaponData.Name + "】" + "  Lv.1"; 
		
		// 星级
		WeaponQuality.UpdateStars(starData.Star, goStars);
		rank.spriteName = WeaponQuality.QueryRankName(weaponData.Rank);
	}
	
	// 特效
	void ShowEffect()
	{
		// Clones the effect template with its position, rotation, parent and scale, so a fresh
		// effect plays for each weapon shown.
		GameObject goEffect = (GameObject)GameObject.Instantiate(goEffectGunTemplate, goEffectGunTemplate.transform.position, goEffectGunTemplate.transform.rotation);
		goEffect.transform.parent = goEffectGunTemplate.transform.parent;	
		goEffect.transform.localScale = goEffectGunTemplate.transform.localScale;
		goEffect.gameObject.SetActive(true);
	}
	
	// 弹出非枪的奖励
	void ShowOtherDropInfo()
	{
		gameObject.SetActive(true);
		
		goItemGun.SetActive(false);
		goItemOther.SetActive(true);
		
		LoadGrid();
		
		reuseGrid.StartGrid();
		
		for(int i = 0; i < otherDrops.Count; i++){
			// Each key is the reward's index in otherDrops as a string; OnRewardItemDataSave
			// parses it back to find the data.
			reuseGrid.UpdateItem("" + i);
		}
		
		reuseGrid.EndGrid();
	}
	
	// 奖励选项数据保存
	void OnRewardItemDataSave(GameObject goGridItem, string itemKey)
	{
		RewardItem rewardItem = goGridItem.GetComponent<RewardItem>();
		
		int key = 0;
		// A key that fails to parse becomes 0.
		int.TryParse(itemKey, out key);
		
		RewardData itemData = otherDrops[key];
		rewardItem.ItemData = itemData;
		// The grid object is renamed to its index.
		goGridItem.name = "" + key;
	}
	
	// 奖励选项刷新
	void OnRewardItemRefresh(GameObject goGridItem)
	{
	}
	
	// 击落排序必须为静态的
	public static int DropCustomSort(Transform a, Transform b)
	{
		// Goods ids are compared as culture-sensitive strings, so "10" sorts before "9".
		RewardItem itemA = a.gameObject.GetComponent<RewardItem>();
		RewardItem itemB = b.gameObject.GetComponent<RewardItem>();

		// 物品名字排序
        return string.Compare(itemA.ItemData.goodsID, itemB.ItemData.goodsID);
	}
	
	// 确定
	void OnOkBtnClicked(GameObject go)
	{
		gameObject.SetActive(false);
		// Hides first; ShowRewardInfo reactivates the dialog when another reward remains.
		ShowRewardInfo();
	}
}
