/*
 * Plays the rewind effect: a sound on the assigned AudioSource and a timed analog glitch.
 * StartVisual zeroes the glitch settings, enables the glitch, and drives an iTween value from 0 to
 * 1 over the given duration. iTween calls RewindOnUpdate on each step and RewindOnComplete at the
 * end, which disables the glitch.
 */
using Kino;
using UnityEngine;
using SmartUnity;

namespace Cores.Cameras
{
    public class Rewind : MonoBehaviorSingle<Rewind>
    {
        // FIELDS
        // ============================
        [SerializeField]
        private AnalogGlitch analogGlitch;

        [SerializeField]
        private AnimationCurve rewindEffectCurve;

        [SerializeField]
        private AudioSource rewindAudioSource;

        // METHODS PUBLICS
        // ============================
        public static void StartAudio()
        {
            if (!instance) return;
            instance.rewindAudioSource.Play();
        }

        public static void StartVisual(float _duration)
        {
            if (!instance) return;

            instance.analogGlitch.enabled = true;
            instance.analogGlitch.scanLineJitter = 0.0f;
            instance.analogGlitch.verticalJump = 0.0f;
            instance.analogGlitch.horizontalShake = 0.0f;
            instance.analogGlitch.colorDrift = 0.0f;

            // iTween finds the callbacks by their string names on the instance's GameObject, so
            // renaming RewindOnUpdate or RewindOnComplete breaks them without a compile error.
            iTween.ValueTo(instance.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", _duration,
                "easetype", iTween.EaseType.linear, "onupdate", "RewindOnUpdate", "oncomplete", "RewindOnComplete"));
        }

        // METHODS PRIVATES
        // ============================
        void RewindOnUpdate(float _value)
        {
            // The curve maps linear progress to intensity. An evaluation of 0.5 gives a jitter of
            // 0.25, a shake of 0.025 and a drift of 0.25, while verticalJump stays at 0.
            float _evaluate = rewindEffectCurve.Evaluate(_value);

            analogGlitch.scanLineJitter = Mathf.Lerp(0.0f, 0.5f, _evaluate);
            analogGlitch.horizontalShake = Mathf.Lerp(0.0f, 0.05f, _evaluate);
            analogGlitch.colorDrift = Mathf.Lerp(0.0f, 0.5f, _evaluate);
        }

        void RewindOnComplete()
        {
            analogGlitch.enabled = false;
        }
    }
}
