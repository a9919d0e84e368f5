namespace Menus 
{
    using Cores;
    using Cores.Socials;
    using SmartLanguages;
    using SmartUnity; 
    using SmartUnity.MenuManagers;
    using Sirenix.OdinInspector;
    using System;
    using TMPro;
    using UnityEngine;

    /// <summary> <see cref="Menu{T}"/> <see cref="Death"/> shown when the player dies, to replay, go home or open the leaderboard. </summary>
    public class Death : Menu<Death>
    {
        #region Fields
        /// <summary>
        /// Set by GoToModeTapToDiscover; switches Continue to going home.
        /// </summary>
        private bool tapToDiscover = false;
        /// <summary> <see cref="SerializeField"/> <see cref="TMP_Text"/> <see cref="tapToDiscoverText"/> set from <see cref="tapToDiscoverTextLanguage"/> in <see cref="GoToModeTapToDiscover"/>. </summary>
        [SerializeField]
        private TMP_Text tapToDiscoverText;
        /// <summary>
        /// Localized text shown in tap to discover mode.
        /// </summary>
        [SerializeField]
        private LanguageData tapToDiscoverTextLanguage;
        #endregion Fields

        #region Class Methods
        /// <summary>
        /// Called after a universe is unlocked; does nothing without an instance.
        /// </summary>
        public static void GoToModeTapToDiscover()
        {
            if (!instanceTyped) return;
            instanceTyped.tapToDiscover = true;
            instanceTyped.tapToDiscoverText.text = instanceTyped.tapToDiscoverTextLanguage.GetInLanguage(Cores.Saves.Manager.SaveSetting.Language);
        }
        #endregion Class Methods
        #region Event Methods
        public void Update()
        {
            // The platform back button continues like the button does.
            if (Controllers.Controller.ButtonBack()) ButtonContinue();
        }
        #endregion Event Methods

        #region Button
        /// <summary> <see cref="Menu{T}"/> <see cref="Death"/> <see cref="ButtonContinue"/> goes home in tap to discover mode, otherwise replays. </summary>
        public void ButtonContinue()
        {
            EventSystemManager.Click(delegate (System.Action _callback)
            {
                if (tapToDiscover)
                {
                    Cores.Game.Instance.ResetGameGoHome(_callback);
                }
                else
                {
                    Cores.Game.Instance.ResetGameReplay(_callback);
                }
            }, clickDelay: 0.2f);
        }
        /// <summary> <see cref="Menu{T}"/> <see cref="Death"/> <see cref="ButtonHome"/> goes back home. </summary>
        public void ButtonHome()
        {
            EventSystemManager.Click(delegate (System.Action _callback)
            {
                Cores.Game.Instance.ResetGameGoHome(_callback);
            }, clickDelay: 0.2f);
        }
        /// <summary> <see cref="Menu{T}"/> <see cref="Death"/> <see cref="ButtonLeaderboard"/> shows the leaderboard of the current universe, signing in and reporting the score first if needed. </summary>
        public void ButtonLeaderboard()
        {
            EventSystemManager.Click(delegate (System.Action _callback)
            {
                if (Cores.Socials.Manager.IsSignedIn)
                {
                    Cores.Socials.Manager.ShowLeaderboard(Core.Instance.CurrentUniverse.UniversData.Leaderboard);
                    _callback();
                }
                else
                {
                    // Click is released right away; the score is reported and the board shown only
                    // on success.
                    Cores.Socials.Manager.SignIn(false, true,
                        delegate (bool _success)
                        {
                            if (_success)
                            {
                                Cores.Socials.Manager.ReportScore(Core.Instance.CurrentUniverse.UniversData.Leaderboard, Cores.Game.Instance.Score);
                                Cores.Socials.Manager.ShowLeaderboard(Core.Instance.CurrentUniverse.UniversData.Leaderboard);
                            }
                        });
                    _callback();
                }
            }, clickDelay: 0.2f);
        }
        private void DisplayLeaderboardMenu(System.Action _callback)
        {
            Leaderboard.Loader.AtInit(delegate { Leaderboard.Initialize(Core.Instance.CurrentUniverse.UniversData); }).AtEnd(_callback).Start();
        }
        #endregion Button
    }
}
