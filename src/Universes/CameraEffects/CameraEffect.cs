/*
 * Holds inspector settings for one camera image effect. SetToCamera adds the matching component to
 * a camera's GameObject, copies those settings onto it and returns it. The selected type decides
 * both which branch runs and, through the ShowIf attributes, which fields the inspector shows.
 * Each call adds another component, because AddComponent never reuses an existing one. Null is
 * returned when the effect is not marked important and the device quality setting turns camera
 * effects off.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using BeautifyEffect;

namespace Universes.CameraEffects
{
    /// <summary>
    /// Serializable, so Unity can store instances as fields of other objects and show them in the
    /// inspector.
    /// </summary>
    [System.Serializable]
    public class CameraEffect
    {
        /// <summary>
        /// Six effect kinds, each handled by one case in SetToCamera.
        /// </summary>
        public enum CameraEffectTypes
        {
            Beautify,
            AmplifyColor,
            Bloom,
            Distortion,
            RetroPixel,
            MotionBlur
        }

        [SerializeField] private CameraEffectTypes cameraEffectType = default;
        /// <summary>
        /// When true, the effect is added even if the device quality setting disables camera
        /// effects.
        /// </summary>
        [SerializeField] private bool important = default;
        /// <summary>
        /// Copied onto the component's enabled flag, so a disabled effect is still added but stays
        /// inactive.
        /// </summary>
        [SerializeField] private bool enabled = true;

        /// <summary>
        /// ShowIf refers to the type field by its name string, so renaming cameraEffectType would
        /// stop these fields from hiding.
        /// </summary>
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.Beautify)] private BeautifyProfile beautifyProfile = default;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.AmplifyColor)] private Texture amplifyColorLUT = default;
        /// <summary>
        /// Range limits only the inspector slider; the value is passed on without clamping.
        /// </summary>
        [SerializeField, Range(0.0f, 1.0f), ShowIf("cameraEffectType", CameraEffectTypes.AmplifyColor)] private float amplifyColorBlendAmount = default;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.Bloom)] private float bloomThreshold = 0.25f;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.Bloom)] private float bloomIntensity = 1.0f;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.Bloom)] private float bloomSize = 1.0f;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.Bloom)] private Shader bloomShader = default;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.Distortion)] private float distortionPower = 1.0f;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.Distortion)] private float distortionScale = 1.0f;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.Distortion)] private Texture distortionTexture = default;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.RetroPixel)] private int retroPixelResolutionFactor = 240;
        /// <summary>
        /// All eight colors are passed on because numColors is fixed at 8; unset colors stay at the
        /// default, transparent black.
        /// </summary>
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.RetroPixel)] private Color retroPixelColor0 = default;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.RetroPixel)] private Color retroPixelColor1 = default;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.RetroPixel)] private Color retroPixelColor2 = default;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.RetroPixel)] private Color retroPixelColor3 = default;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.RetroPixel)] private Color retroPixelColor4 = default;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.RetroPixel)] private Color retroPixelColor5 = default;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.RetroPixel)] private Color retroPixelColor6 = default;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.RetroPixel)] private Color retroPixelColor7 = default;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.MotionBlur)] private float motionBlurAmount = 1.0f;
        [SerializeField, ShowIf("cameraEffectType", CameraEffectTypes.MotionBlur)] private Shader motionBlurShader = default;

        // Methods.
        public Component SetToCamera(Camera _camera)
        {
            // Quality gate: when the device setting disables camera effects, only effects marked
            // important are added.
            if (!important && !Cores.Settings.Device.Quality.CameraEffect)
                return null;

            switch (cameraEffectType)
            {
                case CameraEffectTypes.Beautify:
                    Beautify beautify = _camera.gameObject.AddComponent<Beautify>();
                    beautify.enabled = enabled;
                    // Quality is fixed to BestPerformance whatever the device quality level; the
                    // profile supplies the other settings.
                    beautify.quality = BEAUTIFY_QUALITY.BestPerformance;
                    beautify.profile = beautifyProfile;
                    return beautify;
                case CameraEffectTypes.AmplifyColor:
                    AmplifyColorEffect amplifyColor = _camera.gameObject.AddComponent<AmplifyColorEffect>();
                    amplifyColor.enabled = enabled;
                    // The quality level is fixed at Mobile regardless of device settings.
                    amplifyColor.QualityLevel = AmplifyColor.Quality.Mobile;
                    amplifyColor.LutTexture = amplifyColorLUT;
                    amplifyColor.BlendAmount = amplifyColorBlendAmount;
                    return amplifyColor;
                case CameraEffectTypes.Bloom:
                    UnityStandardAssets.ImageEffects.BloomOptimized bloom = _camera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.BloomOptimized>();
                    bloom.enabled = enabled;
                    bloom.threshold = bloomThreshold;
                    bloom.intensity = bloomIntensity;
                    bloom.blurSize = bloomSize;
                    bloom.fastBloomShader = bloomShader;
                    return bloom;
                case CameraEffectTypes.Distortion:
                    DistortionImageEffect distortion = _camera.gameObject.AddComponent<DistortionImageEffect>();
                    distortion.enabled = enabled;
                    distortion.distortionPower = distortionPower;
                    distortion.distortionScale = distortionScale;
                    distortion.distortionTexture = distortionTexture;
                    return distortion;
                case CameraEffectTypes.RetroPixel:
                    AlpacaSound.RetroPixel retroPixel = _camera.gameObject.AddComponent<AlpacaSound.RetroPixel>();
                    retroPixel.enabled = enabled;
                    retroPixel.resolutionFactor = retroPixelResolutionFactor;
                    // Set to 8 to match the eight color fields copied below.
                    retroPixel.numColors = 8;
                    retroPixel.color0 = retroPixelColor0;
                    retroPixel.color1 = retroPixelColor1;
                    retroPixel.color2 = retroPixelColor2;
                    retroPixel.color3 = retroPixelColor3;
                    retroPixel.color4 = retroPixelColor4;
                    retroPixel.color5 = retroPixelColor5;
                    retroPixel.color6 = retroPixelColor6;
                    retroPixel.color7 = retroPixelColor7;
                    return retroPixel;
                case CameraEffectTypes.MotionBlur:
                    UnityStandardAssets.ImageEffects.MotionBlur motionBlur = _camera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
                    motionBlur.enabled = enabled;
                    motionBlur.blurAmount = motionBlurAmount;
                    motionBlur.shader = motionBlurShader;
                    return motionBlur;
            }

            // Reached only for a type value outside the six named cases, in which case no
            // component is added.
            return null;
        }
    }
}
