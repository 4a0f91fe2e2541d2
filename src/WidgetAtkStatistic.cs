using UnityEngine;
using DG.Tweening;

public class WidgetAtkStatistic : WidgetBase {
    /// <summary>
    /// 显示特效的数据
    /// 显示特效只需要Icon信息和Atk输出值
    /// </summary>
    public AtkStatisticData ItemData { get; set; }
    public UISprite headIcon;
    public UILabel atkCount;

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

    public void Refresh() {
        // Hides itself when there is no data or no icon. The display changes only when Refresh is
        // called after ItemData is set.
        if (ItemData == null || ExtensionHelper.IsEmptyString(ItemData.Icon)) {
            this.gameObject.SetActive(false);
            return;
        }

        this.gameObject.SetActive(true);
        headIcon.spriteName = ItemData.Icon;
        atkCount.text = ItemData.Atk.ToString();
    }
}
