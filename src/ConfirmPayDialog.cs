/*
 * Confirms a purchase and follows it through to the payment result. EnterShow stores the pay ID
 * and logs a "shown" analytics event. OK records the ID in PayChecker and then starts payment
 * through AtomAppUtil. The dialog stays open until AtomAppUtil raises a pay-state change, which
 * grants the goods when PayChecker reports a match and closes the dialog in every case. Each
 * analytics event name is the pay item's Name with a suffix, so EnterShow must run before either
 * button is clicked.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class ConfirmPayDialog : MonoBehaviour
{

	public delegate void OkBtnDelegate(GameObject confirmDialog);

	public delegate void CloseBtnDelegate(GameObject confirmDialog);


	public OkBtnDelegate OnOkBtnClick;

	public CloseBtnDelegate OnCloseBtnClick;

	public UILabel titleLabel;

	public UILabel contentLabel;

	public GameObject goOkBtn;

	public GameObject goCloseBtn;

    /// <summary>
    /// This is set only by EnterShow; the OK and close handlers look up pay data with it.
    /// </summary>
    private string cachedPayID = string.Empty;

    PayChecker payChecker = new PayChecker();
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(goOkBtn).onClick += OnOkBtnClicked;
		UIEventListener.Get(goCloseBtn).onClick += OnCloseClicked;
        // The subscription lasts until OnDestroy, so pay-state events are handled even while the
        // dialog is hidden.
        AtomAppUtil.Instance.OnPayStateChanged += OnPayStateChanged;
	}
	
	// Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
        AtomAppUtil.Instance.OnPayStateChanged -= OnPayStateChanged;
    }

	/// <summary>
	/// 点击OK按钮
	/// </summary>
	/// <param name="go">Go.</param>
	void OnOkBtnClicked(GameObject go)
	{
        // Clicks are ignored while a payment is in progress, so repeated taps cannot start a
        // second CallPay; OK does not hide the dialog.
        if (AtomAppUtil.Instance.IsPaying)
            return;
        if (OnOkBtnClick != null)
        {
            OnOkBtnClick.Invoke(this.gameObject);
        }

        var payItem = DataCenter.instance.GetPayData(cachedPayID);
        AnalyseUtil.CountEventPack3(payItem.Name + "确定次数");
        // The ID is saved before CallPay so the checker already has it when the state-change event
        // arrives.
        payChecker.SavePayID(cachedPayID);
        AtomAppUtil.Instance.CallPay(cachedPayID);
	}

	void OnCloseClicked(GameObject go)
	{
        if (OnCloseBtnClick != null)
        {
            OnCloseBtnClick.Invoke(this.gameObject);
        }
        var payItem = DataCenter.instance.GetPayData(cachedPayID);
        AnalyseUtil.CountEventPack3(payItem.Name + "取消次数");
        this.gameObject.SetActive(false);
	}

	public void EnterShow(string title, string content,string payID)
	{
		if (title != string.Empty && titleLabel != null)
		{
			titleLabel.text = title;
		}
		if (content != string.Empty && contentLabel != null)
		{
			contentLabel.text = content;
		}
        cachedPayID = payID;
		this.gameObject.SetActive(true);
        var payItem = DataCenter.instance.GetPayData(cachedPayID);
        AnalyseUtil.CountEventPack3(payItem.Name + "弹出次数");
	}

    void OnPayStateChanged(string payID, PayStates state)
    {
        // Any event that the checker does not match as a success closes the dialog without
        // granting goods.
        if (!payChecker.MatchPayIDAndSuc(payID, state))
        {
            this.gameObject.SetActive(false);
            return;
        }
        // Goods are granted only here, after a matched successful payment, and the pay history is
        // updated next.
        DataCenter.instance.AddGoodsByPayID(payID, GoodsReasons.CostCashBuyPack);
        SmartPosterItem.UpdatePayHistory(payID);

        var payItem = DataCenter.instance.GetPayData(payID);
        AnalyseUtil.CountEventPack3(payItem.Name + "成功次数");

        this.gameObject.SetActive(false);
    }
}
