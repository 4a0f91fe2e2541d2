/*
 * Relays the exit, continue and close buttons to their own delegates, passing the dialog's
 * GameObject. It never hides or exits by itself; in DataLoader, Exit saves and quits, and both
 * Continue and Close hide the dialog. Handlers are attached in Start.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class ExitDialog : MonoBehaviour
{

	public delegate void BtnDelegate(GameObject dialog);

	public BtnDelegate OnExitBtnClick;

	public BtnDelegate OnContinueBtnClick;

    public BtnDelegate OnCloseBtnClick;

	public UILabel titleLabel;

	public UILabel contentLabel;

	public GameObject goExitBtn;

	public GameObject goContinueBtn;

	public GameObject goCloseBtn;

	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(goExitBtn).onClick += OnExitBtnClicked;
		UIEventListener.Get(goContinueBtn).onClick += OnContinueBtnClicked;
		UIEventListener.Get(goCloseBtn).onClick += OnCloseClicked;
	}

	// Update is called once per frame
	void Update () 
	{

	}

    void OnExitBtnClicked(GameObject go)
	{
        if (OnExitBtnClick != null)
        {
            // Nothing happens on click if no delegate is assigned.
            OnExitBtnClick.Invoke(this.gameObject);
        }
	}

    void OnContinueBtnClicked(GameObject go)
    {
        if (OnContinueBtnClick != null)
        {
            OnContinueBtnClick.Invoke(this.gameObject);
        }
   }
   
	void OnCloseClicked(GameObject go)
	{
        if (OnCloseBtnClick != null)
        {
            OnCloseBtnClick.Invoke(this.gameObject);
        }
	}
}
