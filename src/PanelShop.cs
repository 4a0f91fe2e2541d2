/*
 * The shop panel that switches between six category views living on goShopRoot and carries the
 * purchase calls those views use. Awake caches the category components and the sibling
 * EntryUIController, hooks every category button, and subscribes to DataCenter's shop and pay-pack
 * change events, which OnDestroy removes. EnterShow activates the panel and selects either a
 * category set in advance with SetSpecialToggle or the default toggle. The private EnterShow hides
 * all six views and shows the one whose button sits at the matching index in goShopCategoryBtns.
 * BuyMerc and BuyGoods run a purchase through DataCenter and open a success or top-up dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商店面板
/// </summary>
public class PanelShop : MonoBehaviour
{
    /// <summary>
    /// Values equal the positions in goShopCategoryBtns and the cases in EnterShow(GameObject), so
    /// the button list must be ordered the same way.
    /// </summary>
    public enum EnterToggleType
    {
        HotSell = 0,    //热卖区
        Pack = 1,       //礼包
        Weapon = 2,     //武器
        Skin = 3,       //皮肤
        Merc = 4,       //佣兵
        Magic = 5,      //魔晶
    }

    /// <summary>
    /// 回退按钮
    /// </summary>
    public GameObject backBtn;
    /// <summary>
    /// 商城根节点
    /// </summary>
    public GameObject goShopRoot;

    public ShopHotSell HotSellGroup { get { return shopHotSell; } }
    public ShopPack PackGroup { get { return shopPack; } }
    public ShopWeapon WeaponGroup { get { return shopWeapon; } }
    public ShopSkin SkinGroup { get { return shopSkin; } }
    public ShopMerc MercGroup { get { return shopMerc; } }
    public ShopMagic MagicGroup { get { return shopMagic; } }

    private ShopHotSell shopHotSell;
    private ShopPack shopPack;
    private ShopWeapon shopWeapon;
    private ShopSkin shopSkin;
    private ShopMerc shopMerc;
    private ShopMagic shopMagic;
    /// <summary>
    /// 默认类别
    /// </summary>
    public UIToggle defaultToggle;
    /// <summary>
    /// 从外部进入的特殊类别
    /// </summary>
    private GameObject specialToggle;
    /// <summary>
    /// 商店内容页面分类按钮
    /// </summary>
    public List<GameObject> goShopCategoryBtns = new List<GameObject>();

    /// <summary>
    /// Fetched from this same GameObject in Awake; used to open the panel, go back and show
    /// dialogs.
    /// </summary>
    private EntryUIController entryController;

    #region Event Function for Unity

    void Awake()
    {
        entryController = this.GetComponent<EntryUIController>();

        // All six category components must sit on goShopRoot; they are not null-checked here or
        // where they are used.
        shopHotSell = goShopRoot.GetComponent<ShopHotSell>();
        shopPack = goShopRoot.GetComponent<ShopPack>();
        shopWeapon = goShopRoot.GetComponent<ShopWeapon>();
        shopSkin = goShopRoot.GetComponent<ShopSkin>();
        shopMerc = goShopRoot.GetComponent<ShopMerc>();
        shopMagic = goShopRoot.GetComponent<ShopMagic>();

        for (int i = 0; i < goShopCategoryBtns.Count; i++) {
            UIEventListener.Get(goShopCategoryBtns[i]).onClick += OnShopCategoryBtnClick;
        }

        // Subscriptions stay in place while the panel is inactive and are removed only in
        // OnDestroy.
        DataCenter.instance.OnShopChanged += OnShopChanged;
        DataCenter.instance.OnPayPackChanged += OnPayPackChanged;
    }

    void Start()
    {
        UIEventListener.Get(backBtn).onClick += OnBackBtnClick;
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        DataCenter.instance.OnShopChanged -= OnShopChanged;
        DataCenter.instance.OnPayPackChanged -= OnPayPackChanged;
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// 设置进入的特殊按钮类别
    /// </summary>
    /// <param name="toggleIndex"></param>
    public void SetSpecialToggle(int toggleIndex)
    {
        // An index at or beyond the button count logs a warning and leaves any pending category as
        // it was.
        if (goShopCategoryBtns.Count <= toggleIndex) {
            Debug.LogWarning("商店分类按钮设定不足错误！" + toggleIndex + "/" + goShopCategoryBtns.Count);
            return;
        }

        specialToggle = goShopCategoryBtns[toggleIndex];
    }

    public void EnterShow()
    {
        entryController.goPanelShop.SetActive(true);
        // A special category is used once and then cleared, so the next plain EnterShow falls back
        // to defaultToggle.
        if (specialToggle != null) {
            EnterShow(specialToggle);
            specialToggle = null;
        }
        else {
            EnterShow(defaultToggle.gameObject);
        }

        //入口汇报
        GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S3_Shop_Enter, true);
    }

    private void EnterShow(GameObject shopBtn)
    {
        // Setting the toggle keeps the tab highlight in step when the category is chosen from code
        // rather than by a click.
        UIToggle toggle = shopBtn.GetComponent<UIToggle>();
        if (toggle != null) {
            toggle.value = true;
        }

        shopHotSell.Hide();
        shopPack.Hide();
        shopWeapon.Hide();
        shopSkin.Hide();
        shopMerc.Hide();
        shopMagic.Hide();

        // A button not found in the list leaves index at 0, which opens the hot-sell view; an
        // index above 5 leaves every view hidden.
        int index = 0;
        for (int i = 0; i < goShopCategoryBtns.Count; i++) {
            if (goShopCategoryBtns[i] == shopBtn) {
                index = i;
                break;
            }
        }

        switch (index) {
            case 0:
                shopHotSell.EnterShow();
                break;

            case 1:
                shopPack.EnterShow();
                break;

            case 2:
                shopWeapon.EnterShow();
                break;

            case 3:
                shopSkin.EnterShow();
                break;

            case 4:
                shopMerc.EnterShow();
                break;

            case 5:
                shopMagic.EnterShow();
                break;
        }
    }

    #endregion

    #region Ui Click

    private void OnShopCategoryBtnClick(GameObject shopBtn)
    {
        EnterShow(shopBtn);
    }

    private void OnBackBtnClick(GameObject go)
    {
        entryController.BackPrevPanel();
    }

    private void OnShopChanged(ShopChanges changeContent)
    {
        // All reloads every category except the magic view, which listens to DataCenter's pay-data
        // event itself. Weapon and mercenary purchases trigger nothing here, while a skin purchase
        // reloads the skin list.
        switch (changeContent) {
            case ShopChanges.All:
                shopPack.LoadPack();
                shopWeapon.LoadWeapons();
                shopSkin.LoadSkins();
                shopMerc.LoadDatas();
                shopHotSell.LoadDatas();
                break;

            case ShopChanges.WeaponBuy:
                break;

            case ShopChanges.SkinBuy:
                shopSkin.LoadSkins();
                break;

            case ShopChanges.MercBuy:
                break;

        }
    }

    private void OnPayPackChanged()
    {
        // A pay-pack change is handled as a full shop change.
        OnShopChanged(ShopChanges.All);
    }

    #endregion

    #region For Consume

    /// <summary>
    /// 购买佣兵
    /// </summary>
    /// <param name="mercData"></param>
    public void BuyMerc(MercData mercData)
    {
        string remainAmount = string.Empty;
        // DataCenter.BuyGoods requires the out amount; BuyMerc does not pass it on, whereas
        // BuyGoods hands it to the equip dialog.
        bool buyResult = DataCenter.instance.BuyGoods(GoodsCostReasons.ShopBuy,
            mercData.PriceType, mercData.Price, mercData.ID, 1, out remainAmount);

        // Any price type that PropData.IsCoin rejects is treated as diamonds, which decides which
        // currency the top-up dialog offers on failure.
        if (PropData.IsCoin(mercData.PriceType)) {
            if (buyResult) {
                entryController.ShowConfirmDialog("恭喜！获取成功！");
            }
            else {
                entryController.ShowConfirmPayDialog(PayData.PayCategory.Coin, string.Empty, "获取失败，金币不足！");
            }
        }
        else {
            if (buyResult) {
                entryController.ShowConfirmDialog("恭喜！获取成功！");
            }
            else {
                entryController.ShowConfirmPayDialog(PayData.PayCategory.Diamond, string.Empty, "获取失败，钻石不足！");
            }
        }
    }

    /// <summary>
    /// 购买物品
    /// </summary>
    /// <param name="priceID"></param>
    /// <param name="price"></param>
    /// <param name="equipType"></param>
    /// <param name="goodsId"></param>
    /// <param name="goodsAmount"></param>
    public void BuyGoods(string priceID, int price, EquipConfirmDialog.EquipTypes equipType, string goodsId, int goodsAmount)
    {
        // Callers pass the final price; ShopHotSell, for example, has already applied its
        // discount.
        string remainAmount = string.Empty;
        bool buyResult = DataCenter.instance.BuyGoods(GoodsCostReasons.ShopBuy, priceID, price, goodsId, goodsAmount, out remainAmount);

        if (PropData.IsCoin(priceID)) {
            if (buyResult) {
                // On success the equip dialog receives the goods id, its equip type and the
                // remaining amount.
                entryController.ShowEquipDialog(string.Empty, "恭喜！获取成功，是否立刻装备！", equipType, goodsId, remainAmount);
            }
            else {
                entryController.ShowConfirmPayDialog(PayData.PayCategory.Coin, string.Empty, "获取失败，金币不足！");
            }
        }
        else {
            if (buyResult) {
                entryController.ShowEquipDialog(string.Empty, "恭喜！获取成功，是否立刻装备！", equipType, goodsId, remainAmount);
            }
            else {
                entryController.ShowConfirmPayDialog(PayData.PayCategory.Diamond, string.Empty, "获取失败，钻石不足！");
            }
        }
    }

    #endregion

}
