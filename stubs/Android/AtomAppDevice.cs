// Stand-in for the channel SDK's Java class com.atom.utils.atomapp.AtomAppUtil on the device: answers from the
// plain values in Phone, takes billing (answering unpaid) and exchange codes (asking the stand-in exchange server),
// and calls the game back through UnityPlayer.UnitySendMessage as the phone does.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Android
{
    public static class AtomAppDevice
    {
        /// <summary>
        /// Billing answers unpaid (a failed pay) unless this is true. Only a test's own call may set it;
        /// no start or setting does.
        /// </summary>
        public static bool AnswerPaid = false;

        /// <summary>The object the SDK sends its results to (the one carrying the game's AtomAppUtil).</summary>
        public static string CallbackObject = "AnalyseCenter";

        public static int SwitchPayType;
        private static int tradeCount;
        private static readonly HttpClient direct = new HttpClient(new HttpClientHandler { UseProxy = false });

        public static string CallGetChannelId(Activity activity) { return Phone.ChannelId; }
        public static string CallGetVersionName(Activity activity) { return Phone.VersionName; }
        public static int CallGetVersionCode(Activity activity) { return Phone.VersionCode; }
        public static string CallGetOperatorType(Activity activity) { return Phone.OperatorType; }
        public static string CallGetSDKIDs(Activity activity) { return Phone.SdkIds; }
        public static string CallGetSDKID(Activity activity) { return Phone.SdkId; }
        public static string CallGetSDKID3rd(Activity activity) { return Phone.SdkId3rd; }
        public static bool CallGetSupport3rdPay(Activity activity) { return Phone.Support3rdPay; }
        public static bool CallGetIsChannelSP(Activity activity) { return Phone.IsChannelSP; }
        public static bool CallGetSupportAbout(Activity activity) { return Phone.SupportAbout; }
        public static bool CallGetSupport10Penny(Activity activity) { return Phone.Support10Penny; }
        public static bool CallGetSupportMoreGame(Activity activity) { return Phone.SupportMoreGame; }
        public static int CallGetExitType(Activity activity) { return Phone.ExitType; }

        public static void CallSaveSwitchPayType(Activity activity, int payType)
        {
            SwitchPayType = payType;
        }

        /// <summary>Answers "payID:state:is3rd:tradeID" to ChangeStatePay: state 1 (failed) unless AnswerPaid.</summary>
        public static string CallPay(Activity activity, string id, string backendId, int price, string name, string desc, bool is3rd)
        {
            string state = AnswerPaid ? "0" : "1";
            string tradeId = "T" + (++tradeCount);
            UnityPlayer.UnitySendMessage(CallbackObject, "ChangeStatePay", id + ":" + state + ":" + (is3rd ? "1" : "0") + ":" + tradeId);
            return "CallPay " + id + " " + backendId + " price=" + price + (AnswerPaid ? " paid" : " unpaid");
        }

        public static void CallVerifyExchangeCode(Activity activity, string code)
        {
            // Counted like a WWW request, so Engine.RunUntil waits for the answer.
            Interlocked.Increment(ref Engine.pendingRequests);
            Task.Run(async () =>
            {
                string answer;
                try
                {
                    answer = await direct.GetStringAsync(Servers.StandInServers.ExchangeUrl + Uri.EscapeDataString(code));
                }
                catch (Exception e)
                {
                    Debug.Log("exchange server not reached: " + e.Message);
                    answer = Servers.ExchangeServer.TimeError;
                }
                Engine.Post(() => Interlocked.Decrement(ref Engine.pendingRequests));
                UnityPlayer.UnitySendMessage(CallbackObject, "ChangeStateVerifyExchangeCode", answer);
            });
        }

        public static void CallShowAd(Activity activity, int adType)
        {
            Debug.Log("device: no ad to show (type " + adType + ")");
        }

        public static void CallMoreGame(Activity activity)
        {
            Debug.Log("device: no more-games page");
        }

        public static void CallExit(Activity activity)
        {
            UnityPlayer.UnitySendMessage(CallbackObject, "ChangeStateExit", "0");
        }
    }
}
