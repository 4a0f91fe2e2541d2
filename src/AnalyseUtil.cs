/*
 * Wraps two analytics SDKs, the Umeng classes and the DC classes, behind static reporting calls,
 * and loads cloud parameters. On Start the component starts both SDKs once per process, guarded by
 * a static flag. UpdateParams then requests parameters from DCConfigParams and from
 * GlobalHttpUtil. Their callbacks, ChangeParamsDone and OnCloudReqDone, store Trigger and Redeem
 * strings through CloudUtil, and the game's own cloud data takes precedence over the DC Trigger
 * value. Every static reporting method returns early while DataCenter.DemoMode is set, so nothing
 * is sent or archived in demo mode.
 */
using UnityEngine;



public class AnalyseUtil : MonoBehaviour {

    /// <summary>
    /// Cached by the instance getter on first access and not cleared here, so it can refer to a
    /// destroyed component after a scene change.
    /// </summary>
    private static AnalyseUtil _instance = null;

    /// <summary>
    /// 云参数改变后
    /// </summary>
    public delegate void AnalyseChangeDelegate();
    /// <summary>
    /// Listeners are invoked by ChangeAnalyes at the end of each UpdateParams call, which runs
    /// right after the parameter requests are started rather than from their completion callbacks.
    /// </summary>
    public AnalyseChangeDelegate OnAnalyseChanged;

	public static AnalyseUtil instance
	{
		get
		{
			// Lazy scene lookup; returns null when no AnalyseUtil exists in the loaded scene, and
			// callers must cope with that.
			if (_instance == null)
			{
				_instance = FindObjectOfType<AnalyseUtil>();
			}
			return _instance;
		}        
    }

    /// <summary>
    /// Static, so it survives scene reloads: a later instance's Start skips SDK start-up and only
    /// refreshes parameters.
    /// </summary>
    private static bool loaded = false;    
    private string accountID = string.Empty;

    public const string rateURL = "http://store.oppomobile.com/product/0010/053/217_8.html?from=1152_2";
        
    public string AccountID
    {
        get { return accountID; }
        set { accountID = value; }
    }

    void Start()
    {
        LoadAnalyse();
    }

    void Update()
    {
    }

    /// <summary>
    /// 加载统计分析
    /// </summary>
    private void LoadAnalyse()
    {
        // The second and later calls in the same process only re-request cloud parameters, so the
        // SDKs are started at most once.
        if (loaded)
        {
            UpdateParams();
            return;
        }
        // Set before the SDK calls, so a failure during start-up is not retried by a later
        // instance.
        loaded = true;
        Umeng.Analytics.SetLogEnabled(false);
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", DataCenter.channelID);

        DCAgent.setDebugMode(false);
        // App KEY分配给应用市场的应用的
        // 传入对应的推荐渠道号，用于和应用市场结成推广联盟，使用默认渠道时，推广分成无效
        DCAgent.getInstance().initWithAppIdAndChannelId("YOUR_DATAEYE_APP_ID", DataCenter.channelID);
        UpdateParams();
    }

    private void UpdateParams() {
        Debug.Log("更新云参数+");
        // Registers a target object and method by name, which the DC config service calls when its
        // update finishes; it must be set before update() is requested.
        DCConfigParams.setUpdateCallBack("AnalyseCenter", "ChangeParamsDone");
        DCConfigParams.update();
        Debug.Log("更新云参数-");

        //检查用户id
        AccountID = DCAccount.getAccountId();
        Debug.Log("初始化自身云参数+");
        // Assigning replaces any earlier handler, so only this class receives the finished cloud
        // request.
        GlobalHttpUtil.Instance.OnReqDone = OnCloudReqDone;
        GlobalHttpUtil.Instance.UpdateCloudParam();
        Debug.Log("初始化自身云参数-");
        // Fires immediately, before either request has necessarily completed.
        ChangeAnalyes();
    }

    public void OnCloudReqDone(WWW reqData) {
        // Data is saved only when GlobalHttpUtil reports that it actually got cloud data;
        // otherwise ChangeParamsDone falls back to the DC Trigger value.
        if (!GlobalHttpUtil.Instance.IsGotCloud) return;
        CloudUtil.instance.SaveTrigger(reqData.text);   
    }

    public void ChangeParamsDone()
    {
        Debug.Log("云参数更新完成！");
        // Trigger from the game's own cloud wins; the DC value is used only when that data was not
        // received.
        if (GlobalHttpUtil.Instance.IsGotCloud) {
            Debug.Log("已收到自身云数据，跳过Dataeye数据！");
        }
        else {
            string triggerStr = DCConfigParams.getParameterString("Trigger", string.Empty);
            CloudUtil.instance.SaveTrigger(triggerStr);
        }
        // Redeem always comes from the DC parameters, whatever the other source returned; a
        // missing key yields an empty string.
        string redeemStr = DCConfigParams.getParameterString("Redeem", string.Empty);
        CloudUtil.instance.SaveRedeem(redeemStr);
    }

    private void ChangeAnalyes()
    {
        if (OnAnalyseChanged != null)
        {
            OnAnalyseChanged();
        }
    }

	public static void LevelBegin(string levelID ){
		if(DataCenter.DemoMode){
			return;
		}
		Umeng.GA.StartLevel(levelID);
		DCLevels.begin(levelID);
	}
	
	public static void LevelComplete(string levelID){
		if(DataCenter.DemoMode){
			return;
		}
		Umeng.GA.FinishLevel(levelID);
		DCLevels.complete(levelID);
	}
	
	public static void LevelFail(string levelID, string failPoint ){
		if(DataCenter.DemoMode){
			return;
		}
		Umeng.GA.FailLevel(levelID);
		DCLevels.fail(levelID, failPoint);
	}
	
	public static void SetUserLevel(int userLevel ){
		if(DataCenter.DemoMode){
			return;
		}
		Umeng.GA.SetUserLevel(userLevel);
		DCAccount.setLevel(userLevel);
	}
	
	public static void Pay(string orderId, string iapId, double currencyAmount, string currencyType, string paymentType, int gainCoin){
		if(DataCenter.DemoMode){
			return;
		}
		// Amounts arrive in hundredths and are divided by 100, so 600 is reported as 6.0 to both
		// SDKs.
		Umeng.GA.Pay(currencyAmount / 100d, 21, gainCoin);
		DCVirtualCurrency.paymentSuccess(orderId, iapId, currencyAmount / 100d, currencyType, paymentType);
	}
	public static void AddTag(string tag, string subTag )
    {
        if(DataCenter.DemoMode){
            return;
        }
        DCAccount.addTag(tag,subTag);
    }

    public static void CountEventOnceTutorial(string eventLabel){
        CountEventOnce("新手引导",eventLabel);
    }
    /// <summary>
    /// Reports an event at most once per saved player archive, keyed by "eventId eventLabel". For
    /// example, ("新手引导", "step1") becomes "新手引导 step1". Once that key is stored, later calls return
    /// before reaching DCEvent.
    /// </summary>
    public static void CountEventOnce(string eventId, string eventLabel)
    {
        if (DataCenter.DemoMode)
        {
            return;
        }
        string eventKey = eventId + " " + eventLabel;
        PlayerArchive pArchive = DataCenter.instance.PlayerArchive;
        // The key is added before the event is sent, so a send failure is not retried.
        if (pArchive.HasAnalyseEvent(eventKey)){
            return;
        }
        Debug.Log("统计:" + eventKey);
        pArchive.AddAnalyseEvent(eventKey);
        DCEvent.onEvent(eventId, eventLabel);
    }

    public static void CountEventPassStar(int star, string levelNum)
    {
        CountEvent(star + "星通关", levelNum);
    }
    public static void CountEventExtPay(string channelId,string payId,float price)
    {
        CountEvent("第三方计费购买", channelId + " " + payId + " " + price + " 购买次数");
    }
    public static void CountEventProp(string label)
    {
        CountEvent("道具购买", label);
    }

    public static void CountEventWeapon(string label)
    {
        CountEvent("武器获得", label);
    }

    public static void CountEventSkin(string label)
    {
        CountEvent("皮肤获得", label);
    }

    public static void CountEventLevelUpWeapon(string label)
    {
        CountEvent("武器升级", label);
    }

    public static void CountEventLevelUpEquip(string label)
    {
        CountEvent("装备升级", label);
    }

    public static void CountEventStarUpWeapon(string label)
    {
        CountEvent("武器进阶", label);
    }

    public static void CountEventRevive(string label)
    {
        CountEvent("复活", label);
    }
    public static void CountEventPack1(string label)
    {
        CountEvent("弹窗礼包", label);
    }
    public static void CountEventPack2(string label)
    {
        CountEvent("商店静态礼包", label);
    }
    public static void CountEventPack3(string label)
    {
        CountEvent("文字礼包", label);
    }


    public static void CountEventTask(string label)
    {
        CountEvent("任务", label);
    }

    public static void CountEventDungeon(string label)
    {
        CountEvent("副本挑战", label);
    }

	/// <summary>
	/// Unlike CountEventOnce, this reports on every call with no de-duplication.
	/// </summary>
	public static void CountEvent(string eventId,string label){
		if(DataCenter.DemoMode){
			return;
		}
        Debug.Log("统计:" + eventId + " " + label);
        DCEvent.onEvent(eventId,label);
	}

	
	public static void GainCoin(string reason, long gain, long left ){
		if(DataCenter.DemoMode){
			return;
		}
		DCCoin.gain(reason, "金币", gain, left);
	}
	
	public static void LostCoin(string reason, long lost, long left ){
		if(DataCenter.DemoMode){
			return;
		}
		DCCoin.lost(reason, "金币", lost, left);
	}
	
	public static void GainDiamond(string reason, long gain, long left ){
		if(DataCenter.DemoMode){
			return;
		}
		DCCoin.gain(reason, "钻石", gain, left);
	}
	
	public static void LostDiamond(string reason, long lost, long left ){
		if(DataCenter.DemoMode){
			return;
		}
		DCCoin.lost(reason, "钻石", lost, left);
	}

	public static void Quit(){
		if(DataCenter.DemoMode){
			return;
		}
		DCAgent.onKillProcessOrExit();
	}
	
}
