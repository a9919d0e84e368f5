/*
 * Builds a camera offset matrix each frame from noise, scaled by the move and rotate extents and
 * by a fade envelope. Initialize stamps the start time, the end time and a random seed, and has to
 * run before ComputeMatrix or IsDone give meaningful results. Stop can only bring the end earlier.
 * The envelope is the smaller of the fade-in from the start and the fade-out toward the end, so
 * one formula in ComputeMatrix yields both ramps.
 */
using UnityEngine;

namespace SmartCameraShakes
{
    /// <summary>
    /// A procedural camera shake: noise on position and rotation within the extents, faded in
    /// and out. A duration of 0 shakes until Stop.
    /// </summary>
    [CreateAssetMenu(fileName = "Shake", menuName = "Smart Camera Shake/Shake")]
    public class Shake : ScriptableObject
    {
        /// <summary>
        /// The shape of the fade in and out: None cuts at once.
        /// </summary>
        public enum SmoothTypes
        {
            None,
            Linear,
            Smooth
        }

        /// <summary>
        /// How each axis is sampled: Perlin and Sine vary smoothly with time, while Random draws a
        /// fresh value on every call.
        /// </summary>
        public enum NoiseTypes
        {
            Perlin,
            Sine,
            Random
        }

        [SerializeField] private SmoothTypes smoothType = SmoothTypes.Smooth;
        [SerializeField] private NoiseTypes noiseType = NoiseTypes.Perlin;
        [SerializeField] private Vector3 moveExtent = Vector3.zero;
        [SerializeField] private Vector3 rotateExtent = Vector3.one;
        [SerializeField] private float speed = 10f;
        [SerializeField] private float duration = 0.5f;
        [SerializeField] private float fadeDuration = 0.1f;

        private float timeStart;
        private float timeEnd;
        private float seed;

        public static Shake Create(SmoothTypes _smooth, NoiseTypes _noise, Vector3 _moveExtent, Vector3 _rotateExtent, float _speed)
        {
            // A duration of 0 makes Initialize set the end to infinity, so this shake runs until
            // Stop.
            return Create(_smooth, _noise, _moveExtent, _rotateExtent, _speed, 0f);
        }

        public static Shake Create(SmoothTypes _smooth, NoiseTypes _noise, Vector3 _moveExtent, Vector3 _rotateExtent, float _speed, float _duration)
        {
            // Only the listed fields are set; fadeDuration keeps its default of 0.1 seconds.
            Shake shake = CreateInstance<Shake>();
            shake.smoothType = _smooth;
            shake.noiseType = _noise;
            shake.moveExtent = _moveExtent;
            shake.rotateExtent = _rotateExtent;
            shake.speed = _speed;
            shake.duration = _duration;
            return shake;
        }

        public void Initialize()
        {
            timeStart = Time.time;
            // With duration 0.5 and a start at time 10, timeEnd is 10.5.
            timeEnd = duration > 0f ? timeStart + duration : float.PositiveInfinity;
            seed = Random.value * 100f;
        }

        /// <summary>
        /// The offset of this frame, to multiply into the camera's view matrix.
        /// </summary>
        public Matrix4x4 ComputeMatrix()
        {
            // With fadeDuration 0.1 and the Linear type, 0.05 s after the start the amplitude is
            // min(0.5, 1) = 0.5. Past timeEnd the second fade is clamped to 0.
            float amplitude = Mathf.Min(Fade(Time.time - timeStart), Fade(timeEnd - Time.time));
            float time = (Time.time - timeStart) * speed;
            Vector3 move = Vector3.Scale(Noise(time, seed), moveExtent) * amplitude;
            // Sampling rotation 50 units away in seed gives it a different curve from position.
            Vector3 rotate = Vector3.Scale(Noise(time, seed + 50f), rotateExtent) * amplitude;
            return Matrix4x4.TRS(move, Quaternion.Euler(rotate), Vector3.one);
        }

        public bool IsDone()
        {
            return Time.time >= timeEnd;
        }

        /// <summary>
        /// Fades the shake out, or ends it at once when _immediate.
        /// </summary>
        public void Stop(bool _immediate = false)
        {
            float end = _immediate || smoothType == SmoothTypes.None ? Time.time : Time.time + fadeDuration;
            // Min keeps an earlier end, so Stop cannot lengthen a shake that is already closing.
            timeEnd = Mathf.Min(timeEnd, end);
        }

        private float Fade(float _time)
        {
            if (smoothType == SmoothTypes.None || fadeDuration <= 0f)
            {
                return 1f;
            }

            float percent = Mathf.Clamp01(_time / fadeDuration);
            // Smooth is smoothstep: at percent 0.5 both types give 0.5, but at 0.25 Smooth gives
            // 0.15625 against Linear's 0.25.
            return smoothType == SmoothTypes.Smooth ? percent * percent * (3f - 2f * percent) : percent;
        }

        /// <summary>
        /// A value in [-1, 1] on each axis.
        /// </summary>
        private Vector3 Noise(float _time, float _seed)
        {
            switch (noiseType)
            {
                case NoiseTypes.Sine:
                    return new Vector3(Mathf.Sin(_time + _seed), Mathf.Sin(_time * 1.3f + _seed * 2f), Mathf.Sin(_time * 0.7f + _seed * 3f));
                case NoiseTypes.Random:
                    // Ignores time and seed, so the offset jumps every frame and speed has no
                    // effect.
                    return Random.insideUnitSphere;
                default:
                    return new Vector3(Perlin(_time, _seed), Perlin(_time, _seed + 10f), Perlin(_time, _seed + 20f));
            }
        }

        private static float Perlin(float _time, float _seed)
        {
            // PerlinNoise returns roughly 0 to 1; doubling it and subtracting 1 centres the value
            // on 0.
            return Mathf.PerlinNoise(_time, _seed) * 2f - 1f;
        }
    }
}
