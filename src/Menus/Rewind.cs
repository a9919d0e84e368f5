/*
 * Offers a revive after a loss, and declines on its own when a countdown runs out. A linear tween
 * drains a progress image over autoCloseDuration and then calls ButtonNo. ButtonYes stops the
 * tween, shows a rewarded ad, and rewinds or ends the game depending on the result. Clicks stay
 * disabled until that game call reports back.
 */
using SmartUnity;
using SmartUnity.MenuManagers;
using UnityEngine;
using UnityEngine.UI;

namespace Menus
{
    #region Rewind
    public class Rewind : Menu<Rewind>
    {
        [SerializeField] float autoCloseDuration = 5f;
        [SerializeField] private Image autoCloseProgress = null;

        public void Start()
        {
            // iTween finds AutoCloseOnUpdate and AutoCloseOnComplete by name, so renaming them
            // breaks the countdown.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", autoCloseDuration, "easetype", iTween.EaseType.linear, "onupdate", "AutoCloseOnUpdate", "oncomplete", "AutoCloseOnComplete"));
        }

        private void OnDestroy()
        {
            iTween.Stop(gameObject);
        }

        #region Auto close
        private void AutoCloseOnUpdate(float _value)
        {
            // The bar empties as the tween value rises: with the default 5 seconds, at 2 seconds
            // the value is 0.4 and the fill is 0.6.
            autoCloseProgress.fillAmount = 1 - _value;
        }

        private void AutoCloseOnComplete()
        {
            autoCloseProgress.fillAmount = 0;
            // Going through ButtonNo makes the automatic decline also wait on the click lock, and
            // it is dropped if another click holds the lock.
            ButtonNo();
        }
        #endregion

        #region Button
        public void ButtonNo()
        {
            EventSystemManager.Click(_callback =>
            {
                Cores.Game.Instance.NotRewindGame(_callback);
            }, .2f);
        }

        public void ButtonYes()
        {
            EventSystemManager.Click(_callback =>
            {
                // The countdown stops here, so it cannot decline the revive while the ad is open.
                iTween.Stop(gameObject);

                // The click lock is released before the ad shows; the ad result then disables
                // clicks on its own until the game call is done.
                _callback.Invoke();

                Cores.Mopubs.Manager.ShowRewarded(Cores.Analytics.Manager.AdFor.Revive, _reward =>
                {
                    EventSystemManager.DisableClick();

                    if (_reward)
                    {
                        Cores.Game.Instance.RewindGame(() =>
                        {
                            EventSystemManager.EnableClick();
                        });

                        if (Cores.Game.Instance.CheckBonus())
                        {
                            Cores.Mopubs.Manager.LoadRewarded();
                        }
                    }
                    else
                    {
                        Cores.Game.Instance.NotRewindGame(() =>
                        {
                            EventSystemManager.EnableClick();
                        });
                    }
                });
            }, .2f);
        }
        #endregion
    }
    #endregion
}
