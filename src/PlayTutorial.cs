/*
 * Shows one of three tutorial overlays, a portrait dialog, a button highlight or a drag hint, for
 * the current tutorial event, and can pause the game while it is shown. ShowTutorial reads the
 * event from the player archive and the portrait text from the default tutorial data. Tapping any
 * overlay hides all three, restores time if PauseGame is set, and calls CostTutorial.
 */
using UnityEngine;

public class PlayTutorial : MonoBehaviour
{
    /// <summary>
    /// 点击手
    /// </summary>
    public GameObject goPortait;
    /// <summary>
    /// 点击框框
    /// </summary>
    public GameObject goClick;
    /// <summary>
    /// 滑屏手指
    /// </summary>
    public GameObject goDrag;

    public UISprite portaitSprite;
    public UILabel portaitNameLabel;
    public UILabel contentLabel;

    // Use this for initialization
    void Start()
    {
        // All three overlays share one handler, so the click response does not depend on the
        // tutorial type.
        UIEventListener.Get(goPortait).onClick += OnFingerBtnClicked;
        UIEventListener.Get(goClick).onClick += OnFingerBtnClicked;
        UIEventListener.Get(goDrag).onClick += OnFingerBtnClicked;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnFingerBtnClicked(GameObject go)
    {
        HideAll();

        //恢复游戏
        TutorialData di = DataCenter.instance.GetDefaultTutorialData();
        // Time is restored only when PauseGame is set, matching the pause in ShowTutorial, and the
        // data is read again at click time.
        if (di.PauseGame)
        {
            Time.timeScale = 1;
        }

        //不销毁教程本身，接下来可能会有教程内容
        TutorialCenter.instance.CostTutorial();
    }

    public void ShowTutorial()
    {
        // Hiding everything first leaves only the overlay for this event visible.
        HideAll();
        //获取教程数据
        TutorialDataArchive tda = DataCenter.instance.PlayerArchive.GetTutorialArchive();
        TutorialEvent te = tda.TutorialEvent;
        TutorialData di = DataCenter.instance.GetDefaultTutorialData();
        //特殊操作，显示之前设定显示前暂停的节点
        if (te.activeDuringHandler)
        {
            GameObject go = tda.TutorialEvent.GetHandler();
            if (go != null)
            {
                go.SetActive(true);
            }
        }
        switch (te.tutorialType)
        {
            case TutorialTypes.PortraitClick:
                //显示预设
                goPortait.SetActive(true);
                portaitSprite.spriteName = di.PortaitSprite;
                portaitNameLabel.text = di.PortaitName;
                contentLabel.text = di.PortaitContent;
                break;
            case TutorialTypes.BtnClick:
                //显示预设
                goClick.SetActive(true);
                // The highlight frame moves to the world position of the event's click point.
                goClick.transform.position = te.clickPoint.position;
                break;
            case TutorialTypes.ScreenDrag:
                //显示预设
                goDrag.SetActive(true);
                break;
            // Unknown types show no overlay but can still pause the game below.
            default:
                break;
        }

        //暂停
        if (di.PauseGame)
        {
            Time.timeScale = 0;
        }
    }

    public void HideTutorial()
    {
        HideAll();
    }

    private void HideAll()
    {
        goPortait.SetActive(false);
        goClick.SetActive(false);
        goDrag.SetActive(false);
    }
}
