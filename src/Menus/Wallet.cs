/*
 * Shows the player's coin total as text padded to at least three digits. SetCoin can write the
 * value at once or animate it. The animated path shows a signed difference, fires an animator
 * trigger, tweens the number over 0.25 s and may play a sound. coinTextDisplay holds the last
 * value set, and each difference is measured from it.
 */
using UnityEngine;
using Cores.Analytics;
using static Cores.Saves.Manager;
using SmartUnity;
using SmartUnity.MenuManagers;
using TMPro;

namespace Menus
{
    /// <summary>
    /// Management of the wallet
    /// </summary>
    public class Wallet : Menu<Wallet>
    {
        #region Fields and Properties

        // Animation
        private int coinTextDisplay = -1;
        [SerializeField] private TMP_Text coinText;
        [SerializeField] private TMP_Text coinAddText;
        [SerializeField] private AudioSource audioAddCoin;

        #endregion

        #region Coins

        /// <summary>
        /// Does nothing when no Wallet instance exists, so callers can use it whether or not the
        /// menu is loaded.
        /// </summary>
        public static void SetCoin(int _value, bool _anim = false)
        {
            // If instance not exist, nothink
            if (!instanceTyped)
                return;

            instanceTyped.SetCoinDo(_value, _anim);
        }

        /// <summary>
        /// Set the coins number (with animation)
        /// </summary>
        private void SetCoinDo(int _value, bool _anim = false)
        {
            // Example: 120 shown and 150 set gives the label "+30", and the text counts from 120
            // to 150.
            if (_anim)
            {
                // Number of coins added
                int number = _value - coinTextDisplay;

                // Set text
                coinAddText.text = ((number > 0) ? "+" : "-") + Mathf.Abs(number).ToString();

                // Anim
                animator.SetTrigger("AddCoin");

                // Anim number
                iTween.ValueTo(gameObject, iTween.Hash(
                    "from", coinTextDisplay,
                    "to", _value,
                    "time", 0.25F,
                    "easetype", iTween.EaseType.easeInOutCubic,
                    "onupdate", "SetCoinOnUpdate",
                    "oncomplete", "SetCoinOnComplete"
                ));
                // Stored at once, so SetCoinOnComplete writes the exact target and a call made
                // mid-tween measures its difference from the new value.
                coinTextDisplay = _value;

                // Audio
                if (SaveSetting.SoundEnabled)
                    audioAddCoin.PlayDelayed(0.25f);
            }
            else
            {
                coinTextDisplay = _value;
                // The "000" format pads to at least three digits: 7 shows as "007" and 1234 as
                // "1234".
                coinText.text = coinTextDisplay.ToString("000");
            }
        }

        /// Set the coin on update.
        private void SetCoinOnUpdate(int _value)
        {
            coinText.text = _value.ToString("000");
        }

        /// Set the coin on complete.
        private void SetCoinOnComplete()
        {
            // Writes the stored target, so the text ends on the exact value whatever the last
            // tween step gave.
            coinText.text = coinTextDisplay.ToString("000");
        }

        #endregion

        public void ButtonSomething() {
        }
    }
}
