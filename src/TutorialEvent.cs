using UnityEngine;

/// <summary>
/// Marks the scene object that one tutorial step (tutorialID, step) points at: how the hint is
/// shown, where the click box goes, and an object to switch on during the step. It reports itself
/// to TutorialCenter while enabled.
/// </summary>
public class TutorialEvent : MonoBehaviour
{
    public string tutorialID = string.Empty;
    public int step = 0;
    public TutorialTypes tutorialType = TutorialTypes.PortraitClick;
    [Tooltip("显示引导前打开handler对象")]
    public bool activeDuringHandler = false;
    public Transform clickPoint;
    public GameObject goHandler;

    public GameObject GetHandler()
    {
        return goHandler;
    }

    public bool IsStep(TutorialKey key)
    {
        return key != null && tutorialID == key.ID && step == key.Step;
    }

    void OnEnable()
    {
        TutorialCenter.instance.AddEvent(this);
    }

    void OnDisable()
    {
        TutorialCenter.instance.RemoveEvent(this);
    }
}
