/*
 * Wraps the MoPub ad SDK for banner, interstitial and rewarded ads. A singleton made after the
 * first scene loads picks phone or tablet ad unit ids in Start, initializes the SDK with the first
 * banner id and loads plugins for all three formats. SDK events subscribed in OnEnable drive
 * static state for each format: retry counters, loading and loaded flags, and the caller's
 * callback, which is held until an outcome arrives. Consent changes are written to the user save
 * and passed on through OnConsentStatusChanged.
 */
using System;
using Cores.Analytics;
using Cores.Saves;
using SmartUnity;
using UnityEngine;

namespace Cores.Mopubs {
    [ExecutionOrder(-2510)]
    public class Manager : Singleton<Manager> {

        private readonly string[] bannerPhone = new string[] { "YOUR_PHONE_BANNER_AD_UNIT_ID" };
        private readonly string[] interstitialPhone = new string[] { "YOUR_PHONE_INTERSTITIAL_AD_UNIT_ID" };
        private readonly string[] rewardedPhone = new string[] { "YOUR_PHONE_REWARDED_AD_UNIT_ID" };

        private readonly string[] bannerTablet = new string[] { "YOUR_TABLET_BANNER_AD_UNIT_ID" };
        private readonly string[] interstitialTablet = new string[] { "YOUR_TABLET_INTERSTITIAL_AD_UNIT_ID" };
        private readonly string[] rewardedTablet = new string[] { "YOUR_TABLET_REWARDED_AD_UNIT_ID" };

        /// <summary>
        /// These stay null until Start assigns them, so CreateBanner, LoadInterstitial and
        /// LoadRewarded need this object's Start to have run first; only element 0 of each array is
        /// ever used.
        /// </summary>
        private static string[] banner;
        private static string[] interstitial;
        private static string[] rewarded;
        
        #region Life Cycle

        #region RuntimeInitializeOnLoadMethod
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void AfterSceneLoad() {
            Instantiate();
        }
        #endregion

        void Start() {
            if(Cores.Settings.Device.Phone){
                banner = bannerPhone;
                interstitial = interstitialPhone;
                rewarded = rewardedPhone;
            }else{
                banner = bannerTablet;
                interstitial = interstitialTablet;
                rewarded = rewardedTablet;
            }

            // Only the first banner id is passed at init; the consent flow starts from
            // OnSdkInitializedEvent once the SDK reports it is ready.
            MoPubAndroid.InitializeSdk(new MoPubBase.SdkConfiguration()
            {
                AdUnitId = banner[0],
                LogLevel = Datas.Data.MopubLog,
                MediatedNetworks = new MoPubBase.MediatedNetwork[0]
            });

            //Load PlugIns
            MoPubAndroid.LoadBannerPluginsForAdUnits(banner);
            MoPubAndroid.LoadInterstitialPluginsForAdUnits(interstitial);
            MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(rewarded);
        }
        #endregion

        #region LISTEN
        void OnEnable() {
            // Every handler added here is removed in OnDisable, so a disabled manager stops
            // reacting to SDK events and the static state stops changing.
            MoPubManager.OnSdkInitializedEvent += OnSdkInitializedEvent;
            MoPubManager.OnConsentStatusChangedEvent += OnConsentStatusChangedEvent;
            MoPubManager.OnConsentDialogLoadedEvent += OnConsentDialogLoaded;

            //Block Ads
            MoPubManager.OnAdLoadedEvent += OnAdLoadedEvent;
            MoPubManager.OnAdFailedEvent += OnAdFailedEvent;

            //Interstitial
            MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoadedEvent;
            MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailedEvent;
            MoPubManager.OnInterstitialShownEvent += OnInterstitialShownEvent;
            MoPubManager.OnInterstitialExpiredEvent += OnInterstitialExpiredEvent;

            //Rewarded
            MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedLoadedEvent;
            MoPubManager.OnRewardedVideoFailedEvent += OnRewardedFailedEvent;
            MoPubManager.OnRewardedVideoShownEvent += OnRewardedShownEvent;
            MoPubManager.OnRewardedVideoExpiredEvent += OnRewardedExpiredEvent;
            MoPubManager.OnRewardedVideoLeavingApplicationEvent += OnRewardedLeavingApplicationEvent;
            MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedFailedToPlayEvent;
            MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedReceivedRewardEvent;
            MoPubManager.OnRewardedVideoClosedEvent += OnRewardedClosedEvent;
        }

        void OnDisable() {
            MoPubManager.OnSdkInitializedEvent -= OnSdkInitializedEvent;
            MoPubManager.OnConsentStatusChangedEvent -= OnConsentStatusChangedEvent;
            MoPubManager.OnConsentDialogLoadedEvent -= OnConsentDialogLoaded;

            //Block Ads
            MoPubManager.OnAdLoadedEvent -= OnAdLoadedEvent;
            MoPubManager.OnAdFailedEvent -= OnAdFailedEvent;

            //Interstitial
            MoPubManager.OnInterstitialLoadedEvent -= OnInterstitialLoadedEvent;
            MoPubManager.OnInterstitialFailedEvent -= OnInterstitialFailedEvent;
            MoPubManager.OnInterstitialShownEvent -= OnInterstitialShownEvent;
            MoPubManager.OnInterstitialExpiredEvent -= OnInterstitialExpiredEvent;

            //Rewarded
            MoPubManager.OnRewardedVideoLoadedEvent -= OnRewardedLoadedEvent;
            MoPubManager.OnRewardedVideoFailedEvent -= OnRewardedFailedEvent;
            MoPubManager.OnRewardedVideoShownEvent -= OnRewardedShownEvent;
            MoPubManager.OnRewardedVideoExpiredEvent -= OnRewardedExpiredEvent;
            MoPubManager.OnRewardedVideoLeavingApplicationEvent -= OnRewardedLeavingApplicationEvent;
            MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnRewardedFailedToPlayEvent;
            MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnRewardedReceivedRewardEvent;
            MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedClosedEvent;
        }
        #endregion

        #region SDK
        void OnSdkInitializedEvent(string adUnitId) {
            // Loads the consent dialog only when the SDK says one is needed; OnConsentDialogLoaded
            // then shows it as soon as it arrives.
            if(MoPubAndroid.ShouldShowConsentDialog){
                MoPubAndroid.LoadConsentDialog();
            }
        }

        void OnConsentDialogLoaded() {
            MoPubAndroid.ShowConsentDialog();
        }

        public static event Action OnConsentStatusChanged;
        void OnConsentStatusChangedEvent(MoPubBase.Consent.Status _oldStatus, MoPubBase.Consent.Status _newStatus, bool _canCollectPersonalInfo) {
            // Records that consent has been decided, the new status as its int value, and whether
            // personal info may be collected, then notifies listeners.
            Cores.Saves.Manager.SaveUser.SetMoPubConsentDefined(true);
            Cores.Saves.Manager.SaveUser.SetMoPubConsentStatus((int)_newStatus);
            Cores.Saves.Manager.SaveUser.SetMoPubCanCollectPersonalInfo(_canCollectPersonalInfo);
            if (OnConsentStatusChanged != null) {
                OnConsentStatusChanged();
            }
        }

        #endregion
        #region  Banner
        private static bool bannerLoaded = false;
        /// <summary>
        /// Counts every banner request in the session and is never reset, so the 10-request limit
        /// in OnAdFailedEvent covers all CreateBanner calls together.
        /// </summary>
        private static int bannerTryLoad = 0;

        private static Action<float> BannerLoaded;
        private static Action BannerFailed;

        /// <summary>
        /// Replaces any earlier callbacks, so only the latest caller hears about a load or failure.
        /// </summary>
        public static void CreateBanner(Action<float> _bannerLoaded, Action _bannerFailed) {
            BannerLoaded = _bannerLoaded;
            BannerFailed = _bannerFailed;
            RequestBanner();
        }

        public static void DestroyBanner() {
            if (bannerLoaded) {
                // Only a loaded banner is destroyed, and clearing the flag makes a second call do
                // nothing.
                MoPubAndroid.DestroyBanner(banner[0]);
                bannerLoaded = false;
            }
        }

        private static void RequestBanner() {
            bannerTryLoad++;
            MoPubAndroid.CreateBanner(banner[0], MoPubBase.AdPosition.BottomCenter);
        }

        /// <summary>
        /// Any load marks the banner loaded, shows it and passes its height to the latest
        /// CreateBanner callback; adUnitId is not checked.
        /// </summary>
        void OnAdLoadedEvent(string adUnitId, float height) {
            bannerLoaded = true;
            MoPubAndroid.ShowBanner(banner[0], true);
            Cores.Analytics.Manager.EventBannerDisplayed();
            if(BannerLoaded != null){
                BannerLoaded(height);
            }
        }

        private void OnAdFailedEvent(string adUnitId, string errorMsg) {
            // bannerTryLoad is 1 after the first request, so failures retry until the tenth
            // request fails; then, only if a banner had loaded earlier, it is hidden and
            // BannerFailed runs.
            if(bannerTryLoad < 10){
                RequestBanner();
            }else{
                if (bannerLoaded) {
                    MoPubAndroid.ShowBanner(banner[0], false);
                    if(BannerFailed != null){
                        BannerFailed();
                    }
                }
            }
        }
        #endregion
        #region  Interstitial

        /// <summary>
        /// Tells the failure handlers whether a failure came while loading, which retries, or while
        /// showing, which ends the show and answers the caller.
        /// </summary>
        enum adStates:int{
            None = 0,
            Load = 1,
            Show = 2,
        }

        private static int intertitialTryLoad = 0;
        private static bool intertitialInLoading = false;
        private static bool intertitialLoaded = false;
        private static Action IntertitialShown;
        private static adStates intertitialState = adStates.None;

        public static bool IntertitialLoaded {
            get{
                return intertitialLoaded;
            }
        }

        public static void LoadInterstitial() {
            // Does nothing while a request is in flight or an ad is ready, so repeated calls do
            // not stack requests; each new load starts its retry count at 0.
            if (intertitialInLoading == false && intertitialLoaded == false) {
                intertitialTryLoad = 0;
                intertitialInLoading = true;
                intertitialState = adStates.Load;
                RequestInterstitial();
            }
        }

        public static void ShowInterstitial(Action _intertitialShown) {
            // Without a ready ad the callback runs at once, so callers always get an answer; with
            // one, the callback is kept until the shown event or a show failure.
            if (intertitialLoaded) {
                IntertitialShown = _intertitialShown;
                intertitialState = adStates.Show;
                MoPubAndroid.ShowInterstitialAd(interstitial[0]);
                // Each interstitial shown adds 1 to the ad score, against 2 for a rewarded video,
                // and the save is written right away.
                Cores.Saves.Manager.SaveUser.IncrementFullscreenAd();
                Cores.Saves.Manager.SaveUser.IncrementAdScore(1);
                Cores.Saves.Manager.SaveUser.Save();
                Cores.Analytics.Manager.EventFullscreenDisplayed(Analytics.Manager.AdFor.Interstitial);
            }else{
                _intertitialShown();
            }
        }

        private static void RequestInterstitial() {
            intertitialTryLoad++;
            MoPubAndroid.RequestInterstitialAd(interstitial[0],"","");
            Cores.Analytics.Manager.EventFullscreenRequested(Cores.Analytics.Manager.AdType.Interstitial);
        }

        void OnInterstitialLoadedEvent(string adUnitId) {
            // Setting the state back to None means a later failure event only logs analytics and
            // neither retries nor answers a caller.
            intertitialState = adStates.None;
            intertitialLoaded = true;
            Cores.Analytics.Manager.EventAdLoaded(Cores.Analytics.Manager.AdType.Interstitial, true, "");
        }

        private void OnInterstitialFailedEvent(string adUnitId, string error) {
            switch(intertitialState){
                case adStates.Load:
                    // Up to 8 requests in all: the eighth failure clears the flags so a later
                    // LoadInterstitial can start over.
                    if(intertitialTryLoad < 8){
                        RequestInterstitial();
                    }else{
                        intertitialTryLoad = 0;
                        intertitialInLoading = false;
                        intertitialLoaded = false;
                    }
                    break;
                case adStates.Show:
                    intertitialTryLoad = 0;
                    intertitialInLoading = false;
                    intertitialLoaded = false;
                    if(IntertitialShown != null){
                        IntertitialShown();
                    }
                    IntertitialShown = null;
                    break;
            }
            // Every failure is logged to analytics whatever the state, retries included.
            Cores.Analytics.Manager.EventAdLoaded(Cores.Analytics.Manager.AdType.Interstitial, false, error);
        }

        void OnInterstitialShownEvent(string adUnitId) {
            intertitialState = adStates.None;
            intertitialTryLoad = 0;
            intertitialInLoading = false;
            intertitialLoaded = false;
            // The callback is cleared after use, so it runs at most once per ShowInterstitial.
            if(IntertitialShown != null){
                IntertitialShown();
            }
            IntertitialShown = null;
        }

        void OnInterstitialExpiredEvent(string adUnitId) {
            // An expired ad counts as not loaded, so the next LoadInterstitial requests a new one.
            intertitialTryLoad = 0;
            intertitialInLoading = false;
            intertitialLoaded = false;
        }
        #endregion
        #region  Rewarded

        private static int rewardedTryLoad = 0;
        private static bool rewardedInLoading = false;
        private static bool rewardedLoaded = false;
        private static Action<bool> RewardedShown;
        private static adStates rewardedState = adStates.None;

        public static bool RewardedLoaded {
            get{
                return rewardedLoaded;
            }
        }

        public static void LoadRewarded() {
            if (rewardedInLoading == false && rewardedLoaded == false) {
                rewardedTryLoad = 0;
                rewardedInLoading = true;
                rewardedState = adStates.Load;
                RequestRewarded();
            }
        }

        public static void ShowRewarded(Analytics.Manager.AdFor _adFor, Action<bool> _rewardedShown) {
            // Unlike interstitials, the loaded flags clear as soon as the show is requested, so
            // LoadRewarded works again right after this call.
            if (rewardedLoaded) {
                RewardedShown = _rewardedShown;
                rewardedState = adStates.Show;
                MoPubAndroid.ShowRewardedVideo(rewarded[0]);
                rewardedTryLoad = 0;
                rewardedInLoading = false;
                rewardedLoaded = false;
                Cores.Saves.Manager.SaveUser.IncrementFullscreenAd();
                Cores.Saves.Manager.SaveUser.IncrementAdScore(2);
                Cores.Saves.Manager.SaveUser.Save();
                Cores.Analytics.Manager.EventFullscreenDisplayed(_adFor);
            }else{
                // With no video ready, the callback gets false at once.
                _rewardedShown(false);
            }
        }

        private static void RequestRewarded() {
            rewardedTryLoad++;
            MoPubAndroid.RequestRewardedVideo(rewarded[0], null);
            Cores.Analytics.Manager.EventFullscreenRequested(Cores.Analytics.Manager.AdType.Rewarded);
        }

        void OnRewardedLoadedEvent(string adUnitId) {
            rewardedState = adStates.None;
            rewardedLoaded = true;
            Cores.Analytics.Manager.EventAdLoaded(Cores.Analytics.Manager.AdType.Rewarded, true, "");
        }

        private void OnRewardedFailedEvent(string adUnitId, string error) {
            switch(rewardedState){
                case adStates.Load:
                    // Same retry rule as interstitials: the eighth failed request ends the loop
                    // and clears the flags.
                    if(rewardedTryLoad < 8){
                        RequestRewarded();
                    }else{
                        rewardedTryLoad = 0;
                        rewardedInLoading = false;
                        rewardedLoaded = false;
                    }
                    break;
                case adStates.Show:
                    rewardedTryLoad = 0;
                    rewardedInLoading = false;
                    rewardedLoaded = false;
                    rewardedState = adStates.None;
                    // A show failure reports false and also resets the state to None, so later
                    // failures neither retry nor answer.
                    if(RewardedShown != null){
                        RewardedShown(false);
                    }
                    RewardedShown = null;
                    break;
            }
            Cores.Analytics.Manager.EventAdLoaded(Cores.Analytics.Manager.AdType.Rewarded, false, error);
        }

        void OnRewardedShownEvent(string adUnitId) {
            // Repeats the reset already made in ShowRewarded and leaves the stored callback alone.
            rewardedTryLoad = 0;
            rewardedInLoading = false;
            rewardedLoaded = false;
        }

        void OnRewardedExpiredEvent(string adUnitId) {
            rewardedTryLoad = 0;
            rewardedInLoading = false;
            rewardedLoaded = false;
        }

        private void OnRewardedClosedEvent(string adUnitId) {
            // Reward, close and play failure all answer the same stored callback, which is cleared
            // after the first of them, so only the first event counts: a reward and then a close
            // gives true, and a close before the reward gives false.
            if(RewardedShown != null){
                RewardedShown(false);
            }
            RewardedShown = null;
        }
        
        private void OnRewardedReceivedRewardEvent(string adUnitId, string label, float amount) {
            if(RewardedShown != null){
                RewardedShown(true);
            }
            RewardedShown = null;
        }

        private void OnRewardedFailedToPlayEvent(string adUnitId, string error) {
            if(RewardedShown != null){
                RewardedShown(false);
            }
            RewardedShown = null;
        }

        /// <summary>
        /// Leaving the app during a rewarded video changes no state and answers no caller.
        /// </summary>
        private void OnRewardedLeavingApplicationEvent(string adUnitId) {
        }

        #endregion
    }
}
