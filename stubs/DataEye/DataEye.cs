// Stand-in for the DataEye analytics SDK (global DC* classes): nothing is recorded; the config update calls back by object name.
using UnityEngine;

public class DCAgent
{
    private static DCAgent instance = new DCAgent();

    public static void setDebugMode(bool mode)
    {
    }

    public static DCAgent getInstance()
    {
        return instance;
    }

    public void initWithAppIdAndChannelId(string appId, string channelId)
    {
    }

    public static void onKillProcessOrExit()
    {
    }
}

public class DCAccount
{
    // The device account id the SDK would report (stand-in setting).
    public static string AccountId = "00000000000000000000000000000000";

    public static string getAccountId()
    {
        return AccountId;
    }

    public static void setLevel(int level)
    {
    }

    public static void addTag(string tag, string subTag)
    {
    }
}

public class DCConfigParams
{
    private static string objectName;
    private static string methodName;

    public static void setUpdateCallBack(string gameObjectName, string funcName)
    {
        objectName = gameObjectName;
        methodName = funcName;
    }

    // The SDK answers on a later frame through UnitySendMessage(object, method, "").
    public static void update()
    {
        string target = objectName;
        string method = methodName;
        if (target == null || method == null) return;
        Engine.Post(delegate
        {
            GameObject go = GameObject.Find(target);
            if (go != null) go.SendMessage(method, "");
        });
    }

    public static string getParameterString(string key, string defaultValue)
    {
        // Always gives the default here, so no value set on the server ever reaches the game,
        // whereas the SDK returns a parameter's fetched value once update has brought one in.
        return defaultValue;
    }
}

public class DCEvent
{
    public static void onEvent(string eventId, string label)
    {
    }
}

public class DCLevels
{
    public static void begin(string levelId)
    {
    }

    public static void complete(string levelId)
    {
    }

    public static void fail(string levelId, string failPoint)
    {
    }
}

public class DCCoin
{
    public static void gain(string reason, string coinType, long gain, long total)
    {
    }

    public static void lost(string reason, string coinType, long lost, long total)
    {
    }
}

public class DCVirtualCurrency
{
    public static void paymentSuccess(string orderId, string iapId, double currencyAmount, string currencyType, string paymentType)
    {
    }
}
