/*
 * Runs the redeem-code panel: the OK button on RedeemDialog sends the typed code to
 * AtomAppUtil.VerifyExchangeCode, and the reply comes back through the OnExchangeDone event. Each
 * returned reward is handled in one of three ways. A pay-point reward replays that purchase, a
 * reward with the recharge ID adds to the recharge total, and any other reward is granted as goods
 * and shown in RewardDialog. IsExchanging blocks a second request while one is pending. The
 * CloudRedeem methods are a separate path: CloudUtil.DrawRedeem returns its result at once, with
 * no event. Every status or error text goes through TipMsg, which also clears the input field.
 */
using System.Collections.Generic;

using UnityEngine;

public class PanelRedeem : MonoBehaviour
{
    //-----------------------------------------------------
    public const string REDEEM_RECHARG = "2099"; //目前只有这一个非道具类的兑换码奖励

    //-----------------------------------------------------
    public GameObject goDialogPanel;
    /// <summary>
    /// Taken from goDialogPanel in Awake, so goDialogPanel must be assigned before this component
    /// wakes.
    /// </summary>
    private RedeemDialog redeemDialog;
    public RewardDialog rewardDialog;
    /// <summary>
    /// Looked up on this same GameObject and used for confirmation dialogs.
    /// </summary>
    private EntryUIController entryController;

    //-----------------------------------------------------
    public bool IsExchanging { get; set; }    

    //-----------------------------------------------------
    void Awake()
    {
        entryController = GetComponent<EntryUIController>();

        // The dialog's button callbacks are wired here in Awake, which runs before RedeemDialog's
        // Start attaches its click listeners.
        redeemDialog = goDialogPanel.GetComponent<RedeemDialog>();
        redeemDialog.OnCloseBtnClick = OnCloseBtnClick;
        redeemDialog.OnOkBtnClick = OnOkBtnClick;
    }

    //------------------------------------------------
    void Start()
    {
        // OnDestroy removes this handler so the singleton does not keep calling into a destroyed
        // panel.
        AtomAppUtil.Instance.OnExchangeDone += OnExchangeDone;
    }

    //------------------------------------------------
    void Update()
    {
    }
    
    //------------------------------------------------
    void OnDestroy()
    {
        AtomAppUtil.Instance.OnExchangeDone -= OnExchangeDone;
    }

    //------------------------------------------------
    void OnCloseBtnClick(GameObject go)
    {
        goDialogPanel.SetActive(false);
    }

    //------------------------------------------------------
    void OnOkBtnClick(GameObject go)
    {
        // Hides the tip left by the last attempt; TipMsg shows it again with the new message.
        redeemDialog.tipLabel.gameObject.SetActive(false);

        // The V2 path is asynchronous: this call only starts the request, and the result is
        // handled in OnExchangeDone.
        CloudRedeemV2();
    }

    //------------------------------------------------------
    bool CloudRedeemTest()
    {
        // Saves two JSON configuration arrays to CloudUtil (triggers, then redeem entries) and
        // then redeems the typed code with a fixed uid through the synchronous CloudRedeem path.
        CloudUtil.instance.SaveTrigger(@"
[
{""ChannelID"":""ALL"",  
 ""VersionType"":0, 
 ""VersionCode"":0,    
 ""OpCode"":0, 
 ""OneKeyDaily"":0,
 ""OneKeyLevelSelect"":0,
 ""OneKeyPackNewbie"":0, 
 ""OneKeyPackSuper"":0, 
 ""OneKeyPackMonthCard"":0, 
 ""OneKeyPackAK"":0, 
 ""OneKeyPackDragon"":0, 
 ""OneKeyPackSupply"":0, 
 ""OneKeyPackDiamond"":0, 
 ""OneKeyPackCoin"":0,       
 ""ForcePackNewbie"":0, 
 ""ForcePackSuper"":0, 
 ""ForcePackMonthCard"":0, 
 ""ForcePackAK"":0, 
 ""ForcePackDragon"":0, 
 ""ForcePackSupply"":0, 
 ""ForcePackDiamond"":0, 
 ""ForcePackCoin"":0, 
 
 ""FreeDiamond"":0, 
 
 ""PackMonthCard"":0, 
 ""PackAK"":0, 
 ""PackDragon"":0, 
 ""PackSupply"":0, 
 ""PackDiamond"":0, 
 ""PackCoin"":0, 
 ""TextDiamond"":0,  
 ""TextCoin"":0, 
 
 ""BattlePackSupply"":0,
 ""BattleWinPacks"":0,
 ""BattleWinLevels"":0,            
 ""BattleFailPacks"":0,
 ""BattleFailLevels"":0
},

{""ChannelID"":""Test"",  
 ""VersionType"":0, 
 ""VersionCode"":0,    
 ""OpCode"":0, 
 ""OneKeyDaily"":1,
 ""OneKeyLevelSelect"":1,
 ""OneKeyPackNewbie"":1, 
 ""OneKeyPackSuper"":1, 
 ""OneKeyPackMonthCard"":1, 
 ""OneKeyPackAK"":1, 
 ""OneKeyPackDragon"":1, 
 ""OneKeyPackSupply"":1, 
 ""OneKeyPackDiamond"":1, 
 ""OneKeyPackCoin"":1,        
 ""ForcePackNewbie"":0, 
 ""ForcePackSuper"":0, 
 ""ForcePackMonthCard"":0, 
 ""ForcePackAK"":0, 
 ""ForcePackDragon"":0, 
 ""ForcePackSupply"":0, 
 ""ForcePackDiamond"":0, 
 ""ForcePackCoin"":0, 
 
 ""FreeDiamond"":0, 
 
 ""PackMonthCard"":0, 
 ""PackAK"":0, 
 ""PackDragon"":0, 
 ""PackSupply"":0, 
 ""PackDiamond"":0, 
 ""PackCoin"":0, 
 ""TextDiamond"":0,  
 ""TextCoin"":0,
 
 ""BattlePackSupply"":0,
 ""BattleWinPacks"":0,
 ""BattleWinLevels"":0,            
 ""BattleFailPacks"":0,
 ""BattleFailLevels"":0
},

{""ChannelID"":""SP001"",  
 ""VersionType"":0, 
 ""VersionCode"":0,    
 ""OpCode"":0, 
 ""OneKeyDaily"":0,
 ""OneKeyLevelSelect"":0,
 ""OneKeyPackNewbie"":0, 
 ""OneKeyPackSuper"":0, 
 ""OneKeyPackMonthCard"":0, 
 ""OneKeyPackAK"":0, 
 ""OneKeyPackDragon"":0, 
 ""OneKeyPackSupply"":0, 
 ""OneKeyPackDiamond"":0, 
 ""OneKeyPackCoin"":0,       
 ""ForcePackNewbie"":0, 
 ""ForcePackSuper"":0, 
 ""ForcePackMonthCard"":0, 
 ""ForcePackAK"":0, 
 ""ForcePackDragon"":0, 
 ""ForcePackSupply"":0, 
 ""ForcePackDiamond"":0, 
 ""ForcePackCoin"":0, 
 
 ""FreeDiamond"":0, 
 
 ""PackMonthCard"":0, 
 ""PackAK"":0, 
 ""PackDragon"":0, 
 ""PackSupply"":0, 
 ""PackDiamond"":0, 
 ""PackCoin"":0, 
 ""TextDiamond"":0,  
 ""TextCoin"":0,  
 
 ""BattlePackSupply"":0,
 ""BattleWinPacks"":0,
 ""BattleWinLevels"":0,            
 ""BattleFailPacks"":0,
 ""BattleFailLevels"":0
},

{""ChannelID"":""SP002"",  
 ""VersionType"":0, 
 ""VersionCode"":0,    
 ""OpCode"":0, 
 ""OneKeyDaily"":0,
 ""OneKeyLevelSelect"":0,
 ""OneKeyPackNewbie"":0, 
 ""OneKeyPackSuper"":0, 
 ""OneKeyPackMonthCard"":0, 
 ""OneKeyPackAK"":0, 
 ""OneKeyPackDragon"":0, 
 ""OneKeyPackSupply"":0, 
 ""OneKeyPackDiamond"":0, 
 ""OneKeyPackCoin"":0,       
 ""ForcePackNewbie"":0, 
 ""ForcePackSuper"":0, 
 ""ForcePackMonthCard"":0, 
 ""ForcePackAK"":0, 
 ""ForcePackDragon"":0, 
 ""ForcePackSupply"":0, 
 ""ForcePackDiamond"":0, 
 ""ForcePackCoin"":0, 
 
 ""FreeDiamond"":0, 
 
 ""PackMonthCard"":0, 
 ""PackAK"":0, 
 ""PackDragon"":0, 
 ""PackSupply"":0, 
 ""PackDiamond"":0, 
 ""PackCoin"":0, 
 ""TextDiamond"":0,  
 ""TextCoin"":0,
 
 ""BattlePackSupply"":0,
 ""BattleWinPacks"":0,
 ""BattleWinLevels"":0,            
 ""BattleFailPacks"":0,
 ""BattleFailLevels"":0
},

{""ChannelID"":""SP003"",  
 ""VersionType"":0, 
 ""VersionCode"":0,    
 ""OpCode"":0, 
 ""OneKeyDaily"":0,
 ""OneKeyLevelSelect"":0,
 ""OneKeyPackNewbie"":0, 
 ""OneKeyPackSuper"":0, 
 ""OneKeyPackMonthCard"":0, 
 ""OneKeyPackAK"":0, 
 ""OneKeyPackDragon"":0, 
 ""OneKeyPackSupply"":0, 
 ""OneKeyPackDiamond"":0, 
 ""OneKeyPackCoin"":0,    
 ""ForcePackNewbie"":0, 
 ""ForcePackSuper"":0, 
 ""ForcePackMonthCard"":0, 
 ""ForcePackAK"":0, 
 ""ForcePackDragon"":0, 
 ""ForcePackSupply"":0, 
 ""ForcePackDiamond"":0, 
 ""ForcePackCoin"":0, 
 
 ""FreeDiamond"":0, 
 
 ""PackMonthCard"":0, 
 ""PackAK"":0, 
 ""PackDragon"":0, 
 ""PackSupply"":0, 
 ""PackDiamond"":0, 
 ""PackCoin"":0, 
 ""TextDiamond"":0,  
 ""TextCoin"":0, 
 
 ""BattlePackSupply"":0,
 ""BattleWinPacks"":0,
 ""BattleWinLevels"":0,            
 ""BattleFailPacks"":0,
 ""BattleFailLevels"":0
}]");

        CloudUtil.instance.SaveRedeem(
        @"
[
{""ID"":""egame12348"",                
 ""LaunchType"":0, 
 ""LaunchAccount"":""0"",            
 ""VersionType"":0, 
 ""VersionCode"":0,   
 ""StartType"":0, 
 ""StartDate"":0, 
 ""EndType"":0, 
 ""EndDate"":0,               
 ""RewardType"":0, 
 ""Command"":""0"",
 ""Item1"":63001, 
 ""Item1Amount"":10,            
 ""Item2"":63002, 
 ""Item2Amount"":20,           
 ""Item3"":63003, 
 ""Item3Amount"":30,
 ""Item4"":63004, 
 ""Item4Amount"":40,
 ""Item5"":0, 
 ""Item5Amount"":0,
 ""Item6"":0,
 ""Item6Amount"":0
},

{""ID"":""2222222222"",                
 ""LaunchType"":1, 
 ""LaunchAccount"":""00000000000000000000000000000001"",            
 ""VersionType"":0, 
 ""VersionCode"":0,   
 ""StartType"":0, 
 ""StartDate"":0, 
 ""EndType"":0, 
 ""EndDate"":0,               
 ""RewardType"":0, 
 ""Command"":""0"",
 ""Item1"":63001, 
 ""Item1Amount"":10,            
 ""Item2"":63002, 
 ""Item2Amount"":20,           
 ""Item3"":63003, 
 ""Item3Amount"":30,
 ""Item4"":63004, 
 ""Item4Amount"":40,
 ""Item5"":911001, 
 ""Item5Amount"":1,
 ""Item6"":2100101,
 ""Item6Amount"":1
},

{""ID"":""test444444"",                
 ""LaunchType"":1, 
 ""LaunchAccount"":""00000000000000000000000000000001"",            
 ""VersionType"":0, 
 ""VersionCode"":0,   
 ""StartType"":0, 
 ""StartDate"":0, 
 ""EndType"":0, 
 ""EndDate"":0,               
 ""RewardType"":1, 
 ""Command"":""ResetTime"",
 ""Item1"":0, 
 ""Item1Amount"":0,            
 ""Item2"":0, 
 ""Item2Amount"":0,           
 ""Item3"":0, 
 ""Item3Amount"":0,
 ""Item4"":0, 
 ""Item4Amount"":0,
 ""Item5"":0, 
 ""Item5Amount"":0,
 ""Item6"":0,
 ""Item6Amount"":0
}
]");

        string uid = "00000000000000000000000000000001";
		string redeem_code = redeemDialog.inputLabel.value;
		return CloudRedeem(uid, redeem_code);
    }

    //------------------------------------------------------
    bool CloudRedeem()
    {
		string uid = AnalyseUtil.instance.AccountID;
		string redeem_code = redeemDialog.inputLabel.value;

        // An empty account ID or code returns false at once, without calling the cloud and without
        // showing a tip.
        if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(redeem_code))
            return false;

        return CloudRedeem(uid, redeem_code);
    }

    //------------------------------------------------------
    bool CloudRedeem(string uid, string redeemCode)
    {
        string strErrMsg = string.Empty;

        CloudRedeemData cloudRedeemData = null;
        List<RedeemData> lstRedeemDatas = null;
        // DrawRedeem fills the redeem record, its item list and an error message through out
        // parameters, and returns the result right away.
        bool succ = CloudUtil.instance.DrawRedeem(uid, redeemCode, out cloudRedeemData, out lstRedeemDatas, out strErrMsg);

        // Runs on success too, so the input is cleared and strErrMsg is shown whatever it
        // contains.
        TipMsg(strErrMsg);

        if (succ)
        {
            // RewardType 0 shows the item list in the reward dialog; any other value only shows a
            // data-reset confirmation.
            if (cloudRedeemData.RewardType == 0)
            {
                // 领奖信息
                rewardDialog.SetRewardInfo(lstRedeemDatas);
                rewardDialog.ShowRewardInfo();
            }
            else
            {
                entryController.ShowConfirmDialog("数据重置成功！");
            }

            // The panel closes only on success. On failure it stays open with the tip visible.
            goDialogPanel.SetActive(false);
        }

        return succ;
    }

    //------------------------------------------------------
    void CloudRedeemV2()
    {
        // A click while a request is pending is ignored silently.
        if (IsExchanging)
            return;

        // The code must be read before TipMsg below, because TipMsg empties the input field.
        string exchangeCode = redeemDialog.inputLabel.value;
        // An empty input returns without a tip and without setting IsExchanging.
        if (string.IsNullOrEmpty(exchangeCode))
            return;

        IsExchanging = true;
        TipMsg("兑换中，请稍候...");

        AtomAppUtil.Instance.VerifyExchangeCode(exchangeCode);
    }

    //------------------------------------------------------
    void OnExchangeDone(bool exchangeOk, string errorMsg, List<RewardData> rewardDatas)
    {
        // Cleared first so that both success and failure allow a new attempt.
        IsExchanging = false;

        if (exchangeOk)
        {
            //-----
            bool drawRecharg = false; // 领取过充值
            // Only plain goods go in this list, because recharge and pay-point rewards have no
            // item to display.
            List<RewardData> lstVisibleRewardDatas = new List<RewardData>();

            //-----
            for (int i = 0; i < rewardDatas.Count; i++)
            {
                RewardData rd = rewardDatas[i];

                // The pay-point test comes before the recharge-ID test, so a goodsID that passes
                // both is treated as a pay point.
                if (IsPayPointRedeem(rd))
                {
                    //计费点处理
                    drawRecharg = true;
                    string payID = rd.goodsID;
                    PayData payData = DataCenter.instance.GetPayData(payID);
                    // A missing pay record logs an error and grants nothing. drawRecharg is
                    // already true, so the confirmation dialog still appears.
                    if (payData == null)
                    {
                        //log error，属于配置错误或者运营失误
                        Debug.LogError("计费点为空错误！" + payID);
                    }
                    else
                    {
                        // Repeats the whole purchase amount times. For example, amount 3 adds
                        // payData.Price three times, grants the pay goods three times and records
                        // three history entries. An amount of 0 or less does nothing.
                        for (int ii = 0; ii < rd.amount; ii++)
                        {
                            //补充充值
                            DataCenter.instance.AddRecharge(payData.Price);

                            //分发计费商品
                            DataCenter.instance.AddGoodsByPayID(payID, GoodsReasons.CostCashBuyDiamond);

                            //补充活动中的充值历史
                            SmartPosterItem.UpdatePayHistory(payID);
                        }
                    }
                }
                else if (IsRechargeRedeem(rd))
                {
                    //充值
                    drawRecharg = true;
                    // Here the reward amount itself is the value added to the recharge total, with
                    // no pay record involved.
                    DataCenter.instance.AddRecharge(rd.amount);
                }
                else
                {
                    // Plain items are granted with the RedeemReward reason and queued for display.
                    DataCenter.instance.AddGoods(rd.goodsID, rd.amount, GoodsReasons.RedeemReward);
                    lstVisibleRewardDatas.Add(rd);
                }
            }

            // The confirmation dialog and the reward list can both appear when a code mixes
            // recharge and item rewards.
            if (drawRecharg)
            {
                entryController.ShowConfirmDialog("恭喜！奖励领取成功！");
            }

            // A code that only contains recharge rewards shows no reward list, only the
            // confirmation.
            if (lstVisibleRewardDatas.Count > 0)
            {
                rewardDialog.SetRewardInfo(lstVisibleRewardDatas);
                rewardDialog.ShowRewardInfo();
            }

            goDialogPanel.SetActive(false);
        }
        else
        {
            // On failure the panel stays open with the error text, and the input is cleared for a
            // new try.
            TipMsg(errorMsg);
        }
    }
    //------------------------------------------------------
    bool IsRechargeRedeem(RewardData rewardData)
    {
        return rewardData.goodsID == REDEEM_RECHARG;
    }
    //------------------------------------------------------
    bool IsPayPointRedeem(RewardData rewardData)
    {
        // The pay-point test is left to PayData.IsPayPoint, using the goodsID.
        return PayData.IsPayPoint(rewardData.goodsID);
    }
    //------------------------------------------------------
    void TipMsg(string msg)
    {
        // Every message clears the input, including the waiting message shown when a request
        // starts.
        redeemDialog.inputLabel.value = string.Empty;
        redeemDialog.tipLabel.text = msg;
        redeemDialog.tipLabel.gameObject.SetActive(true);
    }

    //------------------------------------------------
    public void ShowDialog()
    {
        // Only shows the panel; the previous tip and input are left as they were.
        goDialogPanel.SetActive(true);
    }
}
