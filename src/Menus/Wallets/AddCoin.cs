/*
 * Plays a single "+n" coin pop. It moves from one point to another over 1 second, fading and
 * scaling in and out, then deactivates itself and calls the given callback. Activate is true only
 * while this animation runs.
 */
using TMPro;
using UnityEngine;
using SmartUnity;

namespace Menus.Wallets
{
    /// <summary>
    /// Add coin in game and on death zone
    /// </summary>
    public class AddCoin : MonoBehaviour
    {
        #region Fields and Properties

        // State of add coin
        private bool activate;
        public bool Activate { get { return activate; } }

        // Coin
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private TMP_Text addCoinText;
        private Vector3 from;
        private Vector3 to;
        private System.Action callback;

        #endregion

        /// <summary>
        /// Display the number of coin collected
        /// </summary>
        public void Display(int _value, Vector3 _from, Vector3 _to, System.Action _callback)
        {
            // Show coin animation
            activate = true;
            gameObject.SetActive(true);

            from = _from;
            to = _to;
            callback = _callback;
            addCoinText.text = "+" + _value;
            // Starts transparent and at the start point, so nothing shows in the wrong place
            // before the tween's first update.
            canvasGroup.alpha = 0;

            transform.position = _from;

            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 1f,
                "easetype", iTween.EaseType.easeInOutCubic,
                "onupdate", "DisplayOnUpdate",
                "oncomplete", "DisplayOnComplete"
            ));
        }

        /// Display on update.
        private void DisplayOnUpdate(float _value)
        {
            // Alpha rises fast and falls fast. sin(πt) reaches 0.25 near t = 0.08, so the coin is
            // fully visible from about 0.08 to 0.92 of the flight.
            var alpha = Mathf.Clamp01(4 * Mathf.Sin(Mathf.PI * _value));
            canvasGroup.alpha = alpha;
            transform.position = Vector3.Lerp(from, to, _value);

            // Scale follows alpha, from half size when invisible to full size when fully visible.
            transform.localScale = Vector3.one * (0.5f + 0.5f * alpha);
        }

        /// Display on complete.
        private void DisplayOnComplete()
        {
            activate = false;
            gameObject.SetActive(false);

            // The callback may be null.
            callback?.Invoke();
        }
    }
}
