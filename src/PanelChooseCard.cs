/*
 * Runs a card-draw panel. After EnterShow the player picks one card, which gets a reward from a
 * random ChooseCardData, while the other cards get the remaining rewards in random order. One
 * second later the rest are revealed, the background becomes closable, and a purchase offer
 * appears in one of three skins chosen by a cloud setting. OK starts a fixed payment, and both OK
 * and close fire their callbacks and hide the panel. A successful payment, reported through
 * AtomAppUtil's OnPayStateChanged event, opens the other cards and grants goods for that pay ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelChooseCard : MonoBehaviour
{
    #region Delegate
    /// <summary>
    /// Parameterless callback type for the owner; PanelBattleWin sets both fields below before
    /// calling EnterShow.
    /// </summary>
    public delegate void BtnDelegate();

    /// <summary>
    /// Invoked after TryPay from the OK handler; a null value is allowed and skipped.
    /// </summary>
    public BtnDelegate OnOkClicked;
    public BtnDelegate OnCloseClicked;
    #endregion

    #region Field
    // 皮肤
    [Tooltip("所有海报皮肤根节点")]
    public GameObject goItemSkinNormal;
    public GameObject goItemSkinCommercial;
    public GameObject goItemSkinMislead;

    // 按钮
    [Tooltip("所有确定按钮")]
    public GameObject goOkNormal;
    public GameObject goOkCommercial;
    public GameObject goOkMislead;

    // 按钮
    [Tooltip("所有关闭按钮")]
    public GameObject goCloseNormal;
    public GameObject goCloseCommercial;
    public GameObject goCloseMislead;

    // 按钮
    [Tooltip("引导手指")]
    public GameObject goFingerNormal;
    public GameObject goFingerCommercial;
    public GameObject goFingerMislead;

    // background close
    [Tooltip("抽卡后底图退出响应区域")]
    public GameObject goBgClose;

    // 抽卡提示
    [Tooltip("抽卡提示")]
    public GameObject goChooseCardTip;

    // 需要VIP提示
    [Tooltip("需成为月卡用户提示")]
    public GameObject goChooseErrorTip;

    // 卡片
    [Tooltip("所有卡片")]
    public List<ChooseCardItem> cardItems = new List<ChooseCardItem>();

    // 支付相关
    PayChecker payChecker = new PayChecker();
    #endregion

    #region Property
    /// <summary>
    /// The card drawn since the last EnterShow; it is null until a card is picked, and once set,
    /// further card clicks are ignored.
    /// </summary>
    ChooseCardItem ItemSelected
    {
        get;
        set;
    }

    /// <summary>
    /// Close button of the skin picked by ShowPayContent, kept so the delayed timer callback can
    /// show it.
    /// </summary>
    GameObject CurrentGoClose
    {
        get;
        set;
    }
    #endregion

    #region UnityCallback
    // Use this for initialization
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Btn
        if (goOkNormal != null)
        {
            // onClick is assigned, not added to, so these handlers replace any earlier ones;
            // missing buttons are skipped.
            UIEventListener.Get(goOkNormal).onClick = OnOk;
        }
        if (goOkCommercial != null)
        {
            UIEventListener.Get(goOkCommercial).onClick = OnOk;
        }
        if (goOkMislead != null)
        {
            UIEventListener.Get(goOkMislead).onClick = OnOk;
        }

        if (goCloseNormal != null)
        {
            UIEventListener.Get(goCloseNormal).onClick = OnClose;
        }
        if (goCloseCommercial != null)
        {
            UIEventListener.Get(goCloseCommercial).onClick = OnClose;
        }
        if (goCloseMislead != null)
        {
            UIEventListener.Get(goCloseMislead).onClick = OnClose;
        }
        if (goBgClose != null)
        {
            UIEventListener.Get(goBgClose).onClick = OnClose;
        }

        // Every card shares one handler, which reads the ChooseCardItem from the clicked object.
        foreach (ChooseCardItem item in cardItems)
        {
            UIEventListener.Get(item.gameObject).onClick = OnCardItemClicked;
        }

        // Pay
        AtomAppUtil.Instance.OnPayStateChanged += OnPayStateChanged;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Removes the pay subscription added in Start, so the singleton event no longer calls into
    /// this panel after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        // Pay
        AtomAppUtil.Instance.OnPayStateChanged -= OnPayStateChanged;
    }
    #endregion

    #region Method
    /// <summary>
    /// Resets the panel for a new draw: pay skins hidden, selection cleared so a card can be
    /// picked, draw tip shown and error tip hidden.
    /// </summary>
    public void EnterShow()
    {
        Debug.Log("显示抽卡+");

        HidePayContent();

        ItemSelected = null;

        goChooseCardTip.SetActive(true);
        goChooseErrorTip.SetActive(false);

        // The background close area stays inert until OnTriggerDone, so a tap on the background
        // cannot close the panel before a card has been drawn and revealed.
        goBgClose.GetComponent<Collider>().enabled = false;

        gameObject.SetActive(true);

        Debug.Log("显示抽卡-");
    }

    private void HidePayContent()
    {
        goItemSkinNormal.SetActive(false);
        goItemSkinCommercial.SetActive(false);
        goItemSkinMislead.SetActive(false);
    }

    private void ShowPayContent()
    {
        // The cloud value PayID8_OneKeyReward_Skin picks the skin: 10, 11 or 12 select the
        // commercial set, 20 selects the mislead set, and anything else selects the normal set.
        CloudTriggerData data = CloudUtil.instance.GetDefaultTriggerData();

        GameObject goItemSkin = null;
        GameObject goOk = null;
        GameObject goClose = null;
        GameObject goFinger = null;

        string okText = "购买";
        string text = string.Empty;

        switch(data.PayID8_OneKeyReward_Skin)
        {
            case 11:
            case 12:
            case 10:
                {
                    goItemSkin = goItemSkinCommercial;
                    goOk = goOkCommercial;
                    goClose = goCloseCommercial;
                    goFinger = goFingerCommercial;

                    okText = "确定";
                    text = data.BtnTextCommercial;
                }
                break;
            case 20:
                {
                    goItemSkin = goItemSkinMislead;
                    goOk = goOkMislead;
                    goClose = goCloseMislead;
                    goFinger = goFingerMislead;

                    okText = "我要抢";
                    text = data.BtnTextMislead;
                }
                break;
            default:
                {
                    goItemSkin = goItemSkinNormal;
                    goOk = goOkNormal;
                    goClose = goCloseNormal;
                    goFinger = goFingerNormal;

                    okText = "购买";
                    text = data.BtnTextNormal;
                }
                break;
        }

        // 皮肤
        if(goItemSkinNormal != null)
        {
            // All skin roots are hidden first, and then only the chosen one is shown.
            goItemSkinNormal.SetActive(false);
        }
        if(goItemSkinCommercial != null)
        {
            goItemSkinCommercial.SetActive(false);
        }
        if(goItemSkinMislead != null)
        {
            goItemSkinMislead.SetActive(false);
        }
        if(goItemSkin != null)
        {
            goItemSkin.SetActive(true);
        }

        // The OK label uses the cloud button text when it is non-empty, and otherwise the skin's
        // default text.
        if (goOk != null)
        {
            // ok文字
            UILabel okLabel = goOk.GetComponentInChildren<UILabel>();
            if (okLabel != null)
            {
                if (text.IsEmptyString())
                {
                    okLabel.text = okText;
                }
                else
                {
                    okLabel.text = text;
                }
            }
        }

        // 不同皮肤处理不同资源初始状态
        if (goClose != null)
        {
            // Skin 12 or 20 hides the close button and shows it after 2 seconds through
            // OnCloseTimerDone; 10, 11 and any other value show it at once.
            switch (data.PayID8_OneKeyReward_Skin)
            {
                case 12:
                case 20: // 晚两秒出现游离关闭
                    {
                        goClose.SetActive(false);

                        TriggerTimer timer = gameObject.AddTimer(2.0f);
                        timer.OnTriggerDone = OnCloseTimerDone;
                        timer.RunTrigger();
                    }
                    break;
                case 11:
                case 10: // 直接出现游离关闭
                default:
                    {
                        goClose.SetActive(true);
                    }
                    break;
            }
        }

        // Assigned right after the timer starts; the callback fires two seconds later, so it reads
        // this button.
        CurrentGoClose = goClose;

        if(goFinger != null)
        {
            // The guide finger shows for skins 11, 12 and 20 and stays hidden for 10 and any other
            // value. For example, skin 12 gives commercial assets, a delayed close button and a
            // finger, while skin 10 gives an immediate close button and no finger.
            switch (data.PayID8_OneKeyReward_Skin)
            {
                case 11:
                case 12:
                case 20:
                    {
                        goFinger.SetActive(true);
                    }
                    break;
                case 10:
                default:
                    {
                        goFinger.SetActive(false);
                    }
                    break;
            }
        }
    }

    void TryPay()
    {
        // 是否正在支付
        if (AtomAppUtil.Instance.IsPaying)
        {
            return;
        }

        string oneKeyRewardPayID = "2008";

        // 保存立即上传
        payChecker.SavePayID(oneKeyRewardPayID);
        // The pay ID is saved before the pay call, so OnPayStateChanged can match the result
        // against it.
        AtomAppUtil.Instance.CallPay(oneKeyRewardPayID);
    }
    #endregion

    #region CallBack
    private void OnCloseTimerDone(GameObject goPrefab, GameObject go)
    {
        // Shows the close button captured by ShowPayContent when its 2-second delay ends.
        CurrentGoClose.SetActive(true);
    }

    private void OnOk(GameObject go)
    {
        // The callback and the hiding below run right after the payment request, without waiting
        // for its result; the outcome arrives later in OnPayStateChanged.
        TryPay();

        if(OnOkClicked != null)
        {
            OnOkClicked();
        }

        gameObject.SetActive(false);
        Debug.Log("一键购买确定");
    }
    
    private void OnClose(GameObject go)
    {
        if(OnCloseClicked != null)
        {
            OnCloseClicked();
        }

        gameObject.SetActive(false);
        Debug.Log("一键购买取消");
    }

    private void OnCardItemClicked(GameObject goCardItem)
    {
        // Only one draw is allowed per EnterShow: once a card is selected, further taps do
        // nothing.
        if(ItemSelected != null)
        {
            return;
        }

        ChooseCardItem cardCon = goCardItem.GetComponent<ChooseCardItem>();
        if(cardCon.IsVip)
        {
            // A VIP card needs remaining month-card days. Without them, the error tip and poster
            // set run and the method returns without selecting, so another card can still be
            // picked.
            if (DataCenter.instance.PlayerArchive.RoleMonthCardData.MonthDayLeft() > 0)
            {
                Debug.Log("选中VIP卡片！");
            }
            else 
            {
                goChooseErrorTip.SetActive(true);
                GlobalPosterUtils.Instance.RunPosterSet(SmartPosterSetIDs.S7_FlipCard_Enter, true);
                return;
            }
        }

        // One random ChooseCardData supplies every reward for this draw.
        ChooseCardData cardData = DataCenter.instance.GetRandomChooseCardData();
        // VIP pick: the chosen card gets the VIP reward, and every other card shares the draw
        // reward plus six fill rewards, seven in all, so the counts match when there are eight
        // cards.
        if(cardCon.IsVip)
        {
            // VIP 卡片
            cardCon.CardData = new RewardData();
            cardCon.CardData.CreateData(cardData.VipPropID, cardData.VipAmount);
            cardCon.Refresh();

            List<ChooseCardItem> normalCards = new List<ChooseCardItem>();
            foreach (ChooseCardItem item in cardItems)
            {
                if(cardCon == item)
                {
                    // 选中的ignore
                }
                else
                {
                    normalCards.Add(item);
                }
            }

            List<RewardData> normalCardRewards = new List<RewardData>();
            RewardData normalReward = new RewardData();

            normalReward.CreateData(cardData.DrawPropID, cardData.DrawAmount);
            normalCardRewards.Add(normalReward);
            normalReward = new RewardData();

            normalReward.CreateData(cardData.FillPropID1, cardData.FillAmount1);
            normalCardRewards.Add(normalReward);
            normalReward = new RewardData();

            normalReward.CreateData(cardData.FillPropID2, cardData.FillAmount2);
            normalCardRewards.Add(normalReward);
            normalReward = new RewardData();

            normalReward.CreateData(cardData.FillPropID3, cardData.FillAmount3);
            normalCardRewards.Add(normalReward);
            normalReward = new RewardData();

            normalReward.CreateData(cardData.FillPropID4, cardData.FillAmount4);
            normalCardRewards.Add(normalReward);
            normalReward = new RewardData();

            normalReward.CreateData(cardData.FillPropID5, cardData.FillAmount5);
            normalCardRewards.Add(normalReward);
            normalReward = new RewardData();

            normalReward.CreateData(cardData.FillPropID6, cardData.FillAmount6);
            normalCardRewards.Add(normalReward);
            RefreshOtherItems(normalCardRewards, normalCards);
        }
        else
        {
            // Normal pick: the chosen card gets the draw reward, the VIP card gets the non-VIP
            // reward, and the six fill rewards go to the remaining cards, which again matches with
            // eight cards including one VIP.
            cardCon.CardData = new RewardData();
            cardCon.CardData.CreateData(cardData.DrawPropID, cardData.DrawAmount);
            cardCon.Refresh();

            // 其他
            ChooseCardItem vipItem = null;
            List<ChooseCardItem> normalItems = new List<ChooseCardItem>();
            foreach (ChooseCardItem item in cardItems)
            {
                if(item.IsVip)
                {
                    vipItem = item;
                    continue;
                }

                if(item != cardCon)
                {
                    normalItems.Add(item);
                }
            }

            vipItem.CardData = new RewardData();
            vipItem.CardData.CreateData(cardData.NoVipPropID, cardData.NoVipAmount);
            vipItem.Refresh();

            List<RewardData> normalCardRewards = new List<RewardData>();
            RewardData normalReward = new RewardData();

            normalReward.CreateData(cardData.FillPropID1, cardData.FillAmount1);
            normalCardRewards.Add(normalReward);
            normalReward = new RewardData();

            normalReward.CreateData(cardData.FillPropID2, cardData.FillAmount2);
            normalCardRewards.Add(normalReward);
            normalReward = new RewardData();

            normalReward.CreateData(cardData.FillPropID3, cardData.FillAmount3);
            normalCardRewards.Add(normalReward);
            normalReward = new RewardData();

            normalReward.CreateData(cardData.FillPropID4, cardData.FillAmount4);
            normalCardRewards.Add(normalReward);
            normalReward = new RewardData();

            normalReward.CreateData(cardData.FillPropID5, cardData.FillAmount5);
            normalCardRewards.Add(normalReward);
            normalReward = new RewardData();

            normalReward.CreateData(cardData.FillPropID6, cardData.FillAmount6);
            normalCardRewards.Add(normalReward);
            RefreshOtherItems(normalCardRewards, normalItems);
        }

        // 选中卡片效果
        ItemSelected = cardCon;
        // The picked card opens now; the others open when the 1-second timer calls OnTriggerDone.
        ItemSelected.OpenDraw();

        TriggerTimer timer = gameObject.AddTimer(1.0f);
        timer.OnTriggerDone = OnTriggerDone;
        timer.RunTrigger();
    }

    /// <summary>
    /// Returns false and changes no card when the reward count differs from the card count.
    /// </summary>
    private bool RefreshOtherItems(List<RewardData> rewardDatas, List<ChooseCardItem> otherItems)
    {
        List<RewardData> randomRewardData = new List<RewardData>();

        foreach(RewardData rewardData in rewardDatas)
        {
            // Inserting each reward at a random index from 0 to the current count yields a random
            // order; for example, with rewards A then B, B lands either before or after A.
            int pos = Random.Range(0, randomRewardData.Count + 1);
            randomRewardData.Insert(pos, rewardData);
        }

        if (otherItems.Count != randomRewardData.Count)
        {
            Debug.Log("卡片数量和奖品数量不匹配错误！" + otherItems.Count + "/" + randomRewardData.Count);
            return false;
        }

        for (int i = 0; i < otherItems.Count; i++)
        {
            otherItems[i].CardData = randomRewardData[i];
            otherItems[i].Refresh();
        }
        return true;
    }

    /// <summary>
    /// The background collider is enabled only after the other cards are revealed, and
    /// ShowPayContent then chooses the offer's skin.
    /// </summary>
    private void OnTriggerDone(GameObject goPrefab, GameObject go)
    {
        // 其他掀开
        foreach (ChooseCardItem item in cardItems)
        {
            if (ItemSelected != item)
            {
                item.OpenShow();
            }
        }

        goChooseCardTip.SetActive(false);
        goBgClose.GetComponent<Collider>().enabled = true;

        //买东西按钮给出来
        ShowPayContent();
    }

    void OnPayStateChanged(string payID, PayStates state)
    {
        // 获取商品ID
        if (!payChecker.MatchPayIDAndSuc(payID, state))
        {
            // Events for other pay IDs, or states that MatchPayIDAndSuc rejects, are ignored.
            return;
        }

        // The pay record supplies the name used in the analytics event.
        PayData data = DataCenter.instance.GetPayData(payID);

        // 统计战斗中购买金额
        AnalyseUtil.CountEventPack1("抽卡-" + data.Name + "购买成功次数");

        BattleUIController.instance.ShowConfirmDialog(string.Empty, "恭喜！道具获取成功！");

        foreach (ChooseCardItem item in cardItems)
        {
            if (ItemSelected != item)
            {
                // Calls OpenDraw on every card except the selected one, which already received it
                // in the click handler.
                item.OpenDraw();
            }
        }

        // 增加道具
        DataCenter.instance.AddGoodsByPayID(payID, GoodsReasons.CostCashBuyPoster);

        // 记录海报支付历史
        SmartPosterItem.UpdatePayHistory(payID);
    }
    #endregion
} //~ end of file
