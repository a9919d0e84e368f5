namespace Menus
{
    using Cores;
    using Cores.Analytics;
    using SmartUnity;
    using SmartUnity.MenuManagers;
    using System;
    using Universes;
    using UnityEngine;
    using UI = UnityEngine.UI;

    /// <summary> <see cref="Menu{T}"/> <see cref="BonusMultiplicator"/> replaying a universe with a score multiplier for a rewarded ad. </summary>
    public class BonusMultiplicator : Menu<BonusMultiplicator>
    {
        #region Fields
        /// <summary> <see cref="Universes.Data"/> <see cref="universeData"/> set in <see cref="Initialize"/>. </summary>
        Universes.Data universeData;
        /// <summary> <see cref="UI.Image"/> <see cref="polaroidImage"/>. </summary>
        [SerializeField]
        private UI.Image polaroidImage;
        #endregion Fields

        #region Class Methods
        /// <summary>
        /// Does nothing when the menu is not loaded.
        /// </summary>
        public static void Initialize(Universes.Data _universeData)
        {
            if (!instanceTyped) return;

            instanceTyped.universeData = _universeData;
            instanceTyped.polaroidImage.sprite = _universeData.Polaroid;
        }
        #endregion Class Methods

        #region Button
        /// <summary> <see cref="Menu{T}"/> <see cref="BonusMultiplicator"/> <see cref="ButtonUseMultiplicator"/> shows a rewarded ad, then replays <see cref="universeData"/> with the bonus multiplicator. </summary>
        public void ButtonUseMultiplicator()
        {
            EventSystemManager.Click(delegate (Action _callback)
            {
                _callback.Invoke();
                Cores.Mopubs.Manager.ShowRewarded(Cores.Analytics.Manager.AdFor.X2, delegate (bool _reward)
                {
                    EventSystemManager.DisableClick();
                    if (_reward)
                    {
                        // The last played universe is saved before the replay so it restarts this
                        // universe.
                        Cores.Saves.Manager.SaveUniverse.SetLastUniversePlayed(universeData.Title);
                        Cores.Saves.Manager.SaveUniverse.Save();
                        Cores.Game.Instance.ResetGameReplay(delegate
                            {
                                // The multiplier is set after the reset completes, so the reset
                                // cannot clear it.
                                Cores.Game.Instance.SetBonusMultiplicator();
                                EventSystemManager.EnableClick();
                            });
                    }
                    else
                    {
                        Unloader.AtEnd(EventSystemManager.EnableClick).Start();
                    }
                });
            }, clickDelay: 0.2f);
        }
        #endregion Button
    }
}
