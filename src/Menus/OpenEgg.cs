/*
 * Egg-opening menu. On start it shows the player's egg coins and the no-ads button icon, then at
 * once plays the open animation and marks that the player wants to open. While the egg is
 * unopened, Update raises the animator's NoTouch flag once the screen has gone untouched for
 * touchTimeBuffer seconds, and each frame it passes the death background an alpha derived from
 * this menu's background. EggOpened credits the coins with clicks disabled for half a second;
 * Finish unloads the menu and then loads the death menu.
 */
using Cores;
using SmartUnity;
using SmartUnity.MenuManagers;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Time = UnityEngine.Time;

namespace Menus
{
    #region Open Egg
    public class OpenEgg : Menu<OpenEgg>
    {
        #region Camera
        [SerializeField, Range(0, 1)] private float universeTitlePositionPercent = 0.2f;
        #endregion

        #region Button
        [SerializeField] private CanvasGroup backgroundCanvasGroup = null;

        [SerializeField] private Sprite openEggButtonSpriteAds = null;
        [SerializeField] private Sprite openEggButtonSpriteNoAds = null;
        [SerializeField] private Image openEggButtonIcon = null;

        private bool adsAvailable = false;
        private Action videoResultCallback = null;

        [SerializeField] private float touchTimeBufferFirst = 2f;
        [SerializeField] private float touchTimeBuffer = 5f;
        public bool PlayerWantOpen => playerWantOpen;
        private bool playerWantOpen = false;
        public static void SetPlayerWantOpen()
        {
            if (!instanceTyped)
                return;

            instanceTyped.playerWantOpen = true;
            instanceTyped.animator.SetTrigger("ShowHand");
        }
        [SerializeField] private GameObject unlockPoints = null;
        [SerializeField] private TMP_Text unlockPointsText = null;
        [SerializeField] private Image universeImage = null;

        private float lastTouch = 0;
        private bool eggOpened = false;
        private Universes.Data universeToUnlock = null;
        #endregion

        public void Start()
        {
            // Moves lastTouch back so the first hint waits touchTimeBufferFirst instead: with
            // buffers 2 and 5 and Start at time 10, lastTouch is 7 and NoTouch turns on after 12.
            lastTouch = Time.time - touchTimeBuffer + touchTimeBufferFirst;

            unlockPointsText.text = Players.Player.Instance.EggEatedCoin.ToString();

            unlockPoints.SetActive(true);
            adsAvailable = false;
            openEggButtonIcon.sprite = openEggButtonSpriteNoAds;

            //display button open egg directly
            MenuOpenEgg();
        }

        public void Update()
        {
            // Passes 1 minus the alpha squared, so alpha 0.5 gives 0.75, alpha 1 gives 0 and alpha
            // 0 gives 1.
            DeathBackground.BackgroundAlphaSwap(1f - backgroundCanvasGroup.alpha * backgroundCanvasGroup.alpha);

            if (playerWantOpen)
            {
                if (!eggOpened && lastTouch + touchTimeBuffer < Time.time)
                    animator.SetBool("NoTouch", true);
                else
                    animator.SetBool("NoTouch", false);
            }
        }

        public void Finish(Action _callback)
        {
            TaskQueue taskQueue = new TaskQueue();

            // The task's Condition is handed to the unloader's AtEnd, so Ended, and with it the
            // death menu load with _callback, comes after this task.
            taskQueue.AddTaskCondition(_task =>
            {
                Unloader.AtEnd(_task.Condition()).Start();
            }
            );

            taskQueue.Ended += () =>
            {
                Cores.Game.Instance.LoadDeathMenu(_callback);
            };

            taskQueue.Start();
        }

        #region Touch screen
        public void TouchScreen()
        {
            lastTouch = Time.time;
        }
        #endregion

        #region Egg Opened
        public void EggOpened()
        {
            animator.SetTrigger("EggOpened");

            eggOpened = true;

            // Clicks stay off until the queue ends, half a second after the coins are added.
            EventSystemManager.DisableClick();

            TaskQueue taskQueue = new TaskQueue();

            taskQueue.AddTask(() =>
            {
                //addPoint
                Cores.Saves.Manager.SaveUser.IncrementCoin(Players.Player.Instance.EggEatedCoin);
            });

            taskQueue.AddWait(.5f);

            taskQueue.Ended += () =>
            {
                EventSystemManager.EnableClick();
            };

            taskQueue.Start();
        }
        #endregion

        #region Button
        /// <summary>
        /// Goes through EventSystemManager.Click with 0.2 and passes its callback on, so
        /// MenuOpenEgg calls it after triggering the animation.
        /// </summary>
        public void ButtonOpenEgg()
        {
            EventSystemManager.Click(_callback =>
            {
                MenuOpenEgg(_callback);

            }, .2f);
        }
        private void MenuOpenEgg(Action _callback = null)
        {
            animator.SetTrigger("OpenEgg");

            SetPlayerWantOpen();

            _callback?.Invoke();
        }
        #endregion
    }
    #endregion
}
