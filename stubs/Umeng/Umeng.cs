// Stand-in for the Umeng analytics SDK: keeps each event as a readable line in Analytics.Events
// and prints it to stderr when logging is on.
using System.Collections.Generic;

namespace Umeng
{
    public class Analytics
    {
        public static List<string> Events = new List<string>();
        static bool logEnabled;

        /// <summary>
        /// Only records the call here; the real SDK starts its analytics session with this key and
        /// channel.
        /// </summary>
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Record("Start appKey=" + appKey + " channel=" + channelId);
        }

        public static void SetLogEnabled(bool value) { logEnabled = value; }

        protected static void Record(string e)
        {
            Events.Add(e);
            if (logEnabled) System.Console.Error.WriteLine("Umeng: " + e);
        }
    }

    public class GA : Analytics
    {
        public enum BonusSource { ShowVedioForReview }
        public enum PaySource { GooglePlay }

        public static void StartLevel(string level) { Record("StartLevel " + level); }
        public static void FinishLevel(string level) { Record("FinishLevel " + level); }

        public static void Bonus(string item, int amount, double price, BonusSource source)
        {
            Record("Bonus item=" + item + " amount=" + amount + " price=" + price + " source=" + source);
        }

        public static void Buy(string item, int amount, double price)
        {
            Record("Buy item=" + item + " amount=" + amount + " price=" + price);
        }

        public static void Pay(double cash, PaySource source, double coin)
        {
            Record("Pay cash=" + cash + " source=" + source + " coin=" + coin);
        }
    }
}
