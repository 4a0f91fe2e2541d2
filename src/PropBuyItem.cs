/*
 * Handles one shop row that trades a currency for a prop. RefreshItem writes the price and the
 * owned count to the labels. A click calls DataCenter.BuyGoods, counts the outcome under the
 * prop's name, then reports to OnBuyDone.
 */
using UnityEngine;

public class PropBuyItem : MonoBehaviour
{
    //------------------------------------------------
    public delegate void ItemBuyDelegate(PropBuyItem item, bool succ);
    public ItemBuyDelegate OnBuyDone;

    //------------------------------------------------
    public UISprite priceSprite;
    public UILabel priceLabel;
    public UILabel currentAmountLabel;
    public GameObject goBuyBtn;

    //------------------------------------------------
    // 花费钱
    public string priceSpriteID = string.Empty;
    /// <summary>
    /// The amount of the priceSpriteID currency charged for each click.
    /// </summary>
    public int price = 1;

    // 购买到的物品
    public string gainSpriteID = string.Empty;
    public int gain = 1;

    //------------------------------------------------
    void Start()
    {
        UIEventListener.Get(goBuyBtn).onClick += OnBuyBtnClick;
    }

    //------------------------------------------------
    void Update()
    {
    }

    //------------------------------------------------
    public void RefreshItem()
    {
        priceSprite.spriteName = priceSpriteID;
        priceLabel.text = "" + price;

        // Shows how much of gainSpriteID the player owns. The label changes only when RefreshItem
        // is called again.
        currentAmountLabel.text = "" + DataCenter.instance.PlayerArchive.GetPropAmount(gainSpriteID); 
    }

    //------------------------------------------------
    void OnBuyBtnClick(GameObject go)
    {
        // The purchase result is decided entirely by DataCenter.BuyGoods.
        bool succ = DataCenter.instance.BuyGoods(GoodsCostReasons.PropBuy, priceSpriteID, price, gainSpriteID, gain);

        // 购买次数统计
        var propData = DataCenter.instance.GetPropData(gainSpriteID, true);
        // If no prop data is found, the count is skipped but OnBuyDone is still raised.
        if (propData != null)
        {
            if (succ)
                AnalyseUtil.CountEventProp(propData.Name + "购买成功次数");
            else
                AnalyseUtil.CountEventProp(propData.Name + "购买失败次数");
        }

        // The row does not refresh itself after buying; the listener receives the item and the
        // result to do that.
        if (OnBuyDone != null)
            OnBuyDone(this, succ);
    }
}
