/*
 * A list cell for one mercenary. It fills its labels and sprites from MercData and, in the
 * warehouse view, from a MercDataArchive, and it relays its button clicks to delegates that the
 * owning list assigns. The owner sets configData, and dataArchive for the warehouse, before
 * calling one of the two refresh methods. RefreshInShop reads only configData, so ShopMerc can
 * leave dataArchive null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 佣兵项
/// </summary>
public class GridItemMerc : MonoBehaviour
{
    /// <summary>
    /// Every handler receives the cell's own GameObject rather than the clicked button, so a
    /// listener can look up this component from it.
    /// </summary>
    public delegate void ClickBtnDelegate(GameObject packGridItem);

    public ClickBtnDelegate OnSelectBtnClick;
    public ClickBtnDelegate OnDetailBtnClick;
    public ClickBtnDelegate OnBuyBtnClick;

    public UISprite avatarSprite;
    public UILabel powerLabel;
    public UISprite gunTypeSprite;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UISprite priceSprite;
    public UILabel priceLabel;
    public GameObject goSelectBtn;
    public GameObject goSelectTip;
    public GameObject goDetailBtn;
    public GameObject goBuyBtn;

    public List<GameObject> goStars = new List<GameObject>();

    /// <summary>
    /// 归档数据
    /// </summary>
    public MercDataArchive dataArchive;
    /// <summary>
    /// 只读配置文件
    /// </summary>
    public MercData configData;

    #region Event Function for Unity

    void Start()
    {
        // Each button is optional; a cell prefab without one never raises the matching delegate.
        if (goSelectBtn != null) {
            UIEventListener.Get(goSelectBtn).onClick += OnSelectBtnClicked;
        }
        if (goDetailBtn != null) {
            UIEventListener.Get(goDetailBtn).onClick += OnDetailBtnClicked;
        }

        if (goBuyBtn != null) {
            UIEventListener.Get(goBuyBtn).onClick += OnBuyBtnClicked;
        }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Warehouse mode takes the star count, the selection marker and the level from the archive, so
    /// dataArchive must be set; power is computed from configData at the archived level.
    /// </summary>
    public void RefreshInWarehouse()
    {
        WeaponQuality.UpdateStars(dataArchive.Star, goStars);

        goSelectTip.SetActive(dataArchive.IsSelected);

        avatarSprite.spriteName = configData.Icon;
        powerLabel.text = configData.P0Power(dataArchive.Level).ToString();
        gunTypeSprite.spriteName = WeaponQuality.WeaponTypeSprite(configData.WeaponType);
        nameLabel.text = configData.Name;
        levelLabel.text = "Lv." + dataArchive.Level.ToString();
    }

    /// <summary>
    /// 商城子面板
    /// </summary>
    public void RefreshInShop()
    {
        WeaponQuality.UpdateStars(configData.InitialStar, goStars);

        avatarSprite.spriteName = configData.Icon;
        // Shop mode always shows level-1 figures, matching the fixed "Lv.1" label below.
        powerLabel.text = configData.P0Power(1).ToString();
        gunTypeSprite.spriteName = WeaponQuality.WeaponTypeSprite(configData.WeaponType);
        nameLabel.text = configData.Name;
        levelLabel.text = "Lv.1";
        priceSprite.spriteName = configData.PriceType;
        priceLabel.text = " x" + configData.Price.ToString();
    }

    #endregion

    #region Ui Click

    private void OnSelectBtnClicked(GameObject go)
    {
        if (OnSelectBtnClick != null) {
            OnSelectBtnClick.Invoke(gameObject);
        }
    }

    private void OnDetailBtnClicked(GameObject go)
    {
        if (OnDetailBtnClick != null) {
            OnDetailBtnClick.Invoke(gameObject);
        }
    }

    private void OnBuyBtnClicked(GameObject go)
    {
        if (OnBuyBtnClick != null) {
            OnBuyBtnClick.Invoke(gameObject);
        }
    }

    #endregion

}
