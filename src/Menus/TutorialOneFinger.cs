using System.Collections.Generic;
using UnityEngine;
using Controllers;
using static Cores.Saves.Manager;
using Players;
using SmartUnity;
using SmartUnity.MenuManagers;

namespace Menus
{
    /// <summary>
    /// Tutorial to learn swipe rotation
    /// </summary>
    public class TutorialOneFinger : Menu<TutorialOneFinger>
    {
        #region Fields and Properties

        // Controls
        private float controlHoldCurrent;
        /// <summary>
        /// Seconds of continuous input required; this menu never reads it.
        /// </summary>
        [SerializeField] private float controlHold = 0.1f;
        private float hideTutoAfter = 0.25f;
        /// <summary>
        /// Infinity until the player starts playing with the tutorial still wanted, then holds the
        /// time that happened.
        /// </summary>
        private float tutoPassedAt = Mathf.Infinity;
        private bool tutoWanted;
        private bool tutoShown;

        // Coroutines
        private CoroutineHandle coroutineHandle;

        // Mobile canvas ahdjust
        private float bufferWidth = Mathf.Infinity;
        [SerializeField] private RectTransform transformTuto;
        [SerializeField] private RectTransform transformCanvasParent;
        [SerializeField] private float widthMin;
        [SerializeField] private float widthMax;
        [SerializeField] private float positionMin;
        [SerializeField] private float positionMax;
        [SerializeField] private float scaleMin = 1f;
        [SerializeField] private float scaleMax = 1f;

        #endregion

        #region Start and End

        /// On loaded end
        protected override void OnLoadedEnd()
        {
            // If first time
            if (SaveUser.NumberGame <= 0)
            {
                // In the very first game the tutorial stays on screen for a full second after play
                // starts, instead of a quarter second.
                hideTutoAfter = 1;
            }

            // Check if need to display swipe tuto
            if (SaveUser.NumberGame < 3)
                SwipeTutoShow(0.5f);
            else
                SwipeTutoShow(5f);
        }

        #endregion

        #region Update

        /// <summary>
        /// Update
        /// </summary>
        public void Update()
        {
            // Resize canvas on mobile appropriately (according to screen witdh)
            // Every way I tried to anchor it properly had some flaw in certain resolutions
            // So I quit fucking around and just made this hot mess
            if (transformCanvasParent.rect.width != bufferWidth)
            {
                // Starts at infinity, so the first frame always applies the layout; after that it
                // only reruns when the width changes.
                bufferWidth = transformCanvasParent.rect.width;

                // 0 at widthMin or narrower, 1 at widthMax or wider; e.g. min 400 and max 800 at
                // width 600 gives 0.5. Needs widthMin and widthMax to differ.
                float alpha = Mathf.Clamp01((bufferWidth - widthMin) / (widthMax - widthMin));

                transformTuto.localScale = Vector3.one * Mathf.Lerp(scaleMin, scaleMax, alpha);
                transformTuto.anchoredPosition = new Vector2(0, Mathf.Lerp(positionMin, positionMax, alpha));
            }

            // Tutos
            if (tutoWanted && Player.Instance.StartPlay)
            {
                // Hide tuto, at once if the delayed show has not run yet: pausing the coroutine
                // below stops it from showing at all.
                SmartUnity.Coroutine.RunCoroutine(SwipeTutoHide(tutoShown ? hideTutoAfter : 0f));

                // Disable all cooroutines
                SmartUnity.Coroutine.PauseCoroutines(coroutineHandle);

                // Disable tuto
                tutoWanted = false;
                // Both flags are cleared, so this block runs only once per show.
                tutoShown = false;

                // Save the time when tuto is finished
                tutoPassedAt = Cores.Games.Time.Current;
            }
        }

        #endregion

        //////////////////////////////////////////////////////////////////////////////
        // Swipe Tuto
        //////////////////////////////////////////////////////////////////////////////

        /// Swipe the tuto hide.
        IEnumerator<float> SwipeTutoHide(float _value)
        {
            yield return SmartUnity.Coroutine.WaitForSeconds(_value);

            animator.SetBool("SwipeDisplayed", false);

            // Show banner
            if (!SaveUser.NoAds && !Menu<BannerAds>.IsLoaded)
                Menu<BannerAds>.Loader.Start();

            // Guard, because another path may already have unloaded the menu during the wait.
            if (Menu<TutorialOneFinger>.IsLoaded)
                Menu<TutorialOneFinger>.Unloader.Start();
        }

        /// <summary>
        /// Display the swipe tuto len
        /// </summary>
        /// <param name="_value"></param>
        public static void SwipeTutoShow(float _value)
        {
            // If instance not exist, nothink
            if (!instanceTyped)
                return;

            instanceTyped.tutoWanted = true;

            instanceTyped.controlHoldCurrent = 0;

            // Replaces the stored handle; a show still pending from an earlier call can no longer
            // be paused through it.
            instanceTyped.coroutineHandle = SmartUnity.Coroutine.RunCoroutine(instanceTyped.SwipeTutoShowAfter(_value));
        }

        /// Swipe the tuto show after.
        IEnumerator<float> SwipeTutoShowAfter(float _value)
        {
            yield return SmartUnity.Coroutine.WaitForSeconds(_value);

            animator.SetBool("SwipeDisplayed", true);
            animator.SetTrigger("SwipeReset");

            tutoShown = true;
        }
    }
}
