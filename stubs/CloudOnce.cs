// Stand-in for CloudOnce (CloudOnce, CloudOnce.CloudPrefs): sign-in answers "not signed in" until the host or a
// test sets Cloud.StandInSignedIn; cloud values and submitted scores (Cloud.Leaderboards.Scores) are kept in memory
// so they can be read back. Every answer comes at once.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CloudOnce
{
    public enum PersistenceType
    {
        Latest,
        Highest
    }

    public class CloudRequestResult<T>
    {
        internal CloudRequestResult(T _result)
        {
            Result = _result;
        }

        public T Result { get; }
    }

    public static class Cloud
    {
        /// <summary>Host/test control: true when the player's account accepts sign-in; false by default.</summary>
        public static bool StandInSignedIn;

        public static event UnityAction OnInitializeComplete;
        public static event UnityAction<bool> OnSignedInChanged;
        public static event UnityAction OnSignInFailed;
        public static event UnityAction<bool> OnCloudSaveComplete;
        public static event UnityAction<bool> OnCloudLoadComplete;

        public static bool IsSignedIn { get; private set; }

        public static void Initialize(bool _cloudSaveEnabled, bool _autoSignIn, bool _autoCloudLoad)
        {
            if (_autoSignIn)
                SignIn(_autoCloudLoad, null);
            OnInitializeComplete?.Invoke();
        }

        public static void SignIn(bool _autoCloudLoad, UnityAction<bool> _callback)
        {
            if (IsSignedIn != StandInSignedIn)
            {
                IsSignedIn = StandInSignedIn;
                OnSignedInChanged?.Invoke(IsSignedIn);
            }
            if (!IsSignedIn)
                OnSignInFailed?.Invoke();
            _callback?.Invoke(IsSignedIn);
            if (IsSignedIn && _autoCloudLoad)
                Storage.Load();
        }

        public static void SignOut()
        {
            if (IsSignedIn)
            {
                IsSignedIn = false;
                OnSignedInChanged?.Invoke(false);
            }
        }

        public static class Storage
        {
            /// <summary>
            /// Nothing is uploaded here, and the event reports success exactly when signed in; in
            /// CloudOnce the save goes to the platform's cloud storage.
            /// </summary>
            public static void Save()
            {
                OnCloudSaveComplete?.Invoke(IsSignedIn);
            }

            public static void Load()
            {
                OnCloudLoadComplete?.Invoke(IsSignedIn);
            }
        }

        public static class Leaderboards
        {
            /// <summary>Best score submitted per leaderboard.</summary>
            public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

            public static void SubmitScore(string _leaderboardId, long _score, Action<CloudRequestResult<bool>> _onComplete)
            {
                if (IsSignedIn && (!Scores.TryGetValue(_leaderboardId, out long _best) || _score > _best))
                    Scores[_leaderboardId] = _score;
                _onComplete?.Invoke(new CloudRequestResult<bool>(IsSignedIn));
            }

            /// <summary>
            /// This only logs; in CloudOnce it opens the platform's leaderboard screen.
            /// </summary>
            public static void ShowOverlay(string _leaderboardId)
            {
                Debug.Log("CloudOnce stand-in: leaderboard " + _leaderboardId + " shown");
            }
        }

        public static class Achievements
        {
            public static void ShowOverlay()
            {
                Debug.Log("CloudOnce stand-in: achievements shown");
            }
        }
    }
}

namespace CloudOnce.CloudPrefs
{
    /// <summary>A cloud value by key, kept in memory: a second instance with the same key reads the same value.</summary>
    public abstract class CloudPref<T>
    {
        static readonly Dictionary<string, T> values = new Dictionary<string, T>();
        readonly string key;

        protected CloudPref(string _key, T _defaultValue)
        {
            key = _key;
            values.TryAdd(_key, _defaultValue);
        }

        public T Value
        {
            get => values[key];
            set => values[key] = value;
        }
    }

    public class CloudInt : CloudPref<int>
    {
        /// <summary>
        /// The persistence type is ignored here, so each set value simply replaces the last one; in
        /// CloudOnce it decides whether the latest or the highest value survives when local and
        /// cloud data are merged.
        /// </summary>
        public CloudInt(string _key, PersistenceType _persistenceType, int _value) : base(_key, _value)
        {
        }
    }

    public class CloudFloat : CloudPref<float>
    {
        public CloudFloat(string _key, PersistenceType _persistenceType, float _value) : base(_key, _value)
        {
        }
    }

    public class CloudBool : CloudPref<bool>
    {
        public CloudBool(string _key, PersistenceType _persistenceType, bool _value) : base(_key, _value)
        {
        }
    }

    public class CloudString : CloudPref<string>
    {
        public CloudString(string _key, PersistenceType _persistenceType, string _value) : base(_key, _value)
        {
        }
    }

    public class CloudCurrencyInt : CloudPref<int>
    {
        public CloudCurrencyInt(string _key, int _defaultValue, bool _allowNegative) : base(_key, _defaultValue)
        {
        }
    }
}
