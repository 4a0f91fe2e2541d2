/*
 * List entry for a level, with a button enabled only when the player's archive marks the level
 * unlocked. Refresh fills the name from difficulty text plus level name, and sets the button's
 * collider and visual state. A click is forwarded through OnGoLevelBtnClick with this entry's own
 * object, not the button, so the listener can reach its levelData.
 */
using UnityEngine;

public class EquipDropLevelItem : MonoBehaviour
{
    public ItemBtnDelegate OnGoLevelBtnClick;

    public UILabel levelName;
    public GameObject goGoLevelBtn;

    public LevelData levelData;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(goGoLevelBtn).onClick += OnGoLevelClicked;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Refresh()
    {
        LevelDataArchive levelArchive = DataCenter.instance.PlayerArchive.GetLevelArchive(levelData.ID, false);

        levelName.text = levelData.GetHardDsp() + " " + levelData.Name;
        goGoLevelBtn.SetActive(true);

        BoxCollider goLevelBtnCollider = goGoLevelBtn.GetComponent<BoxCollider>();
        UIButton goLevelBtn = goGoLevelBtn.GetComponent<UIButton>();

        // Disabling the collider stops clicks on a locked level, and the Disabled state changes
        // how the button looks.
        if (levelArchive.UnLock)
        {
            goLevelBtnCollider.enabled = true;
            goLevelBtn.state = UIButtonColor.State.Normal;
        }
        else
        {
            goLevelBtnCollider.enabled = false;
            goLevelBtn.state = UIButtonColor.State.Disabled;
        }
    }

    #region 外部接口
    private void OnGoLevelClicked(GameObject go)
    {
        if(OnGoLevelBtnClick!=null)
        {
            OnGoLevelBtnClick(gameObject);
        }
    }
    #endregion

    public delegate void ItemBtnDelegate(GameObject item);
}
