// Stand-in for the channel's exchange-code server: the codes and their rewards come from ExchangeCodes.txt;
// each code is answered once, in the form the game's AtomAppUtil parses ("result#goods:amount#goods:amount...").
using System.Collections.Generic;
using System.IO;

namespace Servers
{
    public static class ExchangeServer
    {
        // Result numbers as the game's ExchangeResults reads them.
        public const string Success = "0";
        public const string Fail = "1";
        public const string TimeError = "2";
        public const string OtherError = "3";

        private static readonly HashSet<string> used = new HashSet<string>();

        /// <summary>Success with the rewards the first time; Fail for a used code; OtherError for an unknown one.</summary>
        public static string Answer(string code)
        {
            string rewards = Rewards(code);
            if (rewards == null)
            {
                return OtherError;
            }
            lock (used)
            {
                return used.Add(code) ? Success + "#" + rewards : Fail;
            }
        }

        private static string Rewards(string code)
        {
            foreach (string line in File.ReadAllLines(StandInServers.DataFile("ExchangeCodes.txt")))
            {
                string[] parts = line.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2 && !parts[0].StartsWith("#") && parts[0] == code)
                {
                    return parts[1];
                }
            }
            return null;
        }
    }
}
