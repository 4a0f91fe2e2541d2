/*
 * Shows the contact or about screen and listens for a hidden button sequence. Start chooses the
 * about layout with the app version when the platform supports it, otherwise the contact layout.
 * EnterShow then switches between group and phone contact info based on cloud trigger data. Every
 * button adds a letter through TryMatchKey, and a complete match of ExtPayKey saves the alternate
 * payment type.
 */
using UnityEngine;

/// <summary>
/// 联系我们界面
/// </summary>
public class PanelContact : MonoBehaviour
{
    public static string ExtPayKey = "ABABAB";

    /// <summary>
    /// Letters entered so far. It starts null, which concatenates as an empty string.
    /// </summary>
    public string OpenKeyOrder { get; set; }

    public GameObject backBtn;

    /// <summary>
    /// 兑换
    /// </summary>
    public GameObject goRedeemBtn;

    public GameObject goBtnA;
    public GameObject goBtnB;

    /// <summary>
    /// 联系
    /// </summary>
    public GameObject goContact;

    /// <summary>
    /// 关于
    /// </summary>
    public GameObject goEgameAbout;

    /// <summary>
    /// 关于界面时，显示关于版本号
    /// </summary>
    public UILabel egameVersionLabel;

    public GameObject goQQQunInfo;
    public GameObject goPoneInfo;

    private EntryUIController entryController;

    void Awake()
    {
        entryController = this.GetComponent<EntryUIController>();
    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(backBtn).onClick += OnBackBtnClick;
        UIEventListener.Get(goRedeemBtn).onClick += OnRedeemBtnClick;
        UIEventListener.Get(goBtnA).onClick += OnABtnClick;
        UIEventListener.Get(goBtnB).onClick += OnBBtnClick;

        if (AtomAppUtil.Instance.GetSupportAbout())
        {
            this.goContact.SetActive(false);
            this.goEgameAbout.SetActive(true);

            egameVersionLabel.text = AtomAppUtil.Instance.GetVersionName();
        }
        else
        {
            this.goContact.SetActive(true);
            this.goEgameAbout.SetActive(false);
        }

        // The phone info is shown by default until EnterShow reads the cloud setting.
        goQQQunInfo.SetActive(false);
        goPoneInfo.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
    }

    // 进场逻辑
    public void EnterShow()
    {
        entryController.goPanelContact.SetActive(true);

        CloudTriggerData triggerData = CloudUtil.instance.GetDefaultTriggerData();
        if (triggerData.IsQQunEnable())
        {
            goQQQunInfo.SetActive(true);
            goPoneInfo.SetActive(false);
        }
        else
        {
            goQQQunInfo.SetActive(false);
            goPoneInfo.SetActive(true);
        }
    }

    // =============== 响应事件处理 =================

    private void OnBackBtnClick(GameObject go)
    {
        // Back and redeem add Z, which resets any partial sequence unless the next expected letter
        // of ExtPayKey is Z.
        TryMatchKey("Z");

        entryController.BackPrevPanel();
    }

    private void OnRedeemBtnClick(GameObject go)
    {
        TryMatchKey("Z");

        // The redeem dialog opens whatever the result of the match.
        entryController.panelRedeem.ShowDialog();
    }

    private void OnABtnClick(GameObject go)
    {
        TryMatchKey("A");
    }

    private void OnBBtnClick(GameObject go)
    {
        TryMatchKey("B");
    }

    private void TryMatchKey(string inputKey)
    {
        if (IsMatchExtPayKey(inputKey))
        {
            // 保存为特殊支付通道
            AtomAppUtil.Instance.SaveSwitchPayType(SwitchPayTypes.Other);
        }
    }

    private bool IsMatchExtPayKey(string inputKey)
    {
        // Each letter extends the sequence, and the match continues while the sequence is still a
        // prefix of ExtPayKey. A full match resets it and returns true. Any other letter resets
        // it, and that letter is not reused as the start of a new attempt.
        this.OpenKeyOrder = this.OpenKeyOrder + inputKey;
        Debug.Log("匹配=" + this.OpenKeyOrder);
        if (ExtPayKey.StartsWith(OpenKeyOrder))
        {
            if (ExtPayKey.Equals(OpenKeyOrder))
            {
                OpenKeyOrder = string.Empty;
                return true;
            }

            // 匹配中
            return false;
        }

        // 匹配失败
        OpenKeyOrder = string.Empty;
        return false;
    }

}
