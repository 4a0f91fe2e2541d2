/*
 * Popup row that fills a mercenary portrait, names, weapon sprite and a damage label from
 * MercShotItemData; WidgetPopupItem.Show calls RefreshItem before starting its hide timer.
 */
using UnityEngine;
using DG.Tweening;

public class WidgetMercShotItem : WidgetPopupItem {
    public UISprite spriteMerc;
    public UILabel labelMercName;
    public UILabel labelEnemyName;
    public UILabel labelHp;
    public UISprite spriteMercWeapon;

    // Use this for initialization
    void Awake() {
    }
    
    // Use this for initialization
    void Start() {
    }

    void OnDestroy() {
    }

    // Update is called once per frame
    void Update() {
    }

    public override void RefreshItem() {
        // Any other PopupItemData type, or null, leaves the widgets as they were.
        MercShotItemData shotItemData = ItemData as MercShotItemData;
        if (shotItemData == null) {
            return;
        }

        spriteMerc.spriteName = shotItemData.MercSprite;
        labelMercName.text = shotItemData.MercName;
        labelEnemyName.text = shotItemData.EnemyName;
        // Prefixes a minus sign, so Hp 35 shows as "-35".
        labelHp.text = "-" + shotItemData.Hp;
        spriteMercWeapon.spriteName = shotItemData.MercWeaponSprite;
    }
}
