/*
 * Shows one card of a reward pick. The card starts masked; OpenDraw reveals the reward and grants
 * it to the player, while OpenShow only lifts the mask. Refresh fills the icon, name and amount
 * from CardData, so CardData must be set before Refresh or OpenDraw is called.
 */
using UnityEngine;

public class ChooseCardItem : MonoBehaviour
{
	public GameObject goMask;
	public UISprite awardSprite;
	public UILabel awardNameLabel;
	public UILabel awardAmountLabel;
	public GameObject goAwardDraw;

	public RewardData CardData{ get; set; }
	public bool IsVip;
	// Use this for initialization
	void Start ()
	{
		this.Close ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	private void Close()
	{
		goMask.SetActive (true);
		goAwardDraw.SetActive (false);
	}

	public void OpenDraw()
	{
		goMask.SetActive (false);
		goAwardDraw.SetActive (true);
		// The goods are granted on every call, using the card's goods ID and amount.
		DataCenter.instance.AddGoods (CardData.goodsID, CardData.amount, GoodsReasons.ChooseCardReward);
	}

	public void OpenShow()
	{
		goMask.SetActive (false);
		goAwardDraw.SetActive (false);
	}

	public void Refresh()
	{
		string icon = string.Empty;
		string goodsName = string.Empty;
		Color goodsColor;
		DataCenter.instance.QueryGoodsInfo (CardData.goodsID, out icon, out goodsName, out goodsColor);
		awardSprite.spriteName = icon;
		awardNameLabel.text = goodsName;
		// The amount is shown with an x prefix; for example, an amount of 3 shows as x3.
		awardAmountLabel.text = "x" + CardData.amount;
	}
}
