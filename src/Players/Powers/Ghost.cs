/*
 * Ghost power. Activating it turns off the player's collision and fades the ghost material's
 * _RimPower from intensityMaterial.y to intensityMaterial.x. Deactivating it waits until the
 * player is no longer in collision, then fades back, and turns collision on again only when that
 * fade ends. The activation callback fires at once; the deactivation callback fires when the wait
 * ends, before the fade completes. DeathResetPower restores collision and the material value
 * instantly.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartUnity;
using Coroutine = SmartUnity.Coroutine;

namespace Players.Powers
{
    public class Ghost : Power
    {
        
        
        [Header("Ghost")]
        
        [SerializeField] private float fadeDuration = 0.5f;
        [SerializeField] private Vector2 intensityImageEffect = new Vector2(0.1f, 0.5f);
        /// <summary>
        /// x is the ghosted rim power and y the normal one, so with the defaults the fade runs from
        /// 3 up to 6.
        /// </summary>
        [SerializeField] private Vector2 intensityMaterial = new Vector2(6, 3);
        [SerializeField] private Material ghostMaterial;

        public void Awake()
        {
            base.Awake();
            // The material starts at the normal rim power.
            ghostMaterial.SetFloat("_RimPower", intensityMaterial.y);
        }

        public override void ActivatePower(System.Action _callback = null)
        {
            Player.Instance.CollisionActivate(false);
            Coroutine.RunCoroutine(Fade(false, null));
            _callback?.Invoke();
        }

        public override void DeactivatePower(System.Action _callback = null)
        {
            // Collision comes back only after InCollision clears and the reverse fade has
            // finished.
            Coroutine.RunCoroutine(DeactivateWaitNoCollision(Player.Instance, () =>
            {
                Coroutine.RunCoroutine(Fade(true, ()=>
                {
                    Player.Instance.CollisionActivate(true);
                }));
                _callback?.Invoke();
            }));
        }

        IEnumerator<float> DeactivateWaitNoCollision(Player _player, System.Action _callback)
        {
            while (_player.InCollision)
                yield return Coroutine.WaitForOneFrame;
            _callback?.Invoke();
        }

        public override void ResetPower(System.Action _callback = null)
        {
            _callback?.Invoke();
        }

        public override void DeathResetPower(System.Action _callback = null)
        {
            Player.Instance.CollisionActivate(true);
            if(ghostMaterial)
                ghostMaterial.SetFloat("_RimPower", intensityMaterial.y);
            _callback?.Invoke();
        }

        public override void UpdatePower()
        {

        }

        IEnumerator<float> Fade(bool _directionInverted = false, System.Action _callback = null)
        {
            float timeStart = Cores.Games.Time.CurrentReal;
            float percent = 0;

            while (percent < 1.0f)
            {
                // Example: with fadeDuration 0.5 and 0.25 of real time elapsed, percent is 0.5 and
                // the rim power is midway, 4.5 with the defaults.
                percent = (Cores.Games.Time.CurrentReal - timeStart) / fadeDuration;
                if (percent > 1.0f)
                    percent = 1.0f;

                float t = percent;
                // The inverted direction runs the value from x back to y for deactivation.
                if (_directionInverted)
                    t = 1 - percent;

                ghostMaterial.SetFloat("_RimPower", Mathf.Lerp(intensityMaterial.y, intensityMaterial.x, t));

                yield return Coroutine.WaitForOneFrame;
            }
            _callback?.Invoke();
        }
    }
}
