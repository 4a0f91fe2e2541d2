/*
 * Dialog that starts an uncharted-mode level under a daily limit on free attempts. EnterShow sets
 * the game mode, shows the dialog and refreshes the remaining count, and the start button shows
 * only while the count is above zero. Starting uses one attempt, loads the default level's chapter
 * scene asynchronously behind the loading panel, and saves an archive backup one frame later. A
 * day change resets the attempt counter.
 */
using UnityEngine;
using System.Collections;

public class PanelUncharted : MonoBehaviour
{
    public GameObject goDialogPanel;
    public GameObject goCloseBtn;
    public GameObject goStartBtn;

    public UILabel leftLabel;

    private EntryUIController entryController;

    // Use this for initialization
    void Awake ()
    {
        entryController = GetComponent<EntryUIController> ();

        UIEventListener.Get (goCloseBtn).onClick += OnCloseClicked;
        UIEventListener.Get (goStartBtn).onClick += OnStartBtnClicked;

        DataCenter.instance.OnDayChanged += OnDayChanged;
    }

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
    }

    void OnDestroy() {
        DataCenter.instance.OnDayChanged -= OnDayChanged;
    }

    public void EnterShow() {
        DataCenter.instance.GameMode = BattleGameModes.Uncharted;
        goDialogPanel.SetActive (true);
        Refresh ();
    }

    private void Refresh() {
        int leftTimes = LeftTimes ();
        leftLabel.text = string.Empty + leftTimes;
        // The check is above zero rather than nonzero, so the button stays hidden even if more
        // attempts were used than allowed.
        if (leftTimes > 0) {
            goStartBtn.SetActive (true);
        } else {
            goStartBtn.SetActive (false);
        }
    }

    void OnCloseClicked(GameObject go)
    {
        goDialogPanel.SetActive (false);
    }

    void OnStartBtnClicked(GameObject go)
    {
        // The attempt is counted before the level starts, so leaving the level does not return it.
        AddTimes ();
        LevelData levelData = DataCenter.instance.GetDefaultLevelData ();
        Debug.Log ("开启秘境 " + levelData.ID + "/" + levelData.LevelPrefab);
        StartLevel (levelData);
        goDialogPanel.SetActive (false);
    }

    public void StartLevel(LevelData levelData) {
        AnalyseUtil.LevelBegin (levelData.ID);

        entryController.ShowNextPanel (PanelStack.Loading);

        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (levelData.ChapterPrefab);
				StartCoroutine (SaveArchiveBackup ());
    }

    public IEnumerator SaveArchiveBackup() {
        // Waits one frame so the backup is saved after the scene load request and panel switch
        // have been issued.
        yield return null;
        DataCenter.instance.SaveArchiveBackup ();
    }

    void OnDayChanged() {
        string currDate = DataCenter.instance.PhoneCachedNetTime.ToString ("yyyy-MM-dd");
        DataCenter.instance.PlayerArchive.RoleData.UnchartedDate = currDate;
        DataCenter.instance.PlayerArchive.RoleData.UnchartedTimes = 0;
    }

    /// <summary>
    /// Example: three free attempts after the VIP bonus, with one used, leaves two.
    /// </summary>
    int LeftTimes() {
        // 免费次数 含VIP增强影响
        int maxFree = VipCenter.instance.QueryEnhanceUnchartedCount (DataCenter.UnchartedFreeTimes);
        // 剩余次数 = 免费次数 - 已挑战次数
        return maxFree - DataCenter.instance.PlayerArchive.RoleData.UnchartedTimes;
    }

    void AddTimes() {
        DataCenter.instance.PlayerArchive.RoleData.UnchartedTimes++;
    }
}
