// Stand-in for the Facebook SDK (Facebook.Unity): Init completes at once and calls are
// recorded in FB.Calls (and logged), nothing is sent.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static readonly List<string> Calls = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate _onInitComplete = null)
        {
            Record("Init");
            IsInitialized = true;
            _onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Record("ActivateApp");
        }

        static void Record(string _call)
        {
            Calls.Add(_call);
            UnityEngine.Debug.Log("Facebook stand-in: " + _call);
        }
    }
}
