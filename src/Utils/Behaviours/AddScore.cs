/*
 * Shows a "+N" score popup that fades in and out while rising, driven by an iTween value tween
 * from 0 to 1. The caller's callback fires once, when the tween passes 75% or, failing that, on
 * completion. The object then deactivates itself. Activate reports whether a popup is currently
 * showing.
 */
using System;

using TMPro;
using UnityEngine;


namespace Utils.Behaviours
{
    public class AddScore : MonoBehaviour
    {
        #region Public Properties

        public bool Activate
        {
            get { return activate; }
        }

        #endregion


        #region Public Methods

        public void Awake()
        {
            // The popup starts hidden until Display is called.
            gameObject.SetActive(false);
        }

        public void Display(int _value, float _duration, Action _callback)
        {
            // Alpha is reset first so the newly activated popup is invisible until the first tween
            // update sets it.
            canvasGroup.alpha = 0f;
            gameObject.SetActive(true);
            activate = true;

            text.text = "+" + _value.ToString();
            callback = _callback;
            callbackCall = false;
            // iTween calls DisplayOnUpdate and DisplayOnComplete by name, so renaming those
            // methods breaks the popup.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", _duration,
                "easetype", iTween.EaseType.easeInOutQuad,
                "onupdate", "DisplayOnUpdate",
                "oncomplete", "DisplayOnComplete"));
        }

        #endregion


        #region Private Fields

        [SerializeField] RectTransform rectTransform = null;
        [SerializeField] TMP_Text text = null;
        [SerializeField] CanvasGroup canvasGroup = null;

        bool activate = false;

        Action callback = null;
        bool callbackCall = false;

        #endregion


        #region Private Methods

        void DisplayOnUpdate(float _value)
        {
            // A half-sine curve scaled by 1.5: at 0.5 it gives 1.5, at 0.9 it gives about 0.46, so
            // the popup is fully visible through the middle and fades at both ends.
            canvasGroup.alpha = Mathf.Sin(_value * Mathf.PI) * 1.5f;
            // The popup rises from y -150 at the start to -50 at the end.
            rectTransform.anchoredPosition = new Vector2(0f, Mathf.Lerp(-150f, -50f, _value));

            // The flag ensures the callback fires once per Display, even though this runs every
            // update.
            if (!callbackCall && _value > .75f)
            {
                callbackCall = true;
                callback?.Invoke();
            }
        }

        void DisplayOnComplete()
        {
            // This covers tweens whose updates never exceeded 0.75, so the callback still runs
            // exactly once.
            if (!callbackCall && callback != null)
            {
                callback();
            }
            gameObject.SetActive(false);
            activate = false;
        }

        #endregion
    }
}
