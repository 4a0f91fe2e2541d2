/*
 * Runs the redeem-code dialog: the player types a code, and clicking redeem sends it with the
 * account ID from AnalyseUtil to CloudUtil.DrawRedeem. Every cloud attempt shows the returned
 * message and clears the input. On success, the result's RewardType picks the next step: 0 opens
 * the reward dialog with the returned item list, and any other value shows a confirmation dialog.
 * The close button only hides the dialog panel. Listeners are attached in Awake, so they exist
 * before the first EnterShow.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelFreeDiamond : MonoBehaviour
{
    /// <summary>
    /// 免费钻石界面的各个按钮
    /// </summary>
    public GameObject goDialogPanel;
    public GameObject goCloseBtn;
    public GameObject goRedeemBtn;
    public UIInput inputLabel;
    public UILabel tipLabel;
    /// <summary>
    /// Shows the item list returned by a successful redemption of type 0.
    /// </summary>
    public RewardDialog rewardDialog;

    /// <summary>
    /// Taken from the same GameObject in Awake; its ShowConfirmDialog handles results that are not
    /// items.
    /// </summary>
    private EntryUIController entryController;      //关联的入口UI控制脚本 

    private void Awake()
    {
        entryController = GetComponent<EntryUIController>();
        UIEventListener.Get(goCloseBtn).onClick += OnCloseClicked;
        UIEventListener.Get(goRedeemBtn).onClick += OnRedeemBtnClicked;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //显示
    public void EnterShow()
    {
        // Only activates the panel; the tip label keeps the last message until the next attempt.
        goDialogPanel.SetActive(true);
    }

    private void OnCloseClicked(GameObject go)
    {
        goDialogPanel.SetActive(false);
    }

    private void OnRedeemBtnClicked(GameObject go)
    {
        // The result is not used further; CloudRedeem gives the feedback itself.
        if (CloudRedeem())
        {
            return;
        }
    }
    /// <summary>
    /// Stores fixed trigger and redeem tables through CloudUtil, then redeems the typed code
    /// against a fixed account ID instead of the player's own.
    /// </summary>
    private bool CloudRedeemTest()
    {
        //Cloud测试叠加数据
        CloudUtil.instance.SaveTrigger(@"[{""ChannelID"":""ALL"",""VersionType"":0,""VersionCode"":0,""OpCode"":0,""OneKeyDaily"":0,""OneKeyLevelSelect"":0,""OneKeyPackNewbie"":0,""OneKeyPackSuper"":0,""OneKeyPackMonthCard"":0,""OneKeyPackAK"":0,""OneKeyPackDragon"":0,""OneKeyPackSupply"":0,""OneKeyPackDiamond"":0,""OneKeyPackCoin"":0,""ForcePackNewbie"":0,""ForcePackSuper"":0,""ForcePackMonthCard"":0,""ForcePackAK"":0,""ForcePackDragon"":0,""ForcePackSupply"":0,""ForcePackDiamond"":0,""ForcePackCoin"":0,""FreeDiamond"":0,""PackMonthCard"":0,""PackAK"":0,""PackDragon"":0,""PackSupply"":0,""PackDiamond"":0,""PackCoin"":0,""TextDiamond"":0,""TextCoin"":0,""BattlePackSupply"":0,""BattleWinPacks"":0,""BattleWinLevels"":0,""BattleFailPacks"":0,""BattleFailLevels"":0},{""ChannelID"":""Test"",""VersionType"":0,""VersionCode"":0,""OpCode"":0,""OneKeyDaily"":1,""OneKeyLevelSelect"":1,""OneKeyPackNewbie"":1,""OneKeyPackSuper"":1,""OneKeyPackMonthCard"":1,""OneKeyPackAK"":1,""OneKeyPackDragon"":1,""OneKeyPackSupply"":1,""OneKeyPackDiamond"":1,""OneKeyPackCoin"":1,""ForcePackNewbie"":0,""ForcePackSuper"":0,""ForcePackMonthCard"":0,""ForcePackAK"":0,""ForcePackDragon"":0,""ForcePackSupply"":0,""ForcePackDiamond"":0,""ForcePackCoin"":0,""FreeDiamond"":0,""PackMonthCard"":0,""PackAK"":0,""PackDragon"":0,""PackSupply"":0,""PackDiamond"":0,""PackCoin"":0,""TextDiamond"":0,""TextCoin"":0,""BattlePackSupply"":0,""BattleWinPacks"":0,""BattleWinLevels"":0,""BattleFailPacks"":0,""BattleFailLevels"":0},{""ChannelID"":""SP001"",""VersionType"":0,""VersionCode"":0,""OpCode"":0,""OneKeyDaily"":0,""OneKeyLevelSelect"":0,""OneKeyPackNewbie"":0,""OneKeyPackSuper"":0,""OneKeyPackMonthCard"":0,""OneKeyPackAK"":0,""OneKeyPackDragon"":0,""OneKeyPackSupply"":0,""OneKeyPackDiamond"":0,""OneKeyPackCoin"":0,""ForcePackNewbie"":0,""ForcePackSuper"":0,""ForcePackMonthCard"":0,""ForcePackAK"":0,""ForcePackDragon"":0,""ForcePackSupply"":0,""ForcePackDiamond"":0,""ForcePackCoin"":0,""FreeDiamond"":0,""PackMonthCard"":0,""PackAK"":0,""PackDragon"":0,""PackSupply"":0,""PackDiamond"":0,""PackCoin"":0,""TextDiamond"":0,""TextCoin"":0,""BattlePackSupply"":0,""BattleWinPacks"":0,""BattleWinLevels"":0,""BattleFailPacks"":0,""BattleFailLevels"":0},{""ChannelID"":""SP002"",""VersionType"":0,""VersionCode"":0,""OpCode"":0,""OneKeyDaily"":0,""OneKeyLevelSelect"":0,""OneKeyPackNewbie"":0,""OneKeyPackSuper"":0,""OneKeyPackMonthCard"":0,""OneKeyPackAK"":0,""OneKeyPackDragon"":0,""OneKeyPackSupply"":0,""OneKeyPackDiamond"":0,""OneKeyPackCoin"":0,""ForcePackNewbie"":0,""ForcePackSuper"":0,""ForcePackMonthCard"":0,""ForcePackAK"":0,""ForcePackDragon"":0,""ForcePackSupply"":0,""ForcePackDiamond"":0,""ForcePackCoin"":0,""FreeDiamond"":0,""PackMonthCard"":0,""PackAK"":0,""PackDragon"":0,""PackSupply"":0,""PackDiamond"":0,""PackCoin"":0,""TextDiamond"":0,""TextCoin"":0,""BattlePackSupply"":0,""BattleWinPacks"":0,""BattleWinLevels"":0,""BattleFailPacks"":0,""BattleFailLevels"":0},{""ChannelID"":""SP003"",""VersionType"":0,""VersionCode"":0,""OpCode"":0,""OneKeyDaily"":0,""OneKeyLevelSelect"":0,""OneKeyPackNewbie"":0,""OneKeyPackSuper"":0,""OneKeyPackMonthCard"":0,""OneKeyPackAK"":0,""OneKeyPackDragon"":0,""OneKeyPackSupply"":0,""OneKeyPackDiamond"":0,""OneKeyPackCoin"":0,""ForcePackNewbie"":0,""ForcePackSuper"":0,""ForcePackMonthCard"":0,""ForcePackAK"":0,""ForcePackDragon"":0,""ForcePackSupply"":0,""ForcePackDiamond"":0,""ForcePackCoin"":0,""FreeDiamond"":0,""PackMonthCard"":0,""PackAK"":0,""PackDragon"":0,""PackSupply"":0,""PackDiamond"":0,""PackCoin"":0,""TextDiamond"":0,""TextCoin"":0,""BattlePackSupply"":0,""BattleWinPacks"":0,""BattleWinLevels"":0,""BattleFailPacks"":0,""BattleFailLevels"":0}]");
        CloudUtil.instance.SaveRedeem(@"[{""ID"":""egame12348"",""LaunchType"":0,""LaunchAccount"":""0"",""VersionType"":0,""VersionCode"":0,""StartType"":0,""StartDate"":0,""EndType"":0,""EndDate"":0,""RewardType"":0,""Command"":""0"",""Item1"":63001,""Item1Amount"":10,""Item2"":63002,""Item2Amount"":20,""Item3"":63003,""Item3Amount"":30,""Item4"":63004,""Item4Amount"":40,""Item5"":0,""Item5Amount"":0,""Item6"":0,""Item6Amount"":0},{""ID"":""2222222222"",""LaunchType"":1,""LaunchAccount"":""0123456789ABCDEF0123456789ABCDEF"",""VersionType"":0,""VersionCode"":0,""StartType"":0,""StartDate"":0,""EndType"":0,""EndDate"":0,""RewardType"":0,""Command"":""0"",""Item1"":63001,""Item1Amount"":10,""Item2"":63002,""Item2Amount"":20,""Item3"":63003,""Item3Amount"":30,""Item4"":63004,""Item4Amount"":40,""Item5"":911001,""Item5Amount"":1,""Item6"":2100101,""Item6Amount"":1},{""ID"":""test444444"",""LaunchType"":1,""LaunchAccount"":""0123456789ABCDEF0123456789ABCDEF"",""VersionType"":0,""VersionCode"":0,""StartType"":0,""StartDate"":0,""EndType"":0,""EndDate"":0,""RewardType"":1,""Command"":""ResetTime"",""Item1"":0,""Item1Amount"":0,""Item2"":0,""Item2Amount"":0,""Item3"":0,""Item3Amount"":0,""Item4"":0,""Item4Amount"":0,""Item5"":0,""Item5Amount"":0,""Item6"":0,""Item6Amount"":0}]");

        string uid = "0123456789ABCDEF0123456789ABCDEF";
        string redeemCode = inputLabel.value;
        return CloudRedeem(uid, redeemCode);
    }
    private bool CloudRedeem()
    {
        string uid = AnalyseUtil.instance.AccountID;
        string redeemCode = inputLabel.value;
        // An empty account ID or an empty code returns false before any cloud call, with no tip
        // shown and the typed input left in place.
        if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(redeemCode))
        {
            return false;
        }
        return CloudRedeem(uid, redeemCode);
    }
    private bool CloudRedeem(string uid, string redeemCode)
    {
        // The out values are read only after DrawRedeem returns true; resultData is not touched on
        // failure.
        string msg = string.Empty;
        CloudRedeemData resultData = null;
        List<RedeemData> defaultReward = null;
        // DrawRedeem returns success as its value and writes the message, result and reward list
        // into the out parameters.
        bool isOK = CloudUtil.instance.DrawRedeem(uid, redeemCode, out resultData, out defaultReward, out msg);
        // The message is shown whether or not the redemption succeeded, so failures are also
        // reported through the tip label.
        TipMsg(msg);
        if (isOK)
        {
            // Example: a result with RewardType 0 fills and opens rewardDialog with defaultReward;
            // RewardType 1, or any other nonzero value, skips the item list and shows the
            // data-reset confirmation.
            if (resultData.RewardType == 0)
            {
                rewardDialog.SetRewardInfo(defaultReward);
                rewardDialog.ShowRewardInfo();
            }
            else
            {
                entryController.ShowConfirmDialog("数据重置成功！");
            }
        }
        // False here means the cloud call itself refused the code.
        return isOK;
    }

    private void TipMsg(string msg)
    {
        // Clears the typed code, so each attempt needs the code entered again.
        inputLabel.value = string.Empty;
        tipLabel.text = msg;
        // The tip label is turned on here and is never hidden again in this class.
        tipLabel.gameObject.SetActive(true);
    }
}
