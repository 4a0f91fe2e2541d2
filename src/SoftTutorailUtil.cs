/*
 * Shows or hides two guide buttons together, recomputing visibility each time the tutorial center
 * reports a finished tutorial set. Start subscribes and OnDestroy unsubscribes with a new delegate
 * over the same method, which delegate equality lets remove the earlier subscription. Visibility
 * starts true and is turned off by an active tutorial, by an empty close key from the default
 * cloud trigger data for levelID, or by that key's level archive existing and being unlocked.
 */
using ch.sycoforge.Decal;
using UnityEngine;

public class SoftTutorailUtil : MonoBehaviour {
    public GameObject goGateModeBtn;
    public GameObject goPrepareBattleBtn;
    [Tooltip("当前关卡id解锁后不再显示软性引导。默认为普通第六关解锁后隐藏引导")]
    public string levelID = string.Empty;

    void Awake() {
    }

    // Use this for initialization
    void Start() {
        TutorialCenter.instance.OnTutorialSetDone += new TutorialCenter.TutorialStepDelegate(OnTutorialSetDone);
    }

    void Update() {
    }

    void OnDestroy() {
        TutorialCenter.instance.OnTutorialSetDone -= new TutorialCenter.TutorialStepDelegate(OnTutorialSetDone);
    }

    void OnTutorialSetDone() {
        Refresh();
    }

    public void Refresh() {
        // Both buttons always share one state, so they are never shown apart; nothing in this
        // class calls Refresh at startup.
        if (IsSoftTutorialEnable()) {
            goGateModeBtn.SetActive(true);
            goPrepareBattleBtn.SetActive(true);
            Debug.Log("显示软引导！");
        } else {
            goGateModeBtn.SetActive(false);
            goPrepareBattleBtn.SetActive(false);
            Debug.Log("关闭软引导！");
        }
    }

    bool IsSoftTutorialEnable() {
        bool isVisiable = true;
        // 当前在引导，不需要显示
        if (DataCenter.instance.PlayerArchive.IsTutorialHandling) {
            isVisiable = false;
        }

        CloudTriggerData ctd = CloudUtil.instance.GetDefaultTriggerData();
        string lockKey = ctd.QueryCloseLevelID(levelID);
        if (string.IsNullOrEmpty(lockKey)) {
            // 不显示引导
            isVisiable = false;
        } else {
            LevelDataArchive lda = DataCenter.instance.PlayerArchive.GetLevelArchive(lockKey, false);
            if (lda != null && lda.UnLock) {
                // 默认为普通第六关解锁后隐藏引导
                isVisiable = false;
            }
        }

        return isVisiable;
    }
}
