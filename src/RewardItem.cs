/*
 * Binds one reward entry to its display widgets. Setting ItemData looks up the goods sprite, name,
 * quality color and amount text from DataCenter and writes them into whichever widgets are
 * assigned.
 */
using UnityEngine;


public class RewardItem : MonoBehaviour
{
	// [public vars]
	public UISprite rewardSprite;
	public UISprite rewardQualitySprite;
	public UILabel rewardNameLabel;
	public UILabel rewardAmountLabel;
	
	// [private vars]
	private RewardData itemData;
		
	// [public properties]
	public RewardData ItemData
	{
		get {
			return itemData;
		}
		set {
			itemData = value;
			
			string goodsID = itemData.goodsID;
			int amount = itemData.amount;
			
			string goodsSprite;
			Color goodsColor;
			string goodsName = string.Empty;
			// QueryGoodsInfo fills sprite, name and color through out parameters and returns the
			// goods type, which QueryGoodsDsp combines with the amount to build the amount text.
			GoodsTypes type = DataCenter.instance.QueryGoodsInfo(goodsID, out goodsSprite, out goodsName, out goodsColor);
			string goodsDsp = DataCenter.instance.QueryGoodsDsp(type, goodsName, amount);
			
			// Each widget is optional; unassigned ones are skipped.
			if(rewardSprite != null){
				rewardSprite.spriteName = goodsSprite;
			}
			if(rewardQualitySprite != null){
				rewardQualitySprite.color = goodsColor;
			}
			if(rewardNameLabel != null){
				rewardNameLabel.text = goodsName;
			}
			if(rewardAmountLabel != null){
				rewardAmountLabel.text = goodsDsp;
			}
		}
	}
	
	void Start()
	{
	}
	
	void Update()
	{
	}
}
