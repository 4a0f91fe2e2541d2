/*
 * Runs the pause panel. OK returns to the normal battle panel, Back exits the battle, and the
 * sound toggle and sensitivity slider write straight into the saved role options. Each change goes
 * through DataCenter.ChangeOption, and its OnOptionChanged event is handled here to copy the
 * stored values back into the widgets. Buttons are wired in Start, while the event is wired in
 * Awake and removed in OnDestroy.
 */
using UnityEngine;

public class PanelBattlePause : MonoBehaviour 
{
    public GameObject goPanelBattlePause;
    public GameObject goOkBtn;
    public GameObject goBackBtn;
    public GameObject resetBtn;

    public UIToggle soundBtn;
    public UISlider sensitiveSlider;

    private BattleUIController battleController;

    void Awake()
    {
        battleController = GetComponent<BattleUIController>();
        if (goPanelBattlePause == null)
        {
            Debug.Log("Missing goPanelBattlePause error!");
        }

        DataCenter.instance.OnOptionChanged += this.OnOptionChanged;
    }

    // Use this for initialization
    void Start () 
	{
        UIEventListener.Get(goOkBtn).onClick += this.OnOkBtnClick;
        UIEventListener.Get(goBackBtn).onClick += this.OnBackBtnClick;
        UIEventListener.Get(resetBtn).onClick += this.OnResetBtnClick;

        UIEventListener.Get(soundBtn.gameObject).onClick += this.OnSoundBtnClick;
        UIEventListener.Get(sensitiveSlider.gameObject).onClick += this.OnSensitiveBtnPan;
        // The slider value is saved on a click and at the end of a drag, not at every step of the
        // drag.
        UIEventListener.Get(sensitiveSlider.gameObject).onDragEnd += this.OnSensitiveBtnPan;
    }

    // Update is called once per frame
    void Update () 
	{
	
	}

    void OnDestroy()
    {
        DataCenter.instance.OnOptionChanged -= this.OnOptionChanged;
    }

    private void OnOkBtnClick(GameObject go)
    {
        battleController.ShowNormalPanel();
    }

    private void OnBackBtnClick(GameObject go)
    {
        battleController.BattleExit(BattleLevelOver.Exit);
    }

    private void OnResetBtnClick(GameObject go)
    {
        DataCenter.instance.PlayerArchive.RoleData.SoundOn = true;
        // Reset restores sound on and a sensitivity of 0.5. ChangeOption then raises
        // OnOptionChanged, which moves the toggle and slider to match.
        DataCenter.instance.PlayerArchive.RoleData.OpSensitive = 0.5f;
        DataCenter.instance.ChangeOption();
    }

    private void OnSoundBtnClick(GameObject go)
    {
        DataCenter.instance.PlayerArchive.RoleData.SoundOn = soundBtn.value;
        DataCenter.instance.ChangeOption();
    }

    private void OnSensitiveBtnPan(GameObject go)
    {
        DataCenter.instance.PlayerArchive.RoleData.OpSensitive = sensitiveSlider.value;
        DataCenter.instance.ChangeOption();
    }

    private void OnOptionChanged()
    {
        if (DataCenter.instance.PlayerArchive.RoleData.SoundOn)
        {
            soundBtn.value = true;
        }
        else
        {
            soundBtn.value = false;
        }
        sensitiveSlider.value = DataCenter.instance.PlayerArchive.RoleData.OpSensitive;
    }
}
