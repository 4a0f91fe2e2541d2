/*
 * Shows a modal confirm dialog and reports which button was pressed. EnterShow fills the labels,
 * picks the OK caption from IsBuyBtn and activates the object. Either button first invokes its
 * matching callback with the dialog's GameObject and then hides the dialog. The button handlers
 * are attached in Start, so clicks reach them only after Start has run.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class ConfirmDialog : MonoBehaviour
{

	public delegate void OkBtnDelegate(GameObject confirmDialog);

	public delegate void CloseBtnDelegate(GameObject confirmDialog);


	public OkBtnDelegate OnOkBtnClick;

	public CloseBtnDelegate OnCloseBtnClick;

	public UILabel titleLabel;

	public UILabel contentLabel;

	public GameObject goOkBtn;
	public UILabel okLabel;

	public GameObject goCloseBtn;

    /// <summary>
    /// This is read only inside EnterShow, so set it before calling EnterShow to choose between the
    /// buy caption and the confirm caption.
    /// </summary>
    public bool IsBuyBtn { get; set; }
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(goOkBtn).onClick += OnOkBtnClicked;
		UIEventListener.Get(goCloseBtn).onClick += OnCloseClicked;
	}

	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// 点击OK按钮
	/// </summary>
	/// <param name="go">Go.</param>
	void OnOkBtnClicked(GameObject go)
	{

        if (OnOkBtnClick != null)
        {
            OnOkBtnClick.Invoke(this.gameObject);
        }
		// The dialog is hidden after the callback returns, so a callback that calls EnterShow
		// again to reopen it is undone by this line.
		this.gameObject.SetActive(false);
	}

    void OnCloseClicked(GameObject go)
    {
        if (OnCloseBtnClick != null)
        {
            OnCloseBtnClick.Invoke(this.gameObject);
        }
        this.gameObject.SetActive(false);
    }

	public void EnterShow(string title, string content)
	{
		// An empty string leaves the label's previous text in place, so text from an earlier
		// EnterShow call can remain visible.
		if (title != string.Empty && titleLabel != null)
		{
			titleLabel.text = title;
		}
		if (content != string.Empty && contentLabel != null)
		{
			contentLabel.text = content;
		}
        if (okLabel != null)
        {
            if (IsBuyBtn)
            {
                okLabel.text = "购买";
            }
            else
            {
                okLabel.text = "确定";
            }
        }
        this.gameObject.SetActive(true);
	}
}
