/*
 * Shows the battle-failed panel and ends the battle as a failure. EnterShow turns the panel on and
 * runs the lose poster set. Either of its two buttons calls BattleExit with BattleLevelOver.Fail
 * on the BattleUIController found on the same GameObject.
 */
using UnityEngine;

public class PanelBattleFail : MonoBehaviour {

    public GameObject goPanelBattleFail;
    public GameObject goFailOkBtn;
    public GameObject goFailContinueBtn;

    [HideInInspector]
    public BattleFailTypes currentFailType;

    private BattleUIController battleController;
	// Use this for initialization
	void Awake () {
        battleController = GetComponent<BattleUIController>();
        if (goPanelBattleFail == null)
            Debug.Log("Missing goPanelBattleFail error!");
	}

    void Start()
    {
        // Handlers are attached in Start, after Awake has stored battleController.
        UIEventListener.Get(goFailOkBtn).onClick += s =>
            {
                OnFailOkBtnClick(s);
            };

        UIEventListener.Get(goFailContinueBtn).onClick += s =>
            {
                OnFailContinueBtnClick(s);
            };
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void EnterShow()
    {
        goPanelBattleFail.SetActive(true);

        GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S13_GameOver_Lose, true);
    }

    private void OnFailOkBtnClick(GameObject go)
    {
        battleController.BattleExit( BattleLevelOver.Fail);
    }

    /// <summary>
    /// Continue ends the battle the same way as the OK button.
    /// </summary>
    private void OnFailContinueBtnClick(GameObject go)
    {
        battleController.BattleExit(BattleLevelOver.Fail);
    }
}
