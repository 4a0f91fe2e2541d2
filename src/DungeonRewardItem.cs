/*
 * Displays one dungeon reward entry. Assigning ItemData sets the name label, optionally calls
 * OpenBox on the data, then fills three icon and amount slots through RefreshReward. RefreshReward
 * hides a slot whose amount is zero; otherwise it asks DataCenter for the icon name and amount
 * text. OpenBox is read when ItemData is assigned, so it must be set before that; Awake resets it
 * to false.
 */
using UnityEngine;

public class DungeonRewardItem : MonoBehaviour
{
    public UILabel nameLabel;

    public UISprite reward1;
    public UILabel reward1Label;

    public UISprite reward2;
    public UILabel reward2Label;

    public UISprite reward3;
    public UILabel reward3Label;

    private DungeonRewardData itemData;

    public bool OpenBox { get; set; }

    public DungeonRewardData ItemData
    {
        get { return itemData; }
        set
        {
            itemData = value;
            nameLabel.text = itemData.Name;
            // OpenBox runs before the three slots are read, so they see any change it makes to the
            // data.
            if (OpenBox)
            {
                itemData.OpenBox();
            }
            RefreshReward(reward1, itemData.Item1, reward1Label, itemData.Item1Amount);
            RefreshReward(reward2, itemData.Item2, reward2Label, itemData.Item2Amount);
            RefreshReward(reward3, itemData.Item3, reward3Label, itemData.Item3Amount);

        }
    }

    // Use this for initialization
    void Awake()
    {
        OpenBox = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void Start()
    {
    }

    void RefreshReward(UISprite rewardSprite, string itemID, UILabel amountLabel, int amount)
    {
        // Only an exact zero hides the slot; any other amount, negative included, is shown.
        if (amount == 0)
        {
            rewardSprite.gameObject.SetActive(false);
            amountLabel.gameObject.SetActive(false);
            return;
        }
        // The slot is re-activated because an earlier assignment with a zero amount may have
        // hidden it.
        rewardSprite.gameObject.SetActive(true);
        amountLabel.gameObject.SetActive(true);
        string finalItemId = itemID;
        int finalAmount = amount;
        string iconName, amountStr;
        Color iconColor;
        DataCenter.instance.QueryGoodsInfo(finalItemId, finalAmount, out iconName, out amountStr, out iconColor);
        rewardSprite.spriteName = iconName;
        amountLabel.text = amountStr;
    }
}
