// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): calls are recorded in GameAnalytics.Calls (and logged),
// nothing is sent.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete
    }

    public static class GameAnalytics
    {
        public static readonly List<string> Calls = new List<string>();

        /// <summary>
        /// No settings asset or game keys are read here; GameAnalytics takes its keys from its
        /// settings asset when it initializes.
        /// </summary>
        public static void Initialize()
        {
            Record("Initialize");
        }

        public static void NewProgressionEvent(GAProgressionStatus _status, string _progression01)
        {
            Record(_status + " " + _progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus _status, string _progression01, int _score)
        {
            Record(_status + " " + _progression01 + " " + _score);
        }

        static void Record(string _call)
        {
            Calls.Add(_call);
            UnityEngine.Debug.Log("GameAnalytics stand-in: " + _call);
        }
    }
}
