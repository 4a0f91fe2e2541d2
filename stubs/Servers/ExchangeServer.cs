// Stand-in for the channel's exchange-code server: the codes and their rewards come from ExchangeCodes.txt;
// each code is answered once, in the form the game's AtomAppUtil parses ("result#goods:amount#goods:amount...").
// The used codes are kept in a file the server owns (the EXCHANGE_CODES_USED setting, else beside the user's data),
// so a code stays used across runs of the program.
using System;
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

        private static readonly object gate = new object();

        /// <summary>Success with the rewards the first time; Fail for a used code; OtherError for an unknown one.</summary>
        public static string Answer(string code)
        {
            string rewards = Rewards(code);
            if (rewards == null)
            {
                return OtherError;
            }
            lock (gate)
            {
                string file = Path.GetFullPath(Environment.GetEnvironmentVariable("EXCHANGE_CODES_USED")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "exchange-codes-used.txt"));
                if (File.Exists(file) && Array.IndexOf(File.ReadAllLines(file), code) >= 0)
                {
                    return Fail;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.AppendAllLines(file, new[] { code });
                return Success + "#" + rewards;
            }
        }

        private static string Rewards(string code)
        {
            foreach (string line in File.ReadAllLines(StandInServers.DataFile("ExchangeCodes.txt")))
            {
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2 && !parts[0].StartsWith("#") && parts[0] == code)
                {
                    return parts[1];
                }
            }
            return null;
        }
    }
}
