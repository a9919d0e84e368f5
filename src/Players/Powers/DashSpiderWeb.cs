/*
 * Dash power. Activation fades the player's move factor up to moveFactor, pulses the camera motion
 * blur and plays a shake. While the power is active, every Spiderweb overlapping the player's
 * collision sphere on the power layer is deactivated each frame. Deactivation fades the move
 * factor back to 1, and death snaps it to 1.
 */
using UnityEngine;
using SmartCameraShakes;
using UnityStandardAssets.ImageEffects;
using SmartUnity;
using System.Collections.Generic;
using Planets.Props;
using Consts;
using Cores.Cameras;
using Cores.Games;
using Time = Cores.Games.Time;
using Coroutine = SmartUnity.Coroutine;

namespace Players.Powers
{
    /// <summary>
    /// Power for dash, destroy Spider web and applying a camera shake
    /// </summary>
    public class DashSpiderweb : Power
    {
        [Header("Dash Spider Web")]
        [SerializeField] private float moveFactor = 3f;
        /// <summary>
        /// Short fade in and longer fade out: with the defaults, speed reaches 3× in 0.05 s and
        /// returns to normal over 0.2 s.
        /// </summary>
        [SerializeField] private float dashStartFadeDuration = 0.05f, dashEndFadeDuration = 0.2f;
        [SerializeField] private float motionBlurAmout = 0.8f, motionBlurDuration = 0.5f;
        [SerializeField] private AnimationCurve motionBlurAmoutCurve;
        private MotionBlur motionBlur;

        [SerializeField] private Shake shake;

        public override void ActivatePower(System.Action _callback = null)
        {
            if (!motionBlur) motionBlur = Manager.Camera.GetComponent<MotionBlur>();

            Coroutine.RunCoroutine(MotionBlur());
            Player.Instance.SpeedMoveFactorDesired(moveFactor, dashStartFadeDuration);
            SmartCameraShake.Play(shake);
            _callback?.Invoke();
        }

        public override void DeactivatePower(System.Action _callback = null)
        {
            Player.Instance.SpeedMoveFactorDesired(1, dashEndFadeDuration);
            _callback?.Invoke();
        }

        public override void ResetPower(System.Action _callback = null)
        {
            _callback?.Invoke();
        }

        public override void DeathResetPower(System.Action _callback = null)
        {
            // Zero duration makes Player.Update snap the factor to 1 on its next idle, start or
            // run frame.
            Player.Instance.SpeedMoveFactorDesired(1, 0);
            _callback?.Invoke();
        }

        /// <summary>
        /// Methode triggered every frame while power is running
        /// </summary>
        public override void UpdatePower()
        {
            // Reuses the player's collision sphere but with the PowerTrigger layer mask. Colliders
            // without a Spiderweb are ignored, and webs that are already inactive are skipped.
            Collider[] colliders = Physics.OverlapSphere(Player.Instance.CollisionCenterPosition, Player.Instance.CollisionRadius, Consts.Layers.PowerTrigger.Mask);
            foreach (Collider coll in colliders)
            {
                Spiderweb spiderweb = coll.GetComponent<Spiderweb>();
                if (spiderweb && spiderweb.Activated) spiderweb.Deactivate(true);
            }
        }

        /// <summary>
        /// Same pulse pattern as the bloom in BulletTime: blurAmount follows the curve times
        /// motionBlurAmout over motionBlurDuration, then the effect is disabled. Nothing happens if
        /// the camera has no MotionBlur.
        /// </summary>
        private System.Collections.Generic.IEnumerator<float> MotionBlur()
        {
            if (motionBlur)
            {
                float timeStart = Time.CurrentReal;
                float percent = 0;

                motionBlur.enabled = true;

                while (percent < 1)
                {
                    percent = (Time.CurrentReal - timeStart) / motionBlurDuration;
                    if (percent > 1) percent = 1;

                    motionBlur.blurAmount = motionBlurAmoutCurve.Evaluate(percent) * motionBlurAmout;

                    yield return Coroutine.WaitForOneFrame;
                }

                motionBlur.enabled = false;
            }
        }
    }
}
