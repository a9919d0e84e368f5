namespace Menus
{
    using Cores;
    using SmartUnity; 
    using SmartUnity.MenuManagers;
    using System;
    using UnityEngine;
    
    /// <summary> <see cref="Menu{T}"/> <see cref="BannerAds"/> showing the banner ad and lifting <see cref="bottomMarginContainer"/> above it. </summary>
    public class BannerAds : Menu<BannerAds>
    {
        #region Fields
        /// <summary> <see cref="RectTransform"/> <see cref="adsFrom"/>, one edge of the banner area. </summary>
        [SerializeField]
        private RectTransform adsFrom;
        /// <summary> <see cref="RectTransform"/> <see cref="adsTo"/>, other edge of the banner area. </summary>
        [SerializeField]
        private RectTransform adsTo;
        /// <summary> <see cref="RectTransform"/> <see cref="bottomMarginContainer"/> moved above the banner. </summary>
        [SerializeField]
        private RectTransform bottomMarginContainer;
        /// <summary> <see cref="RectTransform"/> <see cref="mainCanvas"/>. </summary>
        [SerializeField]
        private RectTransform mainCanvas;
        /// <summary> <see cref="float"/> <see cref="SerializeField"/> <see cref="bottomMarginSize"/> editable as pixel. </summary>
        [SerializeField]
        private float bottomMarginSize = 50f;
        /// <summary> <see cref="float"/> <see cref="adsHeight"/> vertical distance between <see cref="adsFrom"/> and <see cref="adsTo"/> while a banner is loaded. </summary>
        private float adsHeight = 0f;
        /// <summary>
        /// Banner height converted to canvas units; 0 when no banner is loaded.
        /// </summary>
        private float mopubHeight = 0f;
        /// <summary> <see cref="float"/> <see cref="adsHeight"/> of the instance, 0 without one. </summary>
        public static float AdsHeight => instanceTyped ? instanceTyped.adsHeight : 0f;
        /// <summary>
        /// Fired with the new height whenever it changes, and with 0 on destroy.
        /// </summary>
        public static event Action<float> AdsHeightChanged;
        /// <summary>
        /// Starts at -1 so the first Update always fires AdsHeightChanged, even for 0.
        /// </summary>
        private float b_adsHeight = -1f;
        #endregion Fields

        #region Methods
        /// <summary>
        /// Creating the banner on Start ties its lifetime to this menu; OnDestroy removes it.
        /// </summary>
        private void Start()
        {
            Cores.Mopubs.Manager.CreateBanner(BannerLoaded, BannerFailed);
        }

        private void BannerLoaded(float _adHeight)
        {
            // Heights of 1 or less are treated as no banner.
            if (_adHeight > 1f)
            {
                // Height in dp times dpi/160 gives pixels, then scaled to canvas units; 50 dp at
                // 320 dpi is 100 px, on a 1920 px screen with a 960-unit canvas that is 50 units.
                mopubHeight = (_adHeight) * (Cores.Settings.Device.Dpi / 160f) * (mainCanvas.rect.height / Screen.height);
                animator.SetBool("AdLoaded", true);
            }
            else
            {
                mopubHeight = 0;
                animator.SetBool("AdLoaded", false);
            }
        }
        private void BannerFailed()
        {
            mopubHeight = 0;
            animator.SetBool("AdLoaded", false);
        }
        #endregion Methods

        #region EventMethod
        private void Update()
        {
            if (mopubHeight > 0f)
            {
                // Measured from the animated markers each frame, so it follows the banner
                // animation.
                adsHeight = Mathf.Abs(adsFrom.position.y - adsTo.position.y);
            }
            else
            {
                adsHeight = 0;
            }

            if (b_adsHeight != adsHeight)
            {
                b_adsHeight = adsHeight;
                if (AdsHeightChanged != null) AdsHeightChanged(Mathf.Max(adsHeight, 0f));
            }

            Vector2 _anchoredPosition = bottomMarginContainer.anchoredPosition;
            // The extra margin is only added while adsFrom is above y = 1.
            if (adsFrom.position.y > 1)
            {
                _anchoredPosition.y = mopubHeight + bottomMarginSize;
            }
            else
            {
                _anchoredPosition.y = mopubHeight;
            }

            

            bottomMarginContainer.anchoredPosition = _anchoredPosition;
        }
        /// <summary>
        /// Listeners are told the height is back to 0 before the banner is destroyed.
        /// </summary>
        private void OnDestroy() { if (AdsHeightChanged != null) AdsHeightChanged(0); Cores.Mopubs.Manager.DestroyBanner(); }
        #endregion Methods

        #region Button
        /// <summary> <see cref="Menu{T}"/> <see cref="BannerAds"/> <see cref="ButtonCloseAds"/> buys the removal of ads. </summary>
        public void ButtonCloseAds()
        {
            EventSystemManager.Click(delegate (Action _callback)
            {
                { Cores.Purchases.Manager.BuyNoAds(); _callback.Invoke(); }
            });
        }
        #endregion Button
    }
}
