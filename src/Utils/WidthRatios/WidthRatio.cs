/*
 * Base class for components that react to canvas width. Whenever the width differs from the last
 * value seen, it maps the width linearly from widthMin..widthMax onto 0..1 and passes that factor
 * to RatioChanged.
 */
using UnityEngine;

namespace Utils.WidthRatios
{
    public abstract class WidthRatio : MonoBehaviour
    {
        #region Private Fields

        [SerializeField] RectTransform canvasTransform = null;

        /// <summary>
        /// Infinity never equals a real width, so the first Update always calls RatioChanged.
        /// </summary>
        float bufferWidth = float.PositiveInfinity;

        [SerializeField] float widthMin = 800f;
        [SerializeField] float widthMax = 1100f;

        #endregion


        #region Protected Methods

        protected abstract void RatioChanged(float _factor);

        #endregion


        #region Protected Methods

        protected void Update()
        {
            if (canvasTransform.rect.width != bufferWidth)
            {
                bufferWidth = canvasTransform.rect.width;

                // Example with the defaults: width 950 gives (950 - 800) / 300 = 0.5. Widths below
                // 800 give 0, and widths above 1100 give 1.
                float ratio = Mathf.Clamp01((bufferWidth - widthMin) / (widthMax - widthMin));

                RatioChanged(ratio);
            }
        }

        #endregion
    }
}
