/*
 * Shows the level-up panel after a battle. Role level changes from DataCenter are passed on to
 * PanelLevelUp and set IsLevelUp. EnterShow hides the other battle panels before showing this one,
 * and its OK button exits the battle as a pass. The DataCenter subscription made in Awake is
 * removed in OnDestroy.
 */
using UnityEngine;

public class PanelBattleLevelUp : MonoBehaviour 
{
    public PanelLevelUp panelLevelUp;

    private BattleUIController battleController;
    public bool IsLevelUp { get; set; }

    void Awake()
    {
        battleController = GetComponent<BattleUIController>();
        panelLevelUp.OnOkBtnClick += this.OnOkBtnClick;
        DataCenter.instance.OnRoleLevelChanged += this.OnRoleLevelChanged;
    }

    // Use this for initialization
    void Start () 
	{
    }

    // Update is called once per frame
    void Update () 
	{
	
	}

    void OnDestroy()
    {
        DataCenter.instance.OnRoleLevelChanged -= this.OnRoleLevelChanged;
    }

    public void EnterShow()
    {
        battleController.HideAllPanel();

        panelLevelUp.EnterShow();
    }



    private void OnOkBtnClick(GameObject go)
    {
		AnalyseUtil.CountEventOnceTutorial("等级提升点击确定");

        panelLevelUp.gameObject.SetActive(false);

        battleController.BattleExit(BattleLevelOver.Pass);
    }

    private void OnRoleLevelChanged(int fromLevel, int toLevel)
    {
        this.IsLevelUp = true;
        panelLevelUp.ChangeLevel(fromLevel, toLevel);
    }

}
