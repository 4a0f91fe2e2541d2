/*
 * Shows a popup that offers ways forward when the player lacks power before a game. Each button
 * hides the popup before acting. Most buttons then open a panel through
 * EntryUIController.ShowNextPanel. Force-start hands control to the OnForceStartBtnClick callback
 * set by the owner, and the recommend button runs a poster set and opens the shop only when no set
 * runs.
 */
using UnityEngine;

public class PowerLackDialog : MonoBehaviour
{
    //------------------------------------------------
    public delegate void BtnDelegate(GameObject dialog);

    /// <summary>
    /// Receives this dialog's GameObject. If left null, force-start only closes the popup.
    /// </summary>
    public BtnDelegate OnForceStartBtnClick;
    public GameObject goBuyWeaponBtn;
    public GameObject goUpWeaponBtn;
    public GameObject goUpEquipBtn;
    public GameObject goForceStartBtn;
    /// <summary>
    /// Optional: it is the only button checked for null before its listener is attached.
    /// </summary>
    public GameObject goRecommendBtn;
    public GameObject goCloseBtn;

    //------------------------------------------------
    public EntryUIController entryController;
        
    //------------------------------------------------
    void Start()
    {
        //-----
        UIEventListener.Get(goBuyWeaponBtn).onClick += OnBuyWeaponBtnClicked;
        UIEventListener.Get(goUpWeaponBtn).onClick += OnUpWeaponBtnClicked;
        UIEventListener.Get(goUpEquipBtn).onClick += OnUpEquipBtnClicked;
        UIEventListener.Get(goForceStartBtn).onClick += OnForceStartBtnClicked;
        if (goRecommendBtn != null)
            UIEventListener.Get(goRecommendBtn).onClick += OnRecommendBtnClicked;
        UIEventListener.Get(goCloseBtn).onClick += OnCloseClicked;
    }
	
    //------------------------------------------------
    void Update()
    {
    }

    //------------------------------------------------
    public void EnterShow()
    {
        gameObject.SetActive(true);
    }

    //------------------------------------------------
    void OnBuyWeaponBtnClicked(GameObject go)
    {
        gameObject.SetActive(false);
        // The popup is hidden before navigating, so it is not left open under the next panel.
        entryController.ShowNextPanel(PanelStack.Shop);
    }

    //------------------------------------------------
    void OnUpWeaponBtnClicked(GameObject go)
    {
        gameObject.SetActive(false);
        entryController.ShowNextPanel(PanelStack.Warehouse);
    }

    //------------------------------------------------
    void OnUpEquipBtnClicked(GameObject go)
    {
        gameObject.SetActive(false);
        entryController.ShowNextPanel(PanelStack.CharInfo);
    }

    //------------------------------------------------
    void OnForceStartBtnClicked(GameObject go)
    {
        // The callback runs while the dialog is still active; the dialog is hidden afterwards.
        if (OnForceStartBtnClick != null)
            OnForceStartBtnClick(gameObject);

        gameObject.SetActive(false);
    }

    //------------------------------------------------
    void OnRecommendBtnClicked(GameObject go)
    {
        gameObject.SetActive(false);
        // Runs the power-lack poster set. A null result means no poster was shown, so the shop
        // opens as the fallback.
        var posterSet = GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S14_GameReady_PowerLack, true);
        if( posterSet==null )
        {
            entryController.ShowNextPanel(PanelStack.Shop);
        }
    }

    //------------------------------------------------
    void OnCloseClicked(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
