/*
 * Shows or hides a picture through its CanvasGroup alpha, either at once or with a SmartUnity
 * coroutine that fades it in over time. It also switches between a death polaroid that shows a
 * score text and a pause polaroid that hides the text. Awake must run before Enable or Disable,
 * since canvasGroup is fetched there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using static SmartUnity.Coroutine;


namespace Uis.Components
{
    public class WatermarkPicture : MonoBehaviour
    {
        #region Public Methods

        public void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        public void Disable()
        {
            // A fade still running would bring the picture back.
            KillCoroutines(fadeIn);
            canvasGroup.alpha = 0f;
        }

        public void Enable(float _duration = 0f)
        {
            if (_duration > 0f)
            {
                // The handle is kept so Disable can stop this fade.
                fadeIn = RunCoroutine(FadeIn(_duration));
            }
            else
            {
                canvasGroup.alpha = 1f;
            }
        }

        public void PolaroidDeath(int _score, bool _top)
        {
            polaroidDeath.SetActive(true);
            polaroidPause.SetActive(false);

            text.gameObject.SetActive(true);
            // Example: score 42 with _top set gives "Top 42!!"; without it, "42!!".
            string t = "";
            if (_top)
            {
                t += "Top ";
            }
            t += _score.ToString();
            t += "!!";
            text.text = t;
        }

        public void PolaroidPause()
        {
            polaroidDeath.SetActive(false);
            polaroidPause.SetActive(true);

            // The pause variant shows no score, so the text is hidden.
            text.gameObject.SetActive(false);
        }

        #endregion


        #region Private Fields

        CanvasGroup canvasGroup = null;
        SmartUnity.CoroutineHandle fadeIn;

        [SerializeField] Text text = null;
        [SerializeField] GameObject polaroidDeath = null;
        [SerializeField] GameObject polaroidPause = null;

        #endregion


        #region Private Methods

        IEnumerator<float> FadeIn(float _duration)
        {
            float timeStart = Time.time;
            float percent = 0f;
            while (percent < 1f)
            {
                // Alpha tracks elapsed time linearly; with a 2 s duration it is 0.5 after 1 s.
                // Enable only starts this with a positive duration, so the division is never by
                // zero.
                percent = (Time.time - timeStart) / _duration;
                if (percent > 1f)
                {
                    // The clamp makes the last frame land exactly on alpha 1, which also ends the
                    // loop.
                    percent = 1f;
                }
                canvasGroup.alpha = percent;
                yield return WaitForOneFrame;
            }
        }

        #endregion
    }
}
