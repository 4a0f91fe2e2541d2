/*
 * A gift pack list cell that holds references to its cover, name, price and description labels and
 * relays its buy button click to OnBuyBtnClick.
 */
using UnityEngine;

/// <summary>
/// 礼包项
/// </summary>
public class PackGridItem : MonoBehaviour
{
    public delegate void BuyBtnDelegate(GameObject packGridItem);

    public BuyBtnDelegate OnBuyBtnClick;

    public UISprite spirteCover;
    public UILabel nameLabel;
    public GameObject goDiamondPrice;
    public UILabel diamondPriceLabel;
    public UILabel cashPriceLabel;
    public UILabel dsp1Label;
    public UILabel dsp2Label;
    public UILabel dsp3Label;
    public UILabel dsp4Label;
    public UILabel dsp5Label;
    public UILabel dsp6Label;
    public GameObject goBuyBtn;

    /// <summary>
    /// 只读配置文件
    /// </summary>
    public PackData packData;

    #region Event Function for Unity

    void Start()
    {
        // Unlike the mercenary and skin cells, this button is not null-checked, so goBuyBtn must
        // be assigned in the prefab.
        UIEventListener.Get(goBuyBtn).onClick += OnBuyBtnClicked;
    }

    void Update()
    {

    }

    #endregion

    #region Ui Click

    /// <summary>
    /// Passes the cell's own GameObject, so the listener can reach this component from it.
    /// </summary>
    private void OnBuyBtnClicked(GameObject go)
    {
        if (OnBuyBtnClick != null) {
            OnBuyBtnClick.Invoke(gameObject);
        }
    }

    #endregion

}
