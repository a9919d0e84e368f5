/*
 * Scales this element uniformly between scaleMin and scaleMax according to the canvas-width factor
 * from WidthRatio.
 */
using UnityEngine;


namespace Utils.WidthRatios
{
    public class WidthRatioScale : WidthRatio
    {
        #region Private Methods

        void Start()
        {
            // Start runs before the first Update, so rectTransform is set before RatioChanged can
            // use it.
            rectTransform = (RectTransform)transform;
        }

        protected override void RatioChanged(float _factor)
        {
            // Example with the defaults: a factor of 0.5 gives a uniform scale of 1.125.
            rectTransform.localScale = Vector3.one * Mathf.Lerp(scaleMin, scaleMax, _factor);
        }

        #endregion


        #region Private Fields

        RectTransform rectTransform = null;

        [SerializeField] float scaleMin = 1f;
        [SerializeField] float scaleMax = 1.25f;

        #endregion
    }
}
