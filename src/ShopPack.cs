/*
 * Fills the shop's gift-pack page from DataCenter pack data and carries out pack purchases. Awake
 * connects a ReuseGrid to two callbacks: OnItemDataSave binds a PackData and the buy handler to a
 * grid item, and OnItemRefresh draws it. Diamond packs are paid for and granted at once in
 * OnPackBuyBtnClick. Cash packs go through AtomAppUtil payment, and their rewards are granted
 * later in OnPayStateChanged once the PayChecker accepts the reported pay ID, which the checker
 * keeps between the click and that callback.
 */
using System.Collections.Generic;
using UnityEngine;



public class ShopPack : ShopCategoryBase
{
	public GameObject goPack;
	public GameObject goPackTemp;
	public GameObject goPackContent;
	private ReuseGrid reuseGrid;
	private Vector3 packContentPoint = Vector3.zero;
	private PayChecker payChecker = new PayChecker();

	public override void Awake()
	{
		base.Awake();
		// Records where the content sits before any scrolling, so ResetScrollPosition can later
		// tell whether the list has moved.
		this.packContentPoint = this.goPackContent.transform.position;

		this.reuseGrid = new ReuseGrid();
		this.reuseGrid.OnItemDataSave = OnItemDataSave;
		this.reuseGrid.OnItemRefresh = OnItemRefresh;
		this.reuseGrid.GridRoot = this.goPack;
		this.reuseGrid.ItemTemplate = this.goPackTemp;
	}

	// Use this for initialization
	private void Start ()
	{
		// Subscribed in Start and removed in OnDestroy, so a destroyed page is taken off the
		// payment event.
		AtomAppUtil.Instance.OnPayStateChanged += OnPayStateChanged;
	}

	// Update is called once per frame
	private void Update ()
	{
		
	}

	void OnDestroy()
	{
		AtomAppUtil.Instance.OnPayStateChanged -= OnPayStateChanged;
	}


	public override void EnterShow()
	{
		base.EnterShow();
		this.ResetScrollPosition(this.packContentPoint, this.goPackContent);
		this.LoadPack();
		Debug.Log("显示礼包");
	}
	private void ResetScrollPosition(Vector3 startPoint, GameObject goContent)	
	{
		// Calls ResetPosition only when the content has moved from the position recorded in Awake.
		// A list that has not moved is left as it is.
		if (startPoint != goContent.transform.position)
		{
			UIScrollView scrollView = goContent.GetComponent<UIScrollView>();
			scrollView.ResetPosition();
		}
	}	

	public void LoadPack()
	{
		if (this.reuseGrid == null)
		{
			return;
		}

		// Items are added between StartGrid and EndGrid in the dictionary's key order. A key that
		// is skipped gets no grid item in this pass.
		this.reuseGrid.StartGrid();
		Dictionary<string, PackData> packDatas = DataCenter.instance.PackDatas;
		foreach (string key in packDatas.Keys)
		{
			PackData packData = packDatas[key];
			// Pay ID 2010 is hidden when AtomAppUtil reports no support for it. Pay IDs 2010 and
			// 2007 are also hidden once SmartPosterItem has a purchase record for them. Every
			// other pack is listed.
			if (packData.PayID == "2010" && !AtomAppUtil.Instance.GetSupport10Penny())
			{
				continue;
			}
			if (SmartPosterItem.HasBuyHistory(packData.PayID) && (packData.PayID == "2010" || packData.PayID == "2007"))
			{
				continue;
			}

			this.reuseGrid.UpdateItem(key); 
 		}         		
		this.reuseGrid.EndGrid();
	}

	private List<Transform> GetChildList(UIGrid uiGrid)
	{
		Transform gridTransform = uiGrid.transform;
		List<Transform> childTransforms = new List<Transform>();
		for (int i = 0; i < gridTransform.childCount; i++)
		{
			Transform childTransform = gridTransform.GetChild(i);
			if (childTransform)
			{
				childTransforms.Add(childTransform);
			}
		}
		return childTransforms;
	}

	private void OnPackBuyBtnClick(GameObject goPackItem)
	{
		PlayerArchive playerArchive = DataCenter.instance.PlayerArchive;
		PackGridItem packGridItem = goPackItem.GetComponent<PackGridItem>();
		PackData packData = packGridItem.packData;

		// For a cash pack, a payment already in progress blocks a second one. The pay ID is saved
		// in the checker before CallPay so that OnPayStateChanged can match the result. Nothing is
		// granted here.
		if (packData.IsCashPay())
		{
			if (AtomAppUtil.Instance.IsPaying)
			{
				return;
			}
			payChecker.SavePayID(packData.PayID);
			PayData payData = DataCenter.instance.GetPayData(packData.PayID);
			AnalyseUtil.CountEventPack2(payData.Name + "尝试购买");
			AtomAppUtil.Instance.CallPay(packData.PayID);
			
			return;
		}
		// For a diamond pack, the price is deducted under goods ID 63003 before any reward is
		// added. Each of the six item slots with a non-empty ID is then granted its amount.
		if (playerArchive.Diamond >= packData.Price)
		{
			//******记录购买礼包成功******
			AnalyseUtil.CountEventPack2(packData.NamePlain + "购买成功");
			DataCenter.instance.CostGoods("63003", packData.Price, GoodsCostReasons.PackBuy);

			if (!string.IsNullOrEmpty(packData.Item1))
			{
				DataCenter.instance.AddGoods(packData.Item1, packData.Item1Amount, GoodsReasons.CostDiamondBuyPack);
			}
			if (!string.IsNullOrEmpty(packData.Item2))
			{
				DataCenter.instance.AddGoods(packData.Item2, packData.Item2Amount, GoodsReasons.CostDiamondBuyPack);
			}
			if (!string.IsNullOrEmpty(packData.Item3))
			{
				DataCenter.instance.AddGoods(packData.Item3, packData.Item3Amount, GoodsReasons.CostDiamondBuyPack);
			}
			if (!string.IsNullOrEmpty(packData.Item4))
			{
				DataCenter.instance.AddGoods(packData.Item4, packData.Item4Amount, GoodsReasons.CostDiamondBuyPack);
			}
			if (!string.IsNullOrEmpty(packData.Item5))
			{
				DataCenter.instance.AddGoods(packData.Item5, packData.Item5Amount, GoodsReasons.CostDiamondBuyPack);
			}
			if (!string.IsNullOrEmpty(packData.Item6))
			{
				DataCenter.instance.AddGoods(packData.Item6, packData.Item6Amount, GoodsReasons.CostDiamondBuyPack);
			}
			DataCenter.instance.ChangeStatus();
			EntryController.ShowConfirmDialog("恭喜！获取成功！");
		}
		else
		{
			//******记录购买礼包失败******
			AnalyseUtil.CountEventPack2(packData.NamePlain + "购买失败");
			EntryController.ShowConfirmDialog("获取失败，钻石不足！");
		}
	}

	private void RefreshPackItem(GameObject goPackItem)
	{
		PackGridItem packGridItem = goPackItem.GetComponent<PackGridItem>();
		PackData packData = packGridItem.packData;

		packGridItem.spirteCover.spriteName = packData.Sprite;
		packGridItem.nameLabel.text = packData.Name;
		PayData payData = null;
		// Cash packs hide the diamond price and take their price and rewards from the PayData for
		// their pay ID. Diamond packs take both from their own PackData item slots.
		if (packData.IsCashPay())
		{
			packGridItem.goDiamondPrice.SetActive(false);
			payData = DataCenter.instance.GetPayData(packData.PayID);
			if (DataCenter.IsChannelSP)
			{
				// The stored price is divided by 100, so a PayData price of 600 shows as 6元, or as
				// 6元购买 on the SP channel.
				packGridItem.cashPriceLabel.text = payData.Price / 100.0f + "元购买";
			}
			else
			{
				packGridItem.cashPriceLabel.text = payData.Price / 100.0f + "元";
			}
			
			this.RefreshRewardItem(packGridItem.dsp1Label, payData.RewardID1, payData.Amount1);
			this.RefreshRewardItem(packGridItem.dsp2Label, payData.RewardID2, payData.Amount2);
			this.RefreshRewardItem(packGridItem.dsp3Label, payData.RewardID3, payData.Amount3);
			this.RefreshRewardItem(packGridItem.dsp4Label, payData.RewardID4, payData.Amount4);
			this.RefreshRewardItem(packGridItem.dsp5Label, payData.RewardID5, payData.Amount5);
			this.RefreshRewardItem(packGridItem.dsp6Label, payData.RewardID6, payData.Amount6);
		}
		else
		{
			packGridItem.goDiamondPrice.SetActive(true);
			packGridItem.diamondPriceLabel.text = " x" + packData.Price;
			packGridItem.cashPriceLabel.text = "购买";
			this.RefreshRewardItem(packGridItem.dsp1Label, packData.Item1, packData.Item1Amount);
			this.RefreshRewardItem(packGridItem.dsp2Label, packData.Item2, packData.Item2Amount);
			this.RefreshRewardItem(packGridItem.dsp3Label, packData.Item3, packData.Item3Amount);
			this.RefreshRewardItem(packGridItem.dsp4Label, packData.Item4, packData.Item4Amount);
			this.RefreshRewardItem(packGridItem.dsp5Label, packData.Item5, packData.Item5Amount);
			this.RefreshRewardItem(packGridItem.dsp6Label, packData.Item6, packData.Item6Amount);
		}
	}

	private void RefreshRewardItem(UILabel rewardLabel, string goodsID, int amount)
	{
		// A reward line is hidden when its amount is 0 or its goods ID is null or empty. Otherwise
		// it shows the goods name followed by x and the amount, for example x5.
		if (amount == 0 || string.IsNullOrEmpty(goodsID))
		{
			rewardLabel.gameObject.SetActive(false);
		}
		else
		{
			rewardLabel.gameObject.SetActive(true);
			rewardLabel.text = DataCenter.instance.QueryNameByID(goodsID) + " x" + amount;
		}
	}

	/// <summary>
	/// ReuseGrid calls this to bind an item to the pack stored under itemKey; that key must exist
	/// in PackDatas. The item is renamed to the pack ID.
	/// </summary>
	private void OnItemDataSave(GameObject goGridItem, string itemKey)
	{ 
		PackGridItem packGridItem = goGridItem.GetComponent<PackGridItem>();
		Dictionary<string, PackData> packDatas = DataCenter.instance.PackDatas;
		PackData packData = packDatas[itemKey];
		packGridItem.packData = packData;
		packGridItem.OnBuyBtnClick = OnPackBuyBtnClick;
		goGridItem.name = packData.ID;
	}

	private void OnItemRefresh(GameObject goGridItem)
	{ 
		RefreshPackItem(goGridItem);
	}

	private void OnPayStateChanged(string payID, PayStates state)
	{
		// Callbacks the PayChecker rejects for this pay ID and state are ignored. A matching
		// callback grants goods by pay ID and records the purchase, which hides pack 2010 or 2007
		// the next time LoadPack runs.
		if (!payChecker.MatchPayIDAndSuc(payID, state))
		{
			return;
		}
		EntryController.ShowConfirmDialog("恭喜！道具获取成功！");
		DataCenter.instance.AddGoodsByPayID(payID, GoodsReasons.CostCashBuyPack);
		SmartPosterItem.UpdatePayHistory(payID);
        PayData payData = DataCenter.instance.GetPayData(payID);
        //******记录购买礼包成功******
        AnalyseUtil.CountEventPack2(payData.Name + "购买成功");
    }
}
