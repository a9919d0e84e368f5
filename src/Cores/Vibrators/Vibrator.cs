using System;
using UnityEngine;

namespace Cores.Vibrators
{
    /// <summary>
    /// Vibrates the device through Android's vibrator service.
    /// </summary>
    public static class Vibrator
    {
        /// <summary>
        /// _pattern alternates off and on times in milliseconds; _repeat is the index to repeat
        /// from, or -1 to play it once.
        /// </summary>
        public static void Vibrate(long[] _pattern, int _repeat)
        {
            try
            {
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    AndroidJavaObject vibrator = activity.Call<AndroidJavaObject>("getSystemService", "vibrator");
                    vibrator.Call("vibrate", _pattern, _repeat);
                }
            }
            catch (Exception e)
            {
                // Without an Android vibrator the call is logged and skipped.
                Debug.Log(e);
            }
        }
    }
}
