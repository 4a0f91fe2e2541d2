/*
 * Login screen. Start wires the more-games and login buttons and shows the more-games button only
 * when AtomAppUtil supports it. EnterShow opens the gift dialog when DataCenter reports that no
 * gift number is stored, hides it otherwise, and requests an ad. The login click sets the main
 * panel as the default entry and navigates there.
 */
using UnityEngine;

public class PanelLogin : MonoBehaviour {

    public GameObject moreBtn;
    public GameObject loginBtn;

    public GiftEventDialog goQQDialog;

    private EntryUIController entryController;

	// Use this for initialization
    void Awake()
    {
        entryController = GetComponent<EntryUIController>();
    }
	void Start () {
        UIEventListener.Get(moreBtn).onClick += OnMoreBtnClick;
        UIEventListener.Get(loginBtn).onClick += OnLoginBtnClick;

        if (AtomAppUtil.Instance.GetSupportMoreGame())
        {
            moreBtn.SetActive(true);
        }
        else
        {
            moreBtn.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnDestroy()
    {

    }

    public void EnterShow()
    {
        if (DataCenter.IsGiftNumEmpty())
        {
            goQQDialog.EnterShow();
        }
        else
        {
            goQQDialog.Hide();
        }

        AtomAppUtil.Instance.ShowAd(0);
    }
    void OnMoreBtnClick(GameObject go)
    {
        AtomAppUtil.Instance.MoreGame();
    }
    void OnLoginBtnClick(GameObject go)
    {
        AnalyseUtil.CountEventOnceTutorial("新手点击屏幕开始游戏");

        // defaultEntry is stored first and then read back as the navigation target, so both always
        // agree.
        DataCenter.defaultEntry = PanelStack.Main;
        entryController.ShowNextPanel(DataCenter.defaultEntry);
    }
}
