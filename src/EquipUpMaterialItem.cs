/*
 * Grid cell for one upgrade material. Refresh shows its icon, its quality colour and a
 * held/required count, so 3 held of 5 needed reads "3/5". A click on the background forwards this
 * item's GameObject to OnMaterailClick, if one is set.
 */
using UnityEngine;

public class EquipUpMaterialItem : MonoBehaviour
{
    public delegate void BtnDelegate(GameObject goMaterialItem);
    public BtnDelegate OnMaterailClick;

    public UISprite materialSprite;
    public UILabel amountLabel;
    public UISprite bgSprite;

    public EquipUpMaterialData materialData;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(bgSprite.gameObject).onClick += OnMaterialItemClick;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Refresh()
    {
        PropData data = materialData.propData;
        materialSprite.spriteName = data.Sprite;
        amountLabel.text = DataCenter.instance.PlayerArchive.GetPropAmount(data.ID) + "/" + materialData.amount;
        bgSprite.color = WeaponQuality.GetPropColor(data.Star);
    }

    void OnMaterialItemClick(GameObject go)
    {
        if (OnMaterailClick != null)
        {
            OnMaterailClick(gameObject);
        }
    }
}
