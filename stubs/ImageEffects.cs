// Stand-in for the camera image effects (UnityStandardAssets.ImageEffects, Kino, BeautifyEffect, AmplifyColor,
// AlpacaSound, global AmplifyColorEffect, DistortionImageEffect and the ImageSequenceOut frame recorder): plain
// components keeping what is set; nothing is drawn or recorded.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Nothing here reads the shader, so a missing or unsupported one goes unnoticed; the
    /// standard-asset effects check shader support when they start and disable themselves if that
    /// check fails.
    /// </summary>
    public class BloomOptimized : MonoBehaviour
    {
        public float threshold;
        public float intensity;
        public float blurSize;
        public Shader fastBloomShader;
    }

    public class MotionBlur : MonoBehaviour
    {
        public float blurAmount;
        public Shader shader;
    }
}

namespace Kino
{
    public class AnalogGlitch : MonoBehaviour
    {
        public float scanLineJitter { get; set; }
        public float verticalJump { get; set; }
        public float horizontalShake { get; set; }
        public float colorDrift { get; set; }
    }
}

namespace BeautifyEffect
{
    public enum BEAUTIFY_QUALITY
    {
        BestPerformance
    }

    public class BeautifyProfile : ScriptableObject
    {
    }

    public class Beautify : MonoBehaviour
    {
        public BEAUTIFY_QUALITY quality { get; set; }
        public BeautifyProfile profile { get; set; }
    }
}

namespace AmplifyColor
{
    public enum Quality
    {
        Mobile
    }
}

namespace AlpacaSound
{
    public class RetroPixel : MonoBehaviour
    {
        public int resolutionFactor;
        public int numColors;
        public Color color0;
        public Color color1;
        public Color color2;
        public Color color3;
        public Color color4;
        public Color color5;
        public Color color6;
        public Color color7;
    }
}

public class AmplifyColorEffect : MonoBehaviour
{
    public AmplifyColor.Quality QualityLevel;
    public Texture LutTexture;
    public float BlendAmount;
}

public class DistortionImageEffect : MonoBehaviour
{
    public float distortionPower;
    public float distortionScale;
    public Texture distortionTexture;
}

public class ImageSequenceOut : MonoBehaviour
{
    public void StartRecording()
    {
    }

    public void StopRecording()
    {
    }
}
