/*
 * Sets up a scene-wide data and app lifecycle. Awake subscribes to option changes and to the exit
 * dialog's buttons, and Start loads data through DataCenter. The Escape key either shows the exit
 * dialog or saves and quits at once, depending on AtomAppUtil's exit type. The archive is saved
 * when the app goes to the background and before every exit, and the sound option controls both
 * MasterAudio and Unity's AudioListener.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class DataLoader:MonoBehaviour
{
    public ExitDialog exitDialog;

    void Awake()
    {
        DataCenter.instance.OnOptionChanged += OnOptionChanged;
        exitDialog.OnExitBtnClick += OnExitBtnClick;
        exitDialog.OnContinueBtnClick += OnContinueBtnClick;
        // The close button is handled the same as Continue and only hides the dialog.
        exitDialog.OnCloseBtnClick += OnContinueBtnClick;
    }


    void Start()
    {
        DataCenter.instance.LoadData();
    }
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            print("点击退出！");
            // An exit type of 0 asks for confirmation; any other value saves and exits
            // immediately, and the null argument is not used by OnExitBtnClick.
            if (AtomAppUtil.Instance.GetExitType() == 0)
            {
                exitDialog.gameObject.SetActive(true);
            }
            else
            {
                OnExitBtnClick(null);
            }
        }
    }

    void OnDestroy()
    {
        DataCenter.instance.OnOptionChanged -= OnOptionChanged;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            print("进入后台+");
            // The archive is saved on entering the background, so progress is stored if the
            // process is killed there.
            DataCenter.instance.SaveArchive();
            print("进入后台-");
        }
        else
        {
            print("进入前台+");
            print("进入前台-");
        }
    }

    void OnOptionChanged()
    {
        // Sound is switched on both channels, MasterAudio and the global AudioListener, so neither
        // keeps playing when the option is off.
        if (DataCenter.instance.PlayerArchive.RoleData.SoundOn)
        {
            MasterAudio.UnmuteEverything();
            AudioListener.pause = false;
            AudioListener.volume = 1;
        }
        else
        {
            MasterAudio.MuteEverything();
            AudioListener.pause = true;
            AudioListener.volume = 0;
        }
    }


    void OnExitBtnClick(GameObject go)
    {
        // The archive is saved before Exit so nothing is lost on quit.
        DataCenter.instance.SaveArchive();
        AtomAppUtil.Instance.Exit();
    }
    void OnContinueBtnClick(GameObject go)
    {
        exitDialog.gameObject.SetActive(false);
    }
}
