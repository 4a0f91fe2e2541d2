/*
 * A view component: it exposes the code input and tip label, and forwards OK and close clicks to
 * delegates its owner assigns. Clicks do nothing while a delegate is unset.
 */
using UnityEngine;

public class RedeemDialog : MonoBehaviour
{
    //------------------------------------------------
    public delegate void DialogBtnDelegate(GameObject dialog);
    public DialogBtnDelegate OnCloseBtnClick;
    public DialogBtnDelegate OnOkBtnClick;

    //------------------------------------------------
    public GameObject goOkBtn;
    public GameObject goCloseBtn;
    public UIInput inputLabel;
    public UILabel tipLabel;

    //------------------------------------------------
    void Awake()
    {
    }

    //------------------------------------------------
    void Start()
    {
        // The listeners are attached in Start, so the owner can assign delegates earlier, for
        // example in its own Awake.
        UIEventListener.Get(goOkBtn).onClick += OnOkClicked;
        UIEventListener.Get(goCloseBtn).onClick += OnCloseClicked;
    }

    //------------------------------------------------
    void Update()
    {
    }

    //------------------------------------------------
    void OnOkClicked(GameObject go)
    {
        if (OnOkBtnClick != null)
            OnOkBtnClick(gameObject);
    }

    //------------------------------------------------
    void OnCloseClicked(GameObject go)
    {
        if (OnCloseBtnClick != null)
            OnCloseBtnClick(gameObject);
    }
}
