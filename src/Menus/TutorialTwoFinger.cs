/*
 * Runs the two-finger control tutorial in one of two modes chosen when the menu starts loading. On
 * the player's first game, OnLoadedStart prepares the guided bubbles and OnLoadedEnd starts the
 * Left state. Update then moves through the States as the player holds rotation one way and then
 * the other, and task queues carry the timed steps in between. Later games show only a looping
 * hold hint, revealed after a delay and hidden once the player starts playing. Both modes end in
 * HoldTutoHide, which may load the banner ad and unloads this menu.
 */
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
    public class TutorialTwoFinger : Menu<TutorialTwoFinger>
    {
        #region Fields and Properties

        // States
        private States state;

        /// <summary>
        /// States
        /// </summary>
        public enum States
        {
            /// <summary>
            /// Only Left and Right react to input. Start, the Validate states and End just wait
            /// while a task queue moves the flow on or closes the menu.
            /// </summary>
            Start,
            Left,
            LeftValidate,
            Right,
            RightValidate,
            End
        }

        // Trigger
        private bool firstTuto;

        // Object
        [SerializeField] private GameObject firstTutoGameObject;
        /// <summary>
        /// Shown instead of the guided objects on every game after the first.
        /// </summary>
        [SerializeField] private GameObject loopTutoGameObject;
        /// <summary>
        /// Mirrored at random when loading, so the looping hint may face either way.
        /// </summary>
        [SerializeField] private Transform loopTutorialTransform;

        // Controls
        private float controlHoldCurrent;
        /// <summary>
        /// Seconds of unbroken rotation in the asked direction needed to pass a step. The test is
        /// strictly greater, so a total of exactly 0.1 is not enough.
        /// </summary>
        [SerializeField] private float controlHold = 0.1f;
        /// <summary>
        /// Delay before HoldTutoHide runs once the tutorial is done. It is raised to 1 second on
        /// the first game.
        /// </summary>
        private float hideTutoAfter = 0.25f;
        private float tutoPassedAt = Mathf.Infinity;
        /// <summary>
        /// Alpha of each bubble is driven only through AnimBubble, which fades one bubble at a
        /// time.
        /// </summary>
        [SerializeField] private CanvasGroup leftBubble;
        [SerializeField] private CanvasGroup rightBubble;
        [SerializeField] private CanvasGroup goodJobBubble;
        /// <summary>
        /// Set by HoldTutoShow and cleared once play starts. tutoShown only becomes true when the
        /// delayed show coroutine actually runs.
        /// </summary>
        private bool tutoWanted;
        private bool tutoShown;

        // Coroutines
        private CoroutineHandle coroutineHandle;

        #endregion

        #region Start and End

        /// On loaded start
        protected override void OnLoadedStart()
        {
            // First tuto, to show the controls
            if (SaveUser.NumberGame <= 0)
            {
                // First game: the bubbles start inactive and fully transparent, so each fade in
                // AnimBubble starts from 0.
                hideTutoAfter = 1;
                firstTutoGameObject.SetActive(true);
                loopTutoGameObject.SetActive(false);
                firstTuto = true;

                leftBubble.alpha = 0;
                leftBubble.gameObject.SetActive(false);
                rightBubble.alpha = 0;
                rightBubble.gameObject.SetActive(false);
                goodJobBubble.alpha = 0;
                goodJobBubble.gameObject.SetActive(false);
            }
            // Loop tuto, just to notice the hold tutorial
            else
            {
                firstTutoGameObject.SetActive(false);
                loopTutoGameObject.SetActive(true);
                firstTuto = false;

                // Random.value above 0.5 flips X to -1, giving about even odds for each direction.
                loopTutorialTransform.localScale = new Vector3(Random.value > 0.5f ? -1 : 1, 1, 1);
            }
        }

        /// On loaded end
        protected override void OnLoadedEnd()
        {
            // Tuto start first
            if (firstTuto)
            {
                // Waits half a second after loading before asking for the first, leftward
                // rotation.
                var taskQueue = new TaskQueue();
                taskQueue.AddWait(0.5f);

                taskQueue.AddTask(() =>
                {
                    state = States.Left;
                    leftBubble.gameObject.SetActive(true);
                    AnimBubble(leftBubble, 0, 1, 0.25f);
                });

                taskQueue.Start();
            }
            // Check if need to display hold tuto
            else
            {
                // Reached only when NumberGame is 1 or more, because 0 takes the guided path.
                // Games 1 and 2 get the hint after 0.5 s; from 3 on it waits 5 s.
                if (SaveUser.NumberGame < 3)
                    HoldTutoShow(0.5f);
                else
                    HoldTutoShow(5f);
            }

        }
        #endregion

        /// <summary>
        /// Update
        /// </summary>
        public void Update()
        {
            // First tuto
            if (firstTuto)
            {
                switch (state)
                {
                    case States.Start:
                        break;

                    case States.Left:
                        // A negative rotation counts as left. Any frame without it resets the
                        // timer, so the hold must be continuous.
                        if (Controller.CharacterRotation() < 0)
                        {
                            // Augment time
                            controlHoldCurrent += UnityEngine.Time.deltaTime;

                            // If swipe duration is ok
                            if (controlHoldCurrent > controlHold)
                            {
                                // The state changes at once so this branch stops running during
                                // the one-second wait before the right step.
                                state = States.LeftValidate;
                                AnimBubble(leftBubble, 1, 0, 0.25f);

                                var taskQueue = new TaskQueue();
                                taskQueue.AddWait(1f);
                                taskQueue.AddTask(() =>
                                {
                                    state = States.Right;
                                    rightBubble.gameObject.SetActive(true);
                                    AnimBubble(rightBubble, 0, 1, 0.25f);

                                    // Cleared so that time held during the left step does not
                                    // count toward the right one.
                                    controlHoldCurrent = 0;
                                });

                                taskQueue.Start();
                            }
                        }
                        else
                        {
                            controlHoldCurrent = 0;
                        }
                        break;

                    case States.Right:
                        if (Controller.CharacterRotation() > 0) {
                            // Augment time
                            controlHoldCurrent += UnityEngine.Time.deltaTime;

                            // If swipe duration is ok
                            if (controlHoldCurrent > controlHold)
                            {
                                // The steps run in turn: fade out the right bubble, wait 0.5 s,
                                // show "good job", wait 1.5 s, fade it and enter End, wait 2 s,
                                // then hide. With hideTutoAfter at 1 on the first game, the menu
                                // unloads about 5 s after this point.
                                state = States.RightValidate;
                                AnimBubble(rightBubble, 1, 0, 0.25f);

                                var taskQueue = new TaskQueue();
                                taskQueue.AddWait(0.5f);
                                taskQueue.AddTask(() =>
                                {
                                    goodJobBubble.gameObject.SetActive(true);
                                    AnimBubble(goodJobBubble, 0, 1, 0.25f);
                                });
                                taskQueue.AddWait(1.5f);
                                taskQueue.AddTask(() =>
                                {
                                    AnimBubble(goodJobBubble, 1, 0, 0.25f);
                                    state = States.End;                                    
                                });
                                taskQueue.AddWait(2f);
                                taskQueue.AddTask(() =>
                                {
                                    // Hide tuto
                                    SmartUnity.Coroutine.RunCoroutine(HoldTutoHide(hideTutoAfter));
                                });

                                taskQueue.Start();
                            }
                        }
                        else
                        {
                            controlHoldCurrent = 0;
                        }
                        break;

                    case States.LeftValidate :
                        break;

                    case States.RightValidate:
                        break;

                    case States.End:
                        break;

                }
            }
            // Other tuto
            else
            {
                // Tutos
                if (tutoWanted && Player.Instance.StartPlay)
                {
                    // Hide tuto, at once if the delayed show has not run yet: pausing the
                    // coroutine below stops the hint from ever showing.
                    SmartUnity.Coroutine.RunCoroutine(HoldTutoHide(tutoShown ? hideTutoAfter : 0f));

                    // Disable all cooroutines
                    SmartUnity.Coroutine.PauseCoroutines(coroutineHandle);

                    // Disable tuto
                    tutoWanted = false;
                    // Resetting tutoShown means a later HoldTutoShow again waits its full delay
                    // before the hide uses hideTutoAfter.
                    tutoShown = false;

                    // Save the time when tuto is finished
                    tutoPassedAt = Cores.Games.Time.Current;
                }
            }
        }

        /// <summary>
        /// Starts an iTween value tween on this object. It calls UpdateAlphaBubble by name on each
        /// step to set the group's alpha.
        /// </summary>
        private void AnimBubble(CanvasGroup _canvasGroup, float _from, float _to, float _duration)
        {
            // The target is kept in a field because the named callback only receives the value.
            // Every running tween therefore writes to the bubble passed last.
            currentBubble = _canvasGroup;

            iTween.ValueTo(gameObject, iTween.Hash(
                "from", _from,
                "to", _to,
                "time", _duration,
                "easetype", iTween.EaseType.easeInOutQuad,
                "onupdate", "UpdateAlphaBubble"
            ));
        }

        private CanvasGroup currentBubble;
        /// <summary>
        /// Receives each interpolated value from the tween started in AnimBubble.
        /// </summary>
        private void UpdateAlphaBubble(float _value)
        {
            currentBubble.alpha = _value;
        }

        //////////////////////////////////////////////////////////////////////////////
        // Hold Tuto
        //////////////////////////////////////////////////////////////////////////////

        /// Hold the tuto hide.
        IEnumerator<float> HoldTutoHide(float _value)
        {
            // A delay of 0 is passed when play starts before the hint appeared, so the hint hides
            // right away.
            yield return SmartUnity.Coroutine.WaitForSeconds(_value);

            // The banner ad loads only when the user has not removed ads and it is not already
            // loaded. The menu then unloads itself if still loaded.
            animator.SetBool("HoldDisplayed", false);

            // Show banner
            if (!SaveUser.NoAds && !Menu<BannerAds>.IsLoaded)
                Menu<BannerAds>.Loader.Start();

            // Quit menu
            if (Menu<TutorialTwoFinger>.IsLoaded)
                Menu<TutorialTwoFinger>.Unloader.Start();
        }

        /// <summary>
        /// Display the swipe tuto len
        /// </summary>
        /// <param name="_value"></param>
        public static void HoldTutoShow(float _value)
        {
            // If instance not exist, nothink
            if (!instanceTyped)
                return;

            // Update polls this flag to hide the hint once Player.Instance.StartPlay is true.
            instanceTyped.tutoWanted = true;

            instanceTyped.controlHoldCurrent = 0;

            // The handle is kept so Update can pause this coroutine when play starts before the
            // delay ends. The hint then never appears.
            instanceTyped.coroutineHandle = SmartUnity.Coroutine.RunCoroutine(instanceTyped.HoldTutoShowAfter(_value));
        }

        /// Hold the tuto show after.
        IEnumerator<float> HoldTutoShowAfter(float _value)
        {
            yield return SmartUnity.Coroutine.WaitForSeconds(_value);

            // The trigger restarts the hint animation from the beginning each time it is shown.
            animator.SetBool("HoldDisplayed", true);
            animator.SetTrigger("HoldReset");

            // Tells Update to wait hideTutoAfter before hiding, instead of hiding at once.
            tutoShown = true;
        }
    }
}
