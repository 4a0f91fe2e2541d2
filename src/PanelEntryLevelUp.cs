/*
 * Opens the level-up panel with the old and new level whenever DataCenter reports a role level
 * change, and hides it when its OK button is clicked; the event subscription lasts from Awake to
 * OnDestroy.
 */
using UnityEngine;

public class PanelEntryLevelUp : MonoBehaviour
{
    public GameObject goPanelLevelUp;
    private PanelLevelUp panelLevelUp;

    private void Awake()
    {
        DataCenter.instance.OnRoleLevelChanged += OnRoleLevelChanged;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnDestroy()
    {
        DataCenter.instance.OnRoleLevelChanged -= OnRoleLevelChanged;
    }

    private void OnRoleLevelChanged(int fromLevel, int toLevel)
    {
        panelLevelUp = goPanelLevelUp.GetComponent<PanelLevelUp>();
        // Assigned on every event, replacing any earlier callback.
        panelLevelUp.OnOkBtnClick = OnOkBtnClick;
        panelLevelUp.ChangeLevel(fromLevel, toLevel);
        panelLevelUp.EnterShow();
    }

    private void OnOkBtnClick(GameObject go)
    {
        goPanelLevelUp.SetActive(false);
    }
}
