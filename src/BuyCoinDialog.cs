/*
 * Turns clicks on two confirm buttons and a close button into calls on public delegates, so
 * whoever opens the dialog decides what each button does. Start attaches NGUI click listeners to
 * the three button objects. Each handler passes the dialog's own GameObject, not the clicked
 * button, and does nothing while its delegate is unset.
 */
using UnityEngine;


public class BuyCoinDialog : MonoBehaviour
{
	public OkBtnDelegate OnOkBtn1Click;
	public OkBtnDelegate OnOkBtn2Click;
	public CloseBtnDelegate OnCloseBtnClick;

	public UILabel titleLabel;
	public UILabel contentLabel;
	public GameObject goOkBtn1;
	public GameObject goOkBtn2;
	public GameObject goCloseBtn;


	//批量购买的倍率
	public int multiBuy = 10;

	private void Start()
	{
		UIEventListener.Get(goOkBtn1).onClick += OnOkBtn1Clicked;
		UIEventListener.Get(goOkBtn2).onClick += OnOkBtn2Clicked;
		UIEventListener.Get(goCloseBtn).onClick += OnCloseClicked;
	}
	
	// Update is called once per frame
	private void Update()
	{

	}


	private void OnOkBtn1Clicked(GameObject go)
	{
		if (this.OnOkBtn1Click != null)
		{
			this.OnOkBtn1Click(this.gameObject);
		}
	}

	private void OnOkBtn2Clicked(GameObject go)
	{
		if (this.OnOkBtn2Click != null)
		{
			this.OnOkBtn2Click(this.gameObject);
		}
	}

	private void OnCloseClicked(GameObject go)
	{
		if (this.OnCloseBtnClick != null)
		{
			this.OnCloseBtnClick(this.gameObject);
		}
	}

	public delegate void OkBtnDelegate(GameObject buyCoinDialog);
	public delegate void CloseBtnDelegate(GameObject buyCoinDialog);
}
