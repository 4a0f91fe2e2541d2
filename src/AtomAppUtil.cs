/*
 * Bridges Unity to an Android helper class for channel details, payments, ads, exit and
 * exchange-code checks. The first component to wake becomes the shared instance. It takes the
 * current Android activity and the helper class, copies screen metrics and channel metadata into
 * DataCenter, and subscribes to CloudUtil trigger updates. Queries call the helper's static
 * methods directly, while actions that involve UI are posted to the Android UI thread with
 * runOnUiThread. The public ChangeState methods take result strings, parse them, and raise
 * OnPayStateChanged or OnExchangeDone, or quit the app.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 渠道包功能工具
/// </summary>
public class AtomAppUtil : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance whose Awake ran; a later instance logs and leaves this unchanged,
    /// and its Awake skips all loading.
    /// </summary>
    private static AtomAppUtil _instance;
    public static AtomAppUtil Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Order matters: LoadActivity must run first because LoadScreenInfo and LoadMetaInfo both call
    /// through unityActivity and payCls.
    /// </summary>
    void Awake()
    {
        if (null != _instance)
        {
            Debug.Log("跳过二次实例化！" + this.GetType().Name);
            return;
        }
        Debug.Log("实例化 " + this.GetType().Name);
        _instance = this;
        LoadActivity();
        LoadScreenInfo();
        LoadMetaInfo();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        Debug.Log("销毁实例 " + this.GetType().Name);
    }

    /// <summary>
    /// Shared Java handles set by LoadActivity; each payCls call below passes unityActivity as its
    /// first argument.
    /// </summary>
    public static AndroidJavaObject unityActivity;
    public static AndroidJavaClass payCls;

    /// <summary>
    /// Reads the static currentActivity field of UnityPlayer and binds the helper class by name; no
    /// other method here can work until both statics are filled.
    /// </summary>
    private void LoadActivity()
    {
        AndroidJavaClass jcPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        unityActivity = jcPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        payCls = new AndroidJavaClass("com.atom.utils.atomapp.AtomAppUtil");
    }

    /// <summary>
    /// Fills DataCenter from DisplayMetrics and getRealSize, then derives the diagonal in inches
    /// from the real pixel size and the DPI of each axis.
    /// </summary>
    private void LoadScreenInfo()
    {
        AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");
        AndroidJavaObject realSize = new AndroidJavaObject("android.graphics.Point");

        AndroidJavaObject windowManager = unityActivity.Call<AndroidJavaObject>("getWindowManager");
        AndroidJavaObject display = windowManager.Call<AndroidJavaObject>("getDefaultDisplay");
        display.Call("getMetrics", metrics);
        display.Call("getRealSize", realSize);

        DataCenter.Density = metrics.Get<float>("density");
        DataCenter.DensityDPI = metrics.Get<int>("densityDpi");
        DataCenter.HeightPixels = metrics.Get<int>("heightPixels");
        DataCenter.WidthPixels = metrics.Get<int>("widthPixels");
        DataCenter.XDPI = metrics.Get<float>("xdpi");
        DataCenter.YDPI = metrics.Get<float>("ydpi");
        DataCenter.RealSizeX = realSize.Get<int>("x");
        DataCenter.RealSizeY = realSize.Get<int>("y");

        // Diagonal = sqrt((x/xdpi)^2 + (y/ydpi)^2); for 1080 x 1920 at 400 dpi on both axes this
        // is sqrt(2.7^2 + 4.8^2) = sqrt(30.33), about 5.51.
        float xsq = Mathf.Pow(DataCenter.RealSizeX / DataCenter.XDPI, 2);
        float ysq = Mathf.Pow(DataCenter.RealSizeY / DataCenter.YDPI, 2);
        DataCenter.ScreenInches = Mathf.Sqrt(xsq + ysq);
    }

    /// <summary>
    /// versionCode and channelID are stored before the trigger hook runs because CloudUtil filters
    /// trigger entries by channel and version.
    /// </summary>
    private void LoadMetaInfo()
    {
        DataCenter.versionCode = GetVersionCode();
        DataCenter.channelID = GetChannelId();
        DataCenter.operatorType = GetOperatorType();
        DataCenter.IsChannelSP = GetIsChannelSP();

        // Subscribing first lets later cloud updates re-save the pay type; the direct call applies
        // the current trigger data, or CloudUtil's default when no entry matches.
        CloudUtil.instance.OnTriggerChanged += OnTriggerChanged;
        OnTriggerChanged();
    }

    /// <summary>
    /// Asks the helper for the channel on every call instead of reading DataCenter.channelID.
    /// </summary>
    public bool IsUnicomChannel()
    {
        return GetChannelId() == "SP002";
    }

    public string GetChannelId()
    {
        return payCls.CallStatic<string>("CallGetChannelId", unityActivity);
    }

    public string GetVersionName()
    {
        return payCls.CallStatic<string>("CallGetVersionName", unityActivity);
    }

    public int GetVersionCode()
    {
        return payCls.CallStatic<int>("CallGetVersionCode", unityActivity);
    }

    public string GetOperatorType()
    {
        return payCls.CallStatic<string>("CallGetOperatorType", unityActivity);
    }

    public void SaveSwitchPayType(SwitchPayTypes payType)
    {
        payCls.CallStatic("CallSaveSwitchPayType", unityActivity, (int)payType);
    }

    /// <summary>
    /// The helper returns IDs joined by '-', so "1-3" gives ["1","3"]; an empty string gives a list
    /// holding one empty entry.
    /// </summary>
    public List<string> GetSDKIDs()
    {
        string payIDsStr = payCls.CallStatic<string>("CallGetSDKIDs", unityActivity);
        string[] splits = payIDsStr.Split('-');
        List<string> payIDs = new List<string>(splits);
        return payIDs;
    }

    public string GetSDKID()
    {
        return payCls.CallStatic<string>("CallGetSDKID", unityActivity);
    }

    /// <summary>
    /// 获取备用计费方式
    /// </summary>
    /// <returns></returns>
    public string GetSDKID3rd()
    {
        return payCls.CallStatic<string>("CallGetSDKID3rd", unityActivity);
    }

    public void CallPay(string payID)
    {
        CallPay(payID, false);
    }

    /// <summary>
    /// A request is refused while IsPaying is set, but only SP channels set it here, so on other
    /// channels repeated taps are not blocked. In demo mode a built success string goes straight to
    /// ChangeStatePay, which also clears IsPaying.
    /// </summary>
    public void CallPay(string payID, bool isPrefer3rdPay)
    {
        if (IsPaying)
        {
            string msg = "正在计费中，请勿频繁点击...";
            Debug.Log(msg);
            return;
        }

        if (DataCenter.IsChannelSP)
        {
            IsPaying = true;
        }
        if (DataCenter.DemoMode)
        {
            ChangeStatePay(payID + ":" + ((int)PayStates.Succ) + ":0:test");
            return;
        }
        CallPayImpl(payID, isPrefer3rdPay);
    }

    /// <summary>
    /// Pay data is looked up on the calling thread. The helper call is posted to the Android UI
    /// thread and its returned string is only logged, so the outcome is handled when ChangeStatePay
    /// receives the result string.
    /// </summary>
    private void CallPayImpl(string payID, bool isPrefer3rdPay)
    {
        PayData paydata = DataCenter.instance.GetPayData(payID, isPrefer3rdPay);
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            string ret = payCls.CallStatic<string>("CallPay", unityActivity, paydata.ID, paydata.BackendID, paydata.Price, paydata.Name, paydata.Desc, isPrefer3rdPay);
            Debug.Log(ret);
        }));
    }

    /// <summary>
    /// Set by CallPay on SP channels and cleared on both exits of ChangeStatePay, including
    /// malformed input.
    /// </summary>
    public bool IsPaying
    {
        get;
        set;
    }

    public delegate void PayChangeDelegate(string payID, PayStates state);
    public PayChangeDelegate OnPayStateChanged;
    /// <summary>
    /// Parses "payID:state:thirdParty:tradeID"; for example "P1:2:0:T9" gives a cancelled,
    /// non-third-party pay with trade ID T9. Fewer than four fields are rejected and extra fields
    /// are ignored. Only a success looks up pay data, reports analytics (skipped in demo mode) and
    /// adds the price to the recharge total. Every parsed result is then passed to
    /// OnPayStateChanged.
    /// </summary>
    public void ChangeStatePay(string msg)
    {
        //String.Empty.Split(':')后数组长度为1
        string[] parts = msg.Split(':');
        if (parts.Length < 4)
        {
            Debug.Log("计费返回参数错误！" + msg);
            IsPaying = false;
            return;
        }
        string payID = parts[0];
        PayStates state = PayStates.Other;
        string str = "计费ID=" + payID + " 支付状态=";
        switch (parts[1])
        {
            case "0":
                str += "支付成功";
                state = PayStates.Succ;
                break;
            case "1":
                str += "支付失败";
                state = PayStates.Fail;
                break;
            case "2":
                str += "支付取消";
                state = PayStates.Cancel;
                break;
            case "3":
                str += "运营商支付";
                state = PayStates.Carrier;
                break;
            default:
                str += "未知支付状态";
                state = PayStates.Other;
                break;
        }
        bool is3rdPay = false;
        // Any value other than "1" counts as not third-party, and this flag selects which pay data
        // variant GetPayData returns.
        if (parts[2] == "1")
        {
            is3rdPay = true;
        }
        string tradeID = parts[3];
        str += tradeID;
        Debug.Log("计费结果:" + str);
        if (state == PayStates.Succ)
        {
            PayData data = DataCenter.instance.GetPayData(payID, is3rdPay);
            if (DataCenter.DemoMode)
            {
                Debug.Log("测试模式跳过计费统计!");
            }
            else
            {
                // Price goes whole to Pay but is divided by 100 for the tag and the third-party
                // event, so 600 becomes "6".
                AnalyseUtil.Pay(tradeID, payID, data.Price, "CNY", "充值", data.Amount1);
                AnalyseUtil.AddTag("付费玩家", "" + data.Price/100f);
                if (is3rdPay)
                {
                    AnalyseUtil.CountEventExtPay(Instance.GetChannelId(), payID, data.Price / 100f);
                }
            }
            DataCenter.instance.AddRecharge(data.Price);
        }
        if (null != OnPayStateChanged)
        {
            OnPayStateChanged(payID, state);
        }

        IsPaying = false;
        Debug.Log("计费流程结束!-");
    }

    public bool GetSupport3rdPay()
    {
        return payCls.CallStatic<bool>("CallGetSupport3rdPay", unityActivity);
    }

    public bool GetIsChannelSP()
    {
        return payCls.CallStatic<bool>("CallGetIsChannelSP", unityActivity);
    }

    public bool GetSupportAbout()
    {
        return payCls.CallStatic<bool>("CallGetSupportAbout", unityActivity);
    }

    public bool GetSupport10Penny()
    {
        return payCls.CallStatic<bool>("CallGetSupport10Penny", unityActivity);
    }

    public bool GetSupportMoreGame()
    {
        return payCls.CallStatic<bool>("CallGetSupportMoreGame", unityActivity);
    }

    public void MoreGame()
    {
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            payCls.CallStatic("CallMoreGame", unityActivity);
        }));
    }

    public void ShowAd(int adType)
    {
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            payCls.CallStatic("CallShowAd", unityActivity, adType);
        }));
    }

    public int GetExitType()
    {
        return payCls.CallStatic<int>("CallGetExitType", unityActivity);
    }

    /// <summary>
    /// Only requests the exit; the app actually quits in ChangeStateExit.
    /// </summary>
    public void Exit()
    {
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            payCls.CallStatic("CallExit", unityActivity);
        }));
    }

    /// <summary>
    /// exitcode is only logged; analytics is told about the quit before Application.Quit runs.
    /// </summary>
    public void ChangeStateExit(string exitcode)
    {
        Debug.Log("ChangeStateExit(" + exitcode + ")");
        AnalyseUtil.Quit();
        Application.Quit();
    }

    public void VerifyExchangeCode(string code)
    {
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            payCls.CallStatic("CallVerifyExchangeCode", unityActivity, code);
        }));
    }

    public ExchangeDelegate OnExchangeDone;
    public delegate void ExchangeDelegate(bool exchangeOk, string errorMsg, List<RewardData> rewardDatas);
    /// <summary>
    /// Content is "result#item:count#item:count..."; index 0 is the result code checked by
    /// IsVerifyExchangeCodeOk, so rewards start at index 1. Empty segments, such as one after a
    /// trailing '#', and entries that RewardData rejects are skipped. OnExchangeDone always
    /// receives a non-null list, which is empty on failure.
    /// </summary>
    public void ChangeStateVerifyExchangeCode(string content)
    {
        List<RewardData> rewardDatas = new List<RewardData>();
        string errorMsg = string.Empty;
        bool exchangeOk = IsVerifyExchangeCodeOk(content, out errorMsg);
        if (exchangeOk)
        {
            //奖品道具1:道具的数量1#道具2:道具的数量2#道具3:道具的数量3#道具4:道具的数量4
            string[] parts = content.Split('#');
            for (int index = 1; index < parts.Length; index++)
            {
                if (string.IsNullOrEmpty(parts[index]))
                {
                    continue;
                }
                RewardData rewardData = new RewardData();
                if (!rewardData.CreateData(parts[index]))
                {
                    continue;
                }
                rewardDatas.Add(rewardData);
            }
        }
        else
        {
            Debug.Log(errorMsg);
        }

        if (null != OnExchangeDone)
        {
            OnExchangeDone(exchangeOk, errorMsg, rewardDatas);
        }
    }

    /// <summary>
    /// The first '#' field must parse as an integer. It is cast to ExchangeResults and only Success
    /// passes. Unknown values fall to default, which appends the raw number to the message, for
    /// example "兑换失败，未知错误！7".
    /// </summary>
    private bool IsVerifyExchangeCodeOk(string content, out string errorMsg)
    {
        string[] parts = content.Split('#');
        if (parts.Length < 1)
        {
            errorMsg = "兑换失败，道具为空！";
            return false;
        }
        string goodsStr = parts[0];
        int goodsRes = -99;
        if (!int.TryParse(goodsStr, out goodsRes))
        {
            errorMsg = "兑换失败，结果为空！";
            return false;
        }
        ExchangeResults verifyResult = (ExchangeResults)goodsRes;
        switch (verifyResult)
        {
            case ExchangeResults.Fail:
                errorMsg = "兑换失败，兑换码已被使用！";
                return false;
            case ExchangeResults.Success:
                break;
            case ExchangeResults.TimeError:
                errorMsg = "兑换失败，超时错误！";
                return false;
            case ExchangeResults.OtherError:
            default:
                errorMsg = "兑换失败，未知错误！" + goodsRes;
                return false;
        }
        errorMsg = string.Empty;
        return true;
    }

    /// <summary>
    /// PayType 0 selects operator billing and any other value selects the other type; the choice is
    /// saved through the helper on startup and on each trigger change.
    /// </summary>
    private void OnTriggerChanged()
    {
        CloudTriggerData triggerData = CloudUtil.instance.GetDefaultTriggerData();
        //使用运营商计费
        if (triggerData.PayType == 0)
        {
            SaveSwitchPayType(SwitchPayTypes.Operator);
        }
        else
        {
            SaveSwitchPayType(SwitchPayTypes.Other);
        }
        Debug.Log("运营商/第三方计费类型 type=" + triggerData.PayType);
    }
}
