/*
 * A list cell for one weapon skin that shows its sprite, name and stat bonuses, plus either its
 * equip state or its price. It forwards equip and buy clicks to delegates set by its owner. Both
 * public refresh methods first set button visibility from the player's skin archive in DataCenter
 * and then call the shared Refresh, so skinData must be assigned beforehand.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 武器皮肤项
/// </summary>
public class GridItemSkin : MonoBehaviour
{
    public delegate void ClickBtnDelegate(GameObject packGridItem);

    public ClickBtnDelegate OnEquipBtnClick;
    public ClickBtnDelegate OnBuyBtnClick;

    public UISprite avatarSprite;
    public UILabel nameLabel;

    public UILabel buff1;
    public UILabel buff2;
    public UILabel buff3;
    public UILabel buff4;
    public UILabel buff5;
    public UILabel buff6;

    public UISprite priceSprite;
    public UILabel priceLabel;

    public GameObject goHasEquip;
    public GameObject goEquipBtn;
    public GameObject goHasBuy;
    public GameObject goBuyBtn;

    /// <summary>
    /// 只读配置文件
    /// </summary>
    public PlayerSkinData skinData;

    /// <summary>
    /// Scratch lists rebuilt on every Refresh: the bonus texts to show, and the six fixed labels
    /// that receive them.
    /// </summary>
    private List<string> buffList = new List<string>();
    private List<UILabel> buffLabelList = new List<UILabel>();

    #region Event Function for Unity

    void Start()
    {
        if (goEquipBtn != null) {
            UIEventListener.Get(goEquipBtn).onClick += OnEquipBtnClicked;
        }

        if (goBuyBtn != null) {
            UIEventListener.Get(goBuyBtn).onClick += OnBuyBtnClicked;
        }
    }

    #endregion

    #region Public Functions

    public void RefreshInWarehouse()
    {
        PlayerSkinDataArchive archive = DataCenter.instance.PlayerArchive.GetSkinArchive(skinData.ID, false);
        // The equip button and the equipped marker are mutually exclusive; exactly one of them is
        // left active.
        if (archive.Equip) {
            goEquipBtn.SetActive(false);
            goHasEquip.SetActive(true);
        }
        else {
            goEquipBtn.SetActive(true);
            goHasEquip.SetActive(false);
        }

        this.Refresh();
    }

    /// <summary>
    /// 商城子面板
    /// </summary>
    public void RefreshInShop()
    {
        PlayerSkinDataArchive archive = DataCenter.instance.PlayerArchive.GetSkinArchive(skinData.ID, true);
        // Here an archive entry only signals that the skin is owned, so its presence hides the buy
        // button and shows the bought marker; the price is still filled in after Refresh.
        if (archive != null) {
            goBuyBtn.SetActive(false);
            goHasBuy.SetActive(true);
        }
        else {
            goBuyBtn.SetActive(true);
            goHasBuy.SetActive(false);
        }

        this.Refresh();
        priceSprite.spriteName = skinData.PriceType;
        priceLabel.text = " x" + skinData.Price.ToString();
    }

    #endregion

    #region Private Functions

    private void Refresh()
    {
        avatarSprite.spriteName = skinData.Sprite;
        nameLabel.text = skinData.Name;

        // Only positive bonuses are listed, in the order of the checks below.
        buffList.Clear();
        if (skinData.P4Mag > 0) {
            buffList.Add("弹夹 +" + skinData.P4Mag);
        }
        if (skinData.P9Agility > 0) {
            buffList.Add("闪避 +" + skinData.P9Agility);
        }
        if (skinData.P2Critical > 0) {
            buffList.Add("暴击 +" + skinData.P2Critical);
        }
        if (skinData.P1Attack > 0) {
            buffList.Add("攻击 +" + skinData.P1Attack);
        }
        if (skinData.P10Hp > 0) {
            buffList.Add("血量 +" + skinData.P10Hp);
        }
        if (skinData.P11Def > 0) {
            buffList.Add("防御 +" + skinData.P11Def);
        }
        if (skinData.P6Acc > 0) {
            buffList.Add("精准 +" + skinData.P6Acc);
        }

        buffLabelList.Clear();
        buffLabelList.Add(buff1);
        buffLabelList.Add(buff2);
        buffLabelList.Add(buff3);
        buffLabelList.Add(buff4);
        buffLabelList.Add(buff5);
        buffLabelList.Add(buff6);

        // j walks the labels and outlives the first loop so the second loop can hide the rest.
        // Example: with only P4Mag 5 and P1Attack 10 positive, buff1 and buff2 are filled and
        // buff3 to buff6 are hidden. With all seven bonuses positive only the first six fit, so
        // the accuracy line is not shown.
        int j = 0;
        for (int i = 0; i < buffList.Count && j < buffLabelList.Count; j++, i++) {
            UILabel label = buffLabelList[j];
            label.gameObject.SetActive(true);
            label.text = buffList[i];
        }

        for (; j < buffLabelList.Count; j++) {
            UILabel label = buffLabelList[j];
            label.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Ui Click

    private void OnEquipBtnClicked(GameObject go)
    {
        if (OnEquipBtnClick != null) {
            OnEquipBtnClick.Invoke(gameObject);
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
