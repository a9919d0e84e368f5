using Cores.Cameras;
using Cores.Settings;

using UnityEngine;


namespace Utils.WidthRatios
{
    public class WidthRatioMarginFactor : WidthRatio
    {
        #region Protected Methods

        protected override void RatioChanged(float _factor)
        {
            // With the default min and max both 1.25, width has no effect and the result is 1.25
            // plus the device extra; DevCapture.SetExtraMargin adds its margin on top.
            cameraGame.MarginFactor = Mathf.Lerp(marginMin, marginMax, _factor) + (Device.Phone ? marginExtraPhone : marginExtraTablet);
        }

        #endregion


        #region Private Fields

        [SerializeField] CameraGame cameraGame = null;

        [SerializeField] float marginMin = 1.25f;
        [SerializeField] float marginMax = 1.25f;
        [SerializeField] float marginExtraPhone = 0f;
        [SerializeField] float marginExtraTablet = 0f;

        #endregion
    }
}
