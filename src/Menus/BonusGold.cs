/*
 * When the coin button is pressed, a rewarded ad is shown. If it is rewarded, the game first works
 * out which universe the extra 100 coins would unlock. A task queue then waits 0.1 s, adds the
 * coins, opens the menu and starts a 1.5 s auto-unload. If a universe is unlocked, it waits
 * another 1.5 s, puts Death into tap-to-discover mode and loads BonusUniverseUnlocked. With no
 * reward, the menu unloads and clicks are re-enabled.
 */
namespace Menus
{
    using Cores;
    using Cores.Analytics;
    using SmartUnity;
    using SmartUnity.MenuManagers;
    using System;
    using System.Collections.Generic;
    using Universes;

    /// <summary> <see cref="Menu{T}"/> <see cref="BonusGold"/> giving 100 coins for a rewarded ad, then unloading itself after a delay. </summary>
    public class BonusGold : Menu<BonusGold>
    {
        #region Fields
        private CoroutineHandle autoUnloadCoroutineHandle;
        #endregion Fields

        #region Methods
        /// <summary>
        /// Kills a pending auto-unload so it cannot start the unloader a second time while the menu
        /// is already unloading.
        /// </summary>
        protected override void OnUnloadedStart() { Coroutine.KillCoroutines(autoUnloadCoroutineHandle); }
        private IEnumerator<float> AutoUnload(float _delay)
        {
            // Waits the delay, then unloads this menu.
            yield return Coroutine.WaitForSeconds(_delay);
            Unloader.Start();
        }
        #endregion Methods

        #region Button
        /// <summary> <see cref="Menu{T}"/> <see cref="BonusGold"/> <see cref="ButtonUseCoin"/> shows a rewarded ad, adds 100 coins and announces a universe unlocked by them. </summary>
        public void ButtonUseCoin()
        {
            EventSystemManager.Click(delegate (Action _callback)
            {
                // Ends the click right away, before the ad is shown.
                _callback.Invoke();
                Cores.Mopubs.Manager.ShowRewarded(Cores.Analytics.Manager.AdFor.Gold100, delegate (bool _reward)
                {
                    // Clicks stay off until the first reward task runs or the unload ends.
                    EventSystemManager.DisableClick();
                    if (_reward)
                    {
                        // This runs before IncrementCoin, so Coin still holds the total from
                        // before the reward.
                        int _newUnlockWithCoin = Cores.Game.Instance.UnlockWithCoin(Cores.Saves.Manager.SaveUser.Coin, Cores.Saves.Manager.SaveUser.Coin + 100);

                        TaskQueue _display = new TaskQueue();
                        _display.AddWait(0.1f);
                        _display.AddTask(delegate
                        {
                            Cores.Saves.Manager.SaveUser.IncrementCoin(100);
                            Cores.Analytics.Manager.Event100Gold();

                            animator.SetBool("Open", true);
                            autoUnloadCoroutineHandle = Coroutine.RunCoroutine(AutoUnload(1.5f));
                            EventSystemManager.EnableClick();
                        });
                        // A result above zero is used below as an index into UniverseList.List.
                        if (_newUnlockWithCoin > 0)
                        {
                            _display.AddWait(1.5f);
                            _display.AddTask(delegate
                            {
                                Death.GoToModeTapToDiscover();
                                Universes.Data _univers = Core.Instance.UniverseList.List[_newUnlockWithCoin];
                                // Skips the unlocked-universe menu when that entry is null.
                                if (_univers != null)
                                {
                                    BonusUniverseUnlocked.Loader.AtInit(delegate { BonusUniverseUnlocked.Initialize(_univers); }).Start();
                                }
                            });
                        }
                        _display.Start();
                        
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
