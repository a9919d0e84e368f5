namespace Planets.Environments
{
    using UnityEngine;

    /// <summary> Flickers the intensity of the attached <see cref="Light"/>. </summary>
    public class StroboscopeLight : MonoBehaviour
    {
        #region Fields
        /// <summary> <see cref="Vector2"/> <see cref="SerializeField"/> <see cref="min"/> <see cref="max"/> <see cref="Light.intensity"/>. </summary>
        [SerializeField]
        private Vector2 stroboscopeLightIntensityRange = Vector2.up;
        /// <summary> <see cref="float"/> <see cref="SerializeField"/> speed of <see cref="Light.intensity"/>. </summary>
        [SerializeField]
        private float stroboscopeSpeed = 1f;
        /// <summary> <see cref="float"/> <see cref="Random.Range(float, float)"/> time offset from zero to <see cref="Mathf.PI"/>. </summary>
        private float randomTime;
        /// <summary> <see cref="Light"/> <see cref="Component"/>. </summary>
        private new Light light;
        #endregion Fields

        #region Event Methods
        /// <summary> <see unitydoc="MonoBehaviour-Awake"/> picks <see cref="randomTime"/> and gets the <see cref="Light"/>. </summary>
        public void Awake()
        {
            // A random phase in [0, π] keeps several lights from flickering in sync.
            randomTime = Random.Range(0f, Mathf.PI);
            light = GetComponent<Light>();
        }
        /// <summary> <see unitydoc="MonoBehaviour-Update"/> <see cref="Light.intensity"/> lerped in <see cref="stroboscopeLightIntensityRange"/> by a clamped signal made of <see cref="Mathf.Sin(float)"/> and <see cref="Mathf.Cos(float)"/>. </summary>
        public void Update()
        {
            // The factor 10 makes a speed of 1 advance the phase 10 radians per second.
            float _t = UnityEngine.Time.time * 10 * stroboscopeSpeed + randomTime;
            // The sum of three waves ranges about ±1.1, clamped to ±0.5 and shifted, so the signal
            // stays in [0, 1] and spends time saturated at the ends, giving hard flashes.
            float _signal = .5f + Mathf.Max(Mathf.Min(((0.375f * Mathf.Sin(_t)) + (0.5f * Mathf.Sin(_t * 3f)) + (0.25f * Mathf.Cos(_t * 5f))), 0.5f), -0.5f);
            // x is the dim and y the bright intensity; the default Vector2.up means 0 to 1.
            light.intensity = Mathf.Lerp(stroboscopeLightIntensityRange.x, stroboscopeLightIntensityRange.y, _signal);
        }
        #endregion Event Methods
    }
}
