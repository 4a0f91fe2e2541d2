/*
 * Offers equip-now, equip-later and close choices for a goods item. Each button only invokes its
 * own delegate with the dialog's GameObject. Unlike ConfirmDialog, no handler hides the dialog, so
 * the subscriber must close it. EquipType, EquipGoodsID and EquipGoodsSeqID are plain state that
 * callers set and read; no code here uses them. Handlers are attached in Start.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class EquipConfirmDialog : MonoBehaviour
{

	public delegate void ClickBtnDelegate(GameObject confirmDialog);
    /// <summary>
    /// EquipNone is the first member and therefore the default value of equipType until a caller
    /// sets EquipType.
    /// </summary>
    public enum EquipTypes
    {
        EquipNone,
        EquipWeapon,
        EquipSkin,
    }


	public ClickBtnDelegate OnEquipNowBtnClick;

	public ClickBtnDelegate OnEquipLaterBtnClick;

    public ClickBtnDelegate OnCloseBtnClick;

	public UILabel titleLabel;

	public UILabel contentLabel;

    public GameObject goEquipNowBtn;

    public GameObject goEquipLaterBtn;

	public GameObject goCloseBtn;

    private EquipTypes equipType;

    /// <summary>
    /// This starts empty and only changes through EquipGoodsID.
    /// </summary>
    private string equipGoodsID = string.Empty;

    private string equipGoodsSeqID = string.Empty;

    public string EquipGoodsID
    {
        get { return equipGoodsID; }
        set { equipGoodsID = value; }
    }

    public string EquipGoodsSeqID
    {
        get { return equipGoodsSeqID; }
        set { equipGoodsSeqID = value; }
    }

    public EquipTypes EquipType
    {
        get { return equipType; }
        set { equipType = value; }
    }

	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(goEquipNowBtn).onClick += OnEquipNowBtnClicked;
        UIEventListener.Get(goEquipLaterBtn).onClick += OnEquipLaterBtnClicked;
		UIEventListener.Get(goCloseBtn).onClick += OnCloseClicked;
	}

	// Update is called once per frame
	void Update () 
	{

	}

	/// <summary>
	/// 点击事件
	/// </summary>
	/// <param name="go">Go.</param>
	void OnEquipNowBtnClicked(GameObject go)
	{
		// Without a subscriber the click does nothing, and the dialog stays open.
		if (OnEquipNowBtnClick != null)
		{
			OnEquipNowBtnClick.Invoke(this.gameObject);
		}
	}

    void OnEquipLaterBtnClicked(GameObject go)
    {
        if (OnEquipLaterBtnClick != null)
        {
            OnEquipLaterBtnClick.Invoke(this.gameObject);
        }
    }
    /// <summary>
    /// Close is also only relayed; the subscriber decides whether to hide the dialog.
    /// </summary>
    void OnCloseClicked(GameObject go)
    {
        if (OnCloseBtnClick != null)
        {
            OnCloseBtnClick.Invoke(this.gameObject);
        }
   }

   
}
