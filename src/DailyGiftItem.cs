/*
 * Renders one day's reward cell in the sign-in window. The dialog sets dailyData and then calls
 * Refresh with that day's archive. Refresh looks up the reward's icon and amount text through
 * DataCenter and shows the claimed mask from the archive's draw flag. For VIP days it also writes
 * a tip naming the VIP level and the reward multiplier.
 */
using UnityEngine;

/// <summary>
/// 每日礼物界面中的奖励项(物品表中的一项)
/// </summary>
public class DailyGiftItem : MonoBehaviour
{
    // 奖励物品的图片
    public UISprite reward;

    // 奖励物品的数量
    public UILabel amount;

    // 已经领取的物品的遮罩
    public GameObject goDrawMask;

    // 指示当天的vip额外奖励
    public GameObject goVip;
    public UILabel vipTip;

    /// <summary>
    /// Assigned by the dialog rather than the Inspector, and it must be set before Refresh runs.
    /// </summary>
    [HideInInspector]
    public DailyData dailyData;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Refresh(DailyDataArchive archiveData)
    {
        string rewardType = dailyData.RewardType;
        int RewardAmount = dailyData.Amount;

        string typeStr;
        string amountStr;
        Color color;
        // The reward type string returned here doubles as the sprite name for the icon.
        DataCenter.instance.QueryGoodsInfo(rewardType, RewardAmount, out typeStr, out amountStr, out color);

        reward.spriteName = typeStr;
        amount.text = amountStr;

        // 是否已经领取
        if (archiveData.IsDrawDone)
        {
            // The mask shows exactly when the archive says this day was drawn, so it also
            // disappears again after a week restart.
            goDrawMask.SetActive(true);
        }
        else
        {
            goDrawMask.SetActive(false);
        }

        // VIP奖励
        if (dailyData.Vip > 0)
        {
            goVip.SetActive(true);

            // 获得几倍奖励
            string isdoubleStr = "双";
            // Double holds the multiplier minus one. Values 0 to 4 map to the Chinese numerals for
            // one to five, and larger values fall back to digits, so Double 6 shows 7.
            switch (dailyData.Double)
            {
                case 0:
                    {
                        isdoubleStr = "单";
                    }
                    break;
                case 1:
                    {
                        isdoubleStr = "双";
                    }
                    break;
                case 2:
                    {
                        isdoubleStr = "三";
                    }
                    break;
                case 3:
                    {
                        isdoubleStr = "四";
                    }
                    break;
                case 4:
                    {
                        isdoubleStr = "五";
                    }
                    break;
                default:
                    {
                        isdoubleStr = "" + (dailyData.Double + 1);
                    }
                    break;
            }

            // Example: Vip 3 with Double 1 gives the number 3 followed by the wording for a double
            // reward.
            vipTip.text = dailyData.Vip + "获得" + isdoubleStr + "倍奖励";
        }
        else
        {
            goVip.SetActive(false);
        }
    }
}
