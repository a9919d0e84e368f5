/*
 * Runs the in-game menu. On load it reads the player's power flag, sets the power text and the
 * help wording for the active controller, and starts that controller's tutorial menu; on unload it
 * stops that tutorial if it is loaded. Each frame it watches the player's power charge, flips the
 * power animator when the charge becomes full and available or stops being so, and keeps the power
 * widget at the score's power position. Static calls let other code show floating comments and
 * restore the charged state after a rewind; both do nothing while no instance exists.
 */
using Cores;
using SmartLanguages;
using SmartUnity.MenuManagers;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Menus
{
    #region Game
    public class Game : Menu<Game>
    {
        [SerializeField] private RectTransform powerTransform = null;

        [SerializeField] private List<Utils.Behaviours.Comment> comments = new List<Utils.Behaviours.Comment>();

        private Players.Player player = null;
        private bool hasPower = false;
        private bool powerAvailable = false;
        private float powerStayOnCenter = 1f;
        [SerializeField] private TMP_Text powerText = null;

        [SerializeField] private SmartLanguage smartLanguagePower = null;
        [SerializeField] private LanguageData smartLanguageDataOneFinger = null;
        [SerializeField] private LanguageData smartLanguageDataTwoFinger = null;

        [Space]
        [Header("Comment")]
        [SerializeField] private List<LanguageData> commentEggs = null;
        [SerializeField] private LanguageData commentHighscore = null;
        [SerializeField] private LanguageData commentSpeedUp = null;
        [SerializeField] private float displayPowerAfter = 1f;
        private bool firstPowerCharged = true;
        [SerializeField] private Animator powerAnimator = null;

        protected override void OnLoadedStart()
        {
            player = Players.Player.Instance;

            // Read once per load; while it is false the power checks in Update and
            // CheckPowerAfterRewind are skipped and the widget is never set to charged.
            hasPower = player.HasPower;

            powerText.text = Core.Instance.CurrentUniverse.UniversData.PowerHelpText.ToUpper() + " CHARGED!";

            switch (Controllers.Controller.ControllerType())
            {
                case Controllers.Controller.ControllerTypes.OneFinger:
                    smartLanguagePower.SetData(smartLanguageDataOneFinger);
                    break;
                case Controllers.Controller.ControllerTypes.TwoFinger:
                    smartLanguagePower.SetData(smartLanguageDataTwoFinger);
                    break;
            }

            switch (Controllers.Controller.ControllerType())
            {
                case Controllers.Controller.ControllerTypes.OneFinger:
                    TutorialOneFinger.Loader.Start();
                    break;
                case Controllers.Controller.ControllerTypes.TwoFinger:
                    TutorialTwoFinger.Loader.Start();
                    break;
            }
        }

        protected override void OnUnloadedStart()
        {
            switch (Controllers.Controller.ControllerType())
            {
                case Controllers.Controller.ControllerTypes.OneFinger:
                    if (TutorialOneFinger.IsLoaded)
                        TutorialOneFinger.Unloader.Start();

                    break;
                case Controllers.Controller.ControllerTypes.TwoFinger:
                    if (TutorialTwoFinger.IsLoaded)
                        TutorialTwoFinger.Unloader.Start();

                    break;
            }
        }

        private void Update()
        {
            // Power is only watched once displayPowerAfter seconds of play have passed on the game
            // clock since the player's StartPlayAt: with 1 second and play started at 10, nothing
            // happens until the clock passes 11.
            if (hasPower && Cores.Games.Time.Current - player.StartPlayAt > displayPowerAfter)
            {
                // powerAvailable holds the state last shown, so PowerCharged and PowerUsed each
                // fire once per change instead of every frame.
                if (!powerAvailable &&
                    player.Power.PowerPercent >= 1f &&
                    player.Power.PowerAvailable)
                {
                    powerAvailable = true;

                    PowerCharged();
                }
                else if (powerAvailable)
                {
                    if (player.Power.PowerPercent < 1f ||
                        !player.Power.PowerAvailable)
                    {
                        powerAvailable = false;

                        PowerUsed();
                    }
                }
            }

            // Runs every frame, also when the player has no power, so the widget always follows
            // the score.
            powerTransform.position = Menus.Score.PowerPosition;
        }

        /// <summary>
        /// Sets the charged state directly instead of through PowerCharged, so the Tuto flag and
        /// firstPowerCharged stay as they were. It only turns charged on; turning it off is left to
        /// Update.
        /// </summary>
        public static void CheckPowerAfterRewind()
        {
            if (!instanceTyped)
                return;

            if (!instanceTyped.hasPower)
                return;

            if (instanceTyped.player.Power.PowerPercent >= 1f &&
                instanceTyped.player.Power.PowerAvailable)
            {
                instanceTyped.powerAvailable = true;
                instanceTyped.powerAnimator.SetBool("PowerCharged", true);
            }
        }

        private void PowerCharged()
        {
            // Tuto is true only on the first charge in this menu instance and false on every later
            // one.
            powerAnimator.SetBool("Tuto", firstPowerCharged);

            if (firstPowerCharged)
                firstPowerCharged = false;

            powerAnimator.SetBool("PowerCharged", true);
        }

        private void PowerUsed()
        {
            powerAnimator.SetBool("PowerCharged", false);
        }

        public static void Comment(Utils.Behaviours.Comment.CommentTypes _commentType, Vector3 _position, Color _color, string _text = "")
        {
            if (!instanceTyped)
                return;

            // Highscore, SpeedUp and Egg replace _text with a localized text in the saved
            // language, Egg with a random entry of commentEggs; any other type shows _text as
            // given.
            if (_commentType == Utils.Behaviours.Comment.CommentTypes.Highscore)
            {
                _text = instanceTyped.commentHighscore.GetInLanguage(Cores.Saves.Manager.SaveSetting.Language);
            }
            else if (_commentType == Utils.Behaviours.Comment.CommentTypes.SpeedUp)
            {
                _text = instanceTyped.commentSpeedUp.GetInLanguage(Cores.Saves.Manager.SaveSetting.Language);
            }
            else if (_commentType == Utils.Behaviours.Comment.CommentTypes.Egg)
            {
                _text = instanceTyped.commentEggs.RandomItem().GetInLanguage(Cores.Saves.Manager.SaveSetting.Language);
            }

            // Takes the first comment object that is not active; when all are active, the comment
            // is not shown.
            foreach (Utils.Behaviours.Comment c in instanceTyped.comments)
            {
                if (!c.Activate)
                {
                    c.Display(_text, _position, _color, _commentType);
                    break;
                }
            }
        }
    }
    #endregion
}
