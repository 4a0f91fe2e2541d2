// Stand-in for the Umeng analytics SDK (namespace Umeng): calls are accepted and nothing is recorded.
namespace Umeng
{
    public class Analytics
    {
        public static void SetLogEnabled(bool v)
        {
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
        }
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level)
        {
        }

        public static void FinishLevel(string level)
        {
        }

        public static void FailLevel(string level)
        {
        }

        public static void SetUserLevel(int level)
        {
        }

        public static void Pay(double cash, int source, double coin)
        {
        }
    }
}
