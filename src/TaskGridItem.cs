/*
 * One row of the task list, bound by PanelTask, which sets archiveData and the OnDrawBtnClick
 * delegate before calling Refresh. Refresh fills the name, description and four reward slots from
 * one of three sources: remaining VIP draws, month card gifts, or the task's own rewards. It then
 * switches the completed, drawn and uncompleted indicators. A click on the draw button forwards
 * this row's GameObject to the delegate, which lets the handler read archiveData back from it.
 */
using UnityEngine;

public class TaskGridItem : MonoBehaviour
{
    public delegate void DrawBtnDelegate(GameObject taskGridItem);
    public DrawBtnDelegate OnDrawBtnClick;

    public UILabel nameLabel;
    public UILabel dscLabel;

    public UISprite reward1;
    public UILabel reward1Label;

    public UISprite reward2;
    public UILabel reward2Label;

    public UISprite reward3;
    public UILabel reward3Label;

    public UISprite reward4;
    public UILabel reward4Label;

    public GameObject goDrawDone;
    public GameObject goUncompleted;
    public GameObject goDrawBtn;

    public TaskDataArchive archiveData;

    // Use this for initialization
    void Start ()
    {
        UIEventListener.Get(goDrawBtn).onClick += (OnDrawBtnClicked);
    }

    // Update is called once per frame
    void Update ()
    {

    }

    void OnDrawBtnClicked(GameObject go) {
        if (OnDrawBtnClick != null) {
            // Passes the row's own GameObject rather than the button, because the handler gets the
            // TaskGridItem component from it.
            OnDrawBtnClick.Invoke (gameObject);
        }
    }

    /// <summary>
    /// archiveData must be set first, because every branch looks up the task through its ID.
    /// </summary>
    public void Refresh() {
        TaskData taskData = DataCenter.instance.GetTaskData (archiveData.ID);
        nameLabel.text = taskData.Name;
        dscLabel.text = taskData.Dsc;

        if (taskData.IsVipTask()) 
        {
            // A VIP task shows the remaining daily draws in the first slot only; the zero amounts
            // hide the other three slots.
            int drawTimes = VipCenter.instance.QueryLeftAmount (VipCheckTypes.DailyRakeCard);
            RefreshReward ("62003", drawTimes, reward1, reward1Label);
            RefreshReward ("62003",         0, reward2, reward2Label);
            RefreshReward ("62003",         0, reward3, reward3Label);
            RefreshReward ("62003",         0, reward4, reward4Label);
        }
        else if ( taskData.IsMonthCardTask() )
        {
            MonthCardData monthCardData = DataCenter.instance.MonthCard;
            RefreshReward (monthCardData.GiftID1, monthCardData.GiftAmount1, reward1, reward1Label);
            RefreshReward (monthCardData.GiftID2, monthCardData.GiftAmount2, reward2, reward2Label);
            RefreshReward (monthCardData.GiftID3, monthCardData.GiftAmount3, reward3, reward3Label);
            RefreshReward (monthCardData.GiftID4, monthCardData.GiftAmount4, reward4, reward4Label);

            nameLabel.text = taskData.Name + " " + DataCenter.instance.PlayerArchive.RoleMonthCardData.DrawProgressString();
        }
        else
        {
            RefreshReward (taskData.Reward1, taskData.Reward1Amount, reward1, reward1Label);
            RefreshReward (taskData.Reward2, taskData.Reward2Amount, reward2, reward2Label);
            RefreshReward (taskData.Reward3, taskData.Reward3Amount, reward3, reward3Label);
            RefreshReward (taskData.Reward4, taskData.Reward4Amount, reward4, reward4Label);
        }

        // Incomplete rows show only the uncompleted marker. Completed rows show the done marker
        // and keep the draw button only until the reward is drawn.
        if (archiveData.IsCompeleted)
        {
            goUncompleted.gameObject.SetActive (false);
            goDrawDone.gameObject.SetActive (true);

            if (archiveData.IsDraw)
            {
                goDrawBtn.gameObject.SetActive (false);
            }
            else
            {
                goDrawBtn.gameObject.SetActive (true);
            }
        }
        else
        {
            goUncompleted.gameObject.SetActive (true);
            goDrawDone.gameObject.SetActive (false);
            goDrawBtn.gameObject.SetActive (false);
        }
    }

    /// <summary>
    /// A zero or negative amount hides both the icon and label, which is how unused slots
    /// disappear. Otherwise the sprite and amount text come from QueryGoodsInfo.
    /// </summary>
    private void RefreshReward(string rewardID, int rewardAmount, UISprite reward, UILabel rewardLabel) {
        if (rewardAmount <= 0)
        {
            reward.gameObject.SetActive (false);
            rewardLabel.gameObject.SetActive (false);
        }
        else
        {
            reward.gameObject.SetActive (true);
            rewardLabel.gameObject.SetActive (true);

            string goodsID = rewardID;
            int goodsAmount = rewardAmount;
            string spriteName;
            string amountString;
            Color typeColor;
            DataCenter.instance.QueryGoodsInfo(goodsID, goodsAmount, out spriteName, out amountString, out typeColor);
            reward.spriteName = spriteName;
            rewardLabel.text = amountString;
        }
    }
}
