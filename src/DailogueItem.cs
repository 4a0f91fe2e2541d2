/*
 * Displays one dialogue line in a speech box. Assigning ItemData pushes the speaker's sprite name,
 * display name and text into the NGUI widgets. Clicking the next button passes this box's
 * GameObject to whatever handler was set in OnNextBtnClick.
 */
using UnityEngine;

/// <summary>
/// 对话项(对话界面中的单个对话块)
/// </summary>
public class DailogueItem : MonoBehaviour
{
    public ClickBtnDelegate OnNextBtnClick;

    // 对话人物头像
    public UISprite speakerSprite;

    // 对话人物名字
    public UILabel nameLabel;

    // 对话内容
    public UILabel contentLabel;

    // 下一步按钮
    public GameObject nextDailogueBtn;

    // 关联的对话项
    private DailogueItemData itemData;
    public DailogueItemData ItemData
    {
        get
        {
            return itemData;
        }
        set
        {
            itemData = value;

            // The speaker ID is used directly as the sprite name.
            speakerSprite.spriteName = itemData.speakerData.SpeakerID;
            nameLabel.text = itemData.speakerData.Name;
            contentLabel.text = itemData.Content;
        }
    }

    void Start()
    {
        // The click is routed through the private handler, so the public delegate can be swapped
        // at any time without re-registering with UIEventListener.
        UIEventListener.Get(nextDailogueBtn).onClick += OnNextBtnClicked;
    }

    // Update is called once per frame
    void Update()
    {
    }

    // =============== 响应事件处理 =================

    // 下一步按钮点击响应
    private void OnNextBtnClicked(GameObject go)
    {
        // When no handler is set, the click is ignored.
        if (OnNextBtnClick != null)
        {
            OnNextBtnClick(this.gameObject);
        }
    }

    public delegate void ClickBtnDelegate(GameObject dialog);
}
