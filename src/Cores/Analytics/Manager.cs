using System;
using Firebase.Analytics;
using SmartUnity;
using UnityEngine;
using Firebase;
using System.Linq;
using Sirenix.OdinInspector;
using Cores.Saves;
using Cores.Settings;

namespace Cores.Analytics
{
    // ============================================================
    //
    // CLASS ONLY INIT => STATIC EVENTS ARE CALL ANYWARE, ANYTIME
    //
    // ============================================================
    [SmartUnity.ExecutionOrder(-2500)]
    public class Manager : Singleton<Manager>
    {
        // VARIABLES
        // ====================================
        private static bool firebaseReady = false;
        private static FirebaseApp firebaseApp;
        /// <summary>
        /// Events logged before the dependency check finishes are queued on this event and replayed
        /// once it succeeds.
        /// </summary>
        private static event Action WhenFirebaseReady;
        /// <summary>
        /// Held while the ready flag is read or set, so no event is queued after the replay.
        /// </summary>
        private static readonly object firebaseReadyLock = new object();

        /// <summary>
        /// Negative means no fullscreen ad has been shown yet this session.
        /// </summary>
        private static double lastAdTime = -1;

        // ENUM
        // ====================================
        public enum AdType
        {
            Banner, Interstitial, Rewarded
        }
        public enum AdFor
        {
            Interstitial, Revive, Gold100, X2
        }





        // METHODS UNITY
        // ====================================
   
        // Called after Scene Load
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void AfterSceneLoad()
        {
            // Runs once after the first scene loads, creating the singleton without any scene
            // object.
            Instantiate();
        }

        private void Start()
        {
            // Game Analytics
            GameAnalyticsSDK.GameAnalytics.Initialize();

            // Firebase Analytics
            // info : https://stackoverflow.com/questions/35646017/android-resolve-dependencies-before-use
            Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                // The continuation can run off the main thread, so queued events may be logged
                // from there.
                var dependencyStatus = task.Result;
                // If dependencies are unavailable, firebaseReady stays false and every queued
                // event stays queued for the whole session.
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    firebaseApp = Firebase.FirebaseApp.DefaultInstance;

                    // Set before invoking the queue so events raised meanwhile log directly rather
                    // than being added after the replay.
                    lock (firebaseReadyLock)
                    {
                        firebaseReady = true;

                        if (WhenFirebaseReady != null)
                            WhenFirebaseReady();
                    }
                }
            });
        }





        // PRIVATE METHODS
        // ====================================
        static string BoolToYesNo(bool _value)
        {
            return _value ? "Yes" : "No";
        }

        static void CheckWhenFirebaseReady(Action _whenReady)
        {
            lock (firebaseReadyLock)
            {
                // if we know that the firebase is ready, we launch the action
                if (firebaseReady)
                {
                    // The lambdas capture their arguments, and values read inside them such as save
                    // totals are taken at the time they run, not when raised.
                    _whenReady();
                }
                // we wait the action until the firebase is ready
                else
                {
                    // Handlers are never removed, but the event fires only once, from the Start
                    // continuation.
                    WhenFirebaseReady += _whenReady;
                }
            }
        }





        // PUBLIC METHODS
        // ====================================

        /// <summary>
        /// Raised at the load level
        /// </summary>
        public static void EventLevelStart(string _universeName)
        {
            // GameAnalytics calls don't wait for Firebase and go out immediately.
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, _universeName);
        }

        /// <summary>   
        /// Raised at first jump after Level Start or Reborn
        /// </summary>
        public static void EventLevelEnd(string _universeName, int _score)
        {
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, _universeName, _score);
        }



        /// <summary>
        /// Raised at death
        /// </summary>
        public static void EventGameOver(int _score, int _eggWin, int _duration, string _universeName, 
            bool _reviveUsed, bool _multiplicator, int _reborn)
        {
            CheckWhenFirebaseReady( () =>
            {
                Parameter[] _parameters = new Parameter[]
                {
                    new Parameter("Score", _score),                                                         // Distance in meter | 2 seconds = 10 meter
                    new Parameter("Egg_currency", _eggWin),                                                 // Number egg picked
                    new Parameter("Duration_in_second", _duration),                                        // Duration of the game
                    new Parameter("World", _universeName),                                                  // World Name / Universe
                    new Parameter("Revive", BoolToYesNo(_reviveUsed)),                                      // Revive used earlier
                    new Parameter("X2", BoolToYesNo(_multiplicator)),                                       // Egg x2
                    new Parameter("Reborn", _reborn),                                                       // Number ship
                    new Parameter("Total_games", Cores.Saves.Manager.SaveUser.NumberGame),                  // Total games played
                    new Parameter("Total_fullscreen_ads", Cores.Saves.Manager.SaveUser.FullscreenAd),       // Total fullscreenAd watched
                    new Parameter("Total_ad_score", Cores.Saves.Manager.SaveUser.AdScore),                  // Total show score
                    new Parameter("Total_days", Cores.Saves.Manager.SaveUser.DayPlay),                      // Total days playing
                    new Parameter("Fps", Performance.AverageFpsGame()),                                    // FPS during the run
                    new Parameter("Graphics", Device.Quality.Name)                                          // Graphics used during the run
                };

                FirebaseAnalytics.LogEvent("Game_over", _parameters);
            });
        }

        /// <summary>
        /// Raised when the game is open
        /// </summary>
        public static void EventFirstDailySession(int _daysLastSession)
        {
            CheckWhenFirebaseReady( () =>
            {
                Parameter[] _parameters = new Parameter[]
                {
                    new Parameter("Total_days", Cores.Saves.Manager.SaveUser.DayPlay),                      // Number of days launch the game at least 1 time
                    new Parameter("Days_last_session", _daysLastSession),                                   // Days since last time you played
                    new Parameter("Total_games", Cores.Saves.Manager.SaveUser.NumberGame),                  // Total games played
                    new Parameter("Total_fullscreen_ads", Cores.Saves.Manager.SaveUser.FullscreenAd),       // Total fullscreenAd watched
                    new Parameter("Total_ad_score", Cores.Saves.Manager.SaveUser.AdScore),                  // Total show score
                };

                FirebaseAnalytics.LogEvent("First_daily_session", _parameters);
            });
        }

        /// <summary>
        /// Raised when popup show up
        /// </summary>
        public static void Event100Gold()
        {
            CheckWhenFirebaseReady( () =>
            {
                FirebaseAnalytics.LogEvent("Gold_100");
            });
        }

        /// <summary>
        /// Raised when use unlock universe
        /// </summary>
        public static void EventWorldUnlocked(string _universeName, int _price)
        {
            CheckWhenFirebaseReady( () =>
            {
                Parameter[] _parameters = new Parameter[]
                {
                    new Parameter("World", _universeName),  // World Name
                    new Parameter("Price", _price)          // Price paid by the player
                };

                FirebaseAnalytics.LogEvent("World_unlocked", _parameters);
            });
        }

        /// <summary>
        /// Raised when a script require to display a full screen
        /// </summary>
        public static void EventFullscreenRequested(AdType _adType)
        {
            CheckWhenFirebaseReady( () => 
            {
                Parameter[] _parameters = new Parameter[]
                {
                    new Parameter("Ad_type", _adType.ToString())   // Interstitial or Rewarded
                };

                FirebaseAnalytics.LogEvent("Fullscreen_requested", _parameters);
            });
        }

        /// <summary>
        /// Raised as soon I load an ad
        /// </summary>
        public static void EventAdLoaded(AdType _adType, bool _success, string _error = "")
        {
            CheckWhenFirebaseReady( () => 
            {
                Parameter[] _parameters = new Parameter[]
                {
                    new Parameter("Ad_type", _adType.ToString()),                       // Interstitial or Rewarded
                    new Parameter("Status", BoolToYesNo(_success)),                     // Ad has load or not
                    new Parameter("Error", _error)                                      // Reason why any fail error from Admob   
                };

                FirebaseAnalytics.LogEvent("Ad_loaded", _parameters);
            });
        }

        /// <summary>
        /// Raised as soon FullScreen show up
        /// </summary>
        public static void EventFullscreenDisplayed(AdFor _adFor)
        {
            CheckWhenFirebaseReady( () =>
            {
                // Compute time between Proposals
                double _timestamp = (System.DateTime.UtcNow - new System.DateTime(2000, 1, 1)).TotalSeconds;

                float _betweenAdsTime = 0f;
                // The first ad of a session reports 0 seconds between ads.
                if (lastAdTime > 0)
                    _betweenAdsTime = (float) (_timestamp - lastAdTime);

                // Kept in memory only, so the interval restarts with each launch.
                lastAdTime = _timestamp;

                Parameter[] _parameters = new Parameter[]
                {
                    new Parameter("Ad_type", _adFor.ToString()),                                            // Interstitial or Rewarded
                    new Parameter("Time_between_ads", _betweenAdsTime),                                     // in seconds. Time passed since my last Full screenAd was showed
                    new Parameter("Total_fullscreen_ads", Cores.Saves.Manager.SaveUser.FullscreenAd),       // Total fullscreenAd watched
                    new Parameter("Total_ad_score", Cores.Saves.Manager.SaveUser.AdScore),                  // Total show score
                    new Parameter("Total_games", Cores.Saves.Manager.SaveUser.NumberGame),                  // Total games played
                    new Parameter("Total_days", Cores.Saves.Manager.SaveUser.DayPlay)                       // Total days playing
                };

                FirebaseAnalytics.LogEvent("Fullscreen_displayed", _parameters);
            });
        }

        /// <summary>
        /// Raise when a Banner is show up
        /// </summary>
        public static void EventBannerDisplayed()
        {
            CheckWhenFirebaseReady( () =>
            {
                FirebaseAnalytics.LogEvent("Banner_displayed");
            });
        }
    }
}
