/*
 * Slow-motion power. Activation lowers the game Time speed, raises the player's turn factor, drops
 * the music pitch, and plays a bloom pulse and a camera shake. Deactivation fades the same values
 * back to 1 and stops the shake, and on death they are set back with zero-length fades.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using SmartCameraShakes;
using SmartUnity;
using Cores.Cameras;
using Cores.Games;
using Ambiants;
using Time = Cores.Games.Time;
using Coroutine = SmartUnity.Coroutine;

namespace Players.Powers
{
    /// <summary>
    /// Power for slow down player and the game, while applying a camera shake
    /// </summary>
    public class BulletTime : Power
    {
        [Header("Bullet Time")]
        [SerializeField] private float rotationFactor = 2f;
        [SerializeField] private float timeSpeed = 0.25f;
        [SerializeField] private float timeSpeedFadeDuration = 0.75f;
        [SerializeField] private float timeSpeedMusic = 0.5f;

        [SerializeField] private float bloomIntensity = 0.3f;
        [SerializeField] private float bloomFadeDuration = 0.5f;
        [SerializeField] private AnimationCurve bloomIntensityCurve;
        /// <summary>
        /// Fetched from the game camera on first activation; if the camera has none, the bloom
        /// coroutine does nothing.
        /// </summary>
        private BloomOptimized bloomOptimized;

        [SerializeField] private Shake shake;
        /// <summary>
        /// Shake started on activation, kept so that deactivation and death can stop it.
        /// </summary>
        private Shake runningShake;

        public override void ActivatePower(System.Action _callback = null)
        {
            if (!bloomOptimized) bloomOptimized = Manager.Camera.GetComponent<BloomOptimized>();

            // Time speed, turn factor and music pitch (1 down to timeSpeedMusic) all fade over the
            // same timeSpeedFadeDuration.
            Time.SpeedDesired(timeSpeed, timeSpeedFadeDuration);
            Player.Instance.SpeedRotationFactorDesired(rotationFactor, timeSpeedFadeDuration);
            Ambient.FadePitch(1f, timeSpeedMusic, timeSpeedFadeDuration);

            Coroutine.RunCoroutine(BulletTimeBloom());
            Coroutine.RunCoroutine(FadeShake());

            runningShake = SmartCameraShake.Play(shake);
            _callback?.Invoke();
        }

        public override void DeactivatePower(System.Action _callback = null)
        {
            Time.SpeedDesired(1f, timeSpeedFadeDuration);
            Player.Instance.SpeedRotationFactorDesired(1, timeSpeedFadeDuration);
            Ambient.FadePitch(timeSpeedMusic, 1, timeSpeedFadeDuration);

            Coroutine.RunCoroutine(BulletTimeBloom());
            Coroutine.RunCoroutine(FadeShake(true));

            // Stopped with false here; death instead stops it with the default argument, and only
            // if it is still running.
            runningShake.Stop(false);
            _callback?.Invoke();
        }

        public override void ResetPower(System.Action _callback = null)
        {
            _callback?.Invoke();
        }

        public override void DeathResetPower(System.Action _callback = null)
        {
            if (runningShake && !runningShake.IsDone()) runningShake.Stop();

            // Zero durations are passed so values return to normal without a fade; for the turn
            // factor, Player.Update snaps it on its next idle, start or run frame.
            Time.SpeedDesired(1f, 0);
            Player.Instance.SpeedRotationFactorDesired(1, 0);
            Ambient.FadePitch(timeSpeedMusic, 1f, 0);
            _callback?.Invoke();
        }

        /// <summary>
        /// Methode triggered every frame while power is running
        /// </summary>
        public override void UpdatePower()
        {

        }

        private System.Collections.Generic.IEnumerator<float> FadeShake(bool _invert = false)
        {
            float timeStart = Time.CurrentReal;
            float percent = 0;

            while (percent < 1)
            {
                percent = (Time.CurrentReal - timeStart) / timeSpeedFadeDuration;
                if (percent > 1) percent = 1;

                yield return Coroutine.WaitForOneFrame;
            }
        }

        /// <summary>
        /// Bloom pulse timed on Time.CurrentReal: intensity follows the curve as percent goes from
        /// 0 to 1 across bloomFadeDuration, e.g. with 0.5 s, at 0.25 s it is curve(0.5) × 0.3.
        /// Bloom is then disabled. Activation and deactivation each play the full pulse.
        /// </summary>
        private System.Collections.Generic.IEnumerator<float> BulletTimeBloom()
        {
            if (bloomOptimized)
            {
                float timeStart = Time.CurrentReal;
                float percent = 0;

                bloomOptimized.enabled = true;

                while (percent < 1)
                {
                    percent = (Time.CurrentReal - timeStart) / bloomFadeDuration;
                    if (percent > 1) percent = 1;

                    bloomOptimized.intensity = bloomIntensityCurve.Evaluate(percent) * bloomIntensity;

                    yield return Coroutine.WaitForOneFrame;
                }

                bloomOptimized.enabled = false;
            }
        }
    }
}
