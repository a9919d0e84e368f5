// Stand-in for the MoPub ads SDK (namespace MoPubBase, global MoPubAndroid and MoPubManager): ads load and show
// and raise the SDK's events on a later frame, like the native SDK; a shown rewarded video stays open until the
// host or a test closes it with MoPubManager.StandInCloseRewardedVideo, and only a watched one reports its reward.
// The consent answer comes from MoPubManager.StandInAnswerConsent; banner requests find no ad while
// MoPubManager.StandInBannerNoFill counts down.
using System;
using System.Collections.Generic;
using System.Reflection;
using MoPubBase;
using UnityEngine;

namespace MoPubBase
{
    public enum LogLevel
    {
    }

    public enum AdPosition
    {
        BottomCenter
    }

    public class MediatedNetwork
    {
    }

    public struct SdkConfiguration
    {
        public string AdUnitId;
        public LogLevel LogLevel;
        public MediatedNetwork[] MediatedNetworks;
    }

    public static class Consent
    {
        public enum Status
        {
            Unknown,
            Denied,
            Consented
        }
    }
}

public static class MoPubAndroid
{
    static readonly HashSet<string> loaded = new HashSet<string>();

    public static bool ShouldShowConsentDialog => MoPubManager.consent == Consent.Status.Unknown;

    public static void InitializeSdk(SdkConfiguration _configuration)
    {
        MoPubManager.Raise("OnSdkInitializedEvent", _configuration.AdUnitId);
    }

    /// <summary>
    /// The three plugin loaders do nothing here, while the real SDK loads the network plugins for
    /// the given ad units.
    /// </summary>
    public static void LoadBannerPluginsForAdUnits(string[] _adUnitIds)
    {
    }

    public static void LoadInterstitialPluginsForAdUnits(string[] _adUnitIds)
    {
    }

    public static void LoadRewardedVideoPluginsForAdUnits(string[] _adUnitIds)
    {
    }

    public static void LoadConsentDialog()
    {
        MoPubManager.Raise("OnConsentDialogLoadedEvent");
    }

    public static void ShowConsentDialog()
    {
        Debug.Log("MoPub stand-in: consent dialog shown");
    }

    public static void CreateBanner(string _adUnitId, AdPosition _position)
    {
        if (MoPubManager.StandInBannerNoFill-- > 0)
            MoPubManager.Raise("OnAdFailedEvent", _adUnitId, "No fill");
        else
            MoPubManager.Raise("OnAdLoadedEvent", _adUnitId, 50f);
    }

    public static void ShowBanner(string _adUnitId, bool _shouldShow)
    {
    }

    public static void DestroyBanner(string _adUnitId)
    {
    }

    /// <summary>
    /// An interstitial request always loads here and ignores its keywords, unlike the real SDK,
    /// which can report a failed load through OnInterstitialFailedEvent when no ad is found or the
    /// network fails.
    /// </summary>
    public static void RequestInterstitialAd(string _adUnitId, string _keywords = "", string _userDataKeywords = "")
    {
        loaded.Add(_adUnitId);
        MoPubManager.Raise("OnInterstitialLoadedEvent", _adUnitId);
    }

    public static void ShowInterstitialAd(string _adUnitId)
    {
        if (loaded.Remove(_adUnitId))
            MoPubManager.Raise("OnInterstitialShownEvent", _adUnitId);
        else
            MoPubManager.Raise("OnInterstitialFailedEvent", _adUnitId, "No ad loaded");
    }

    /// <summary>
    /// A rewarded request likewise always loads and ignores its mediation settings, whereas the
    /// real SDK can fail it through OnRewardedVideoFailedEvent.
    /// </summary>
    public static void RequestRewardedVideo(string _adUnitId, List<object> _mediationSettings = null)
    {
        loaded.Add(_adUnitId);
        MoPubManager.Raise("OnRewardedVideoLoadedEvent", _adUnitId);
    }

    public static void ShowRewardedVideo(string _adUnitId)
    {
        if (loaded.Remove(_adUnitId))
        {
            MoPubManager.rewardedShowing = _adUnitId;
            MoPubManager.Raise("OnRewardedVideoShownEvent", _adUnitId);
        }
        else
            MoPubManager.Raise("OnRewardedVideoFailedToPlayEvent", _adUnitId, "No ad loaded");
    }
}

public class MoPubManager : MonoBehaviour
{
    static MoPubManager instance;
    static readonly List<Action> pending = new List<Action>();
    internal static Consent.Status consent;
    internal static string rewardedShowing;

    /// <summary>Host/test control: this many coming banner requests find no ad and fail.</summary>
    public static int StandInBannerNoFill;

    public static event Action<string> OnSdkInitializedEvent;
    public static event Action OnConsentDialogLoadedEvent;
    public static event Action<Consent.Status, Consent.Status, bool> OnConsentStatusChangedEvent;
    public static event Action<string, float> OnAdLoadedEvent;
    public static event Action<string, string> OnAdFailedEvent;
    public static event Action<string> OnInterstitialLoadedEvent;
    public static event Action<string, string> OnInterstitialFailedEvent;
    public static event Action<string> OnInterstitialShownEvent;
    public static event Action<string> OnInterstitialExpiredEvent;
    public static event Action<string> OnRewardedVideoLoadedEvent;
    public static event Action<string, string> OnRewardedVideoFailedEvent;
    public static event Action<string> OnRewardedVideoShownEvent;
    public static event Action<string> OnRewardedVideoExpiredEvent;
    public static event Action<string> OnRewardedVideoLeavingApplicationEvent;
    public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static event Action<string> OnRewardedVideoClosedEvent;

    /// <summary>Host/test control: the player closes the rewarded video on screen, after watching it or not.</summary>
    public static void StandInCloseRewardedVideo(bool _watched)
    {
        string _adUnitId = rewardedShowing;
        if (_adUnitId == null)
            return;
        rewardedShowing = null;
        if (_watched)
            OnRewardedVideoReceivedRewardEvent?.Invoke(_adUnitId, "", 1f);
        OnRewardedVideoClosedEvent?.Invoke(_adUnitId);
    }

    /// <summary>Host/test control: the player answers the consent dialog.</summary>
    public static void StandInAnswerConsent(bool _consent)
    {
        Consent.Status _old = consent;
        consent = _consent ? Consent.Status.Consented : Consent.Status.Denied;
        OnConsentStatusChangedEvent?.Invoke(_old, consent, _consent);
    }

    // The native SDK answers through messages to this object, handled on the next frames.
    internal static void Raise(string _event, params object[] _args)
    {
        if (!instance)
        {
            pending.Clear();
            instance = new GameObject("MoPubManager").AddComponent<MoPubManager>();
            DontDestroyOnLoad(instance.gameObject);
        }
        pending.Add(() => ((Delegate)typeof(MoPubManager).GetField(_event, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.DynamicInvoke(_args));
    }

    void Update()
    {
        Action[] _events = pending.ToArray();
        pending.Clear();
        foreach (Action _event in _events)
            _event();
    }
}
