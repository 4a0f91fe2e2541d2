/*
 * A single purchasable row. A click on its buy button is passed on through OnBuyBtnClick with the
 * row's own GameObject, and the setters write price, amount and title text into whichever labels
 * are assigned.
 */
using UnityEngine;

public class BuyDiamondItem : MonoBehaviour
{
    public string payID = "0";

    public GameObject goBuyBtn;

    public UILabel priceLabel;

    public UILabel amountLabel;

    public UILabel titleLabel;

    public delegate void BuyBtnDelegate(GameObject buyDiamondItem);
    /// <summary>
    /// Subscribers receive this item's GameObject rather than the clicked button, so they can read
    /// payID from it.
    /// </summary>
    public BuyBtnDelegate OnBuyBtnClick;

    void Start()
    {
        UIEventListener.Get(goBuyBtn).onClick += OnBuyBtnlicked;
    }

    void Update()
    {

    }

    void OnBuyBtnlicked(GameObject go)
    {
        if (OnBuyBtnClick != null)
        {
            OnBuyBtnClick(this.gameObject);
        }
    }

    public void SetPrice(string price)
    {
        if (null != priceLabel)
        {
            priceLabel.text = price;
        }
    }

    public void SetAmount(string amount)
    {
        if (null != amountLabel)
        {
            amountLabel.text = amount;
        }
    }

    public void SetTitle(string title)
    {
        if (null != titleLabel)
        {
            titleLabel.text = title;
        }
    }
}
