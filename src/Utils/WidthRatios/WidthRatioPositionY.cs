/*
 * Sets this element's anchored Y between positionMin and positionMax according to the canvas-width
 * factor from WidthRatio. X is pinned to 0.
 */
using UnityEngine;


namespace Utils.WidthRatios
{
    public class WidthRatioPositionY : WidthRatio
    {
        #region Private Methods

        void Start()
        {
            // This cast throws unless the object has a RectTransform.
            rectTransform = (RectTransform)transform;
        }

        protected override void RatioChanged(float _factor)
        {
            // Example with the defaults: a factor of 0.5 gives y = 312.5.
            rectTransform.anchoredPosition = new Vector2(0f, Mathf.Lerp(positionMin, positionMax, _factor));
        }

        #endregion


        #region Private Fields

        RectTransform rectTransform = null;

        [SerializeField] float positionMin = 275f;
        [SerializeField] float positionMax = 350f;

        #endregion
    }
}
