/*
 * Base for player powers. During the run state, Update runs a cycle: the power input starts the
 * power, and powerPercent drains from 1 to 0 over powerDuration while UpdatePower runs every
 * frame. The subclass is then deactivated, powerPercent refills to 1 over powerReloadDuration, and
 * the subclass reset makes the power usable again. Subclasses supply the effect through the
 * abstract hooks and invoke the passed callback so the base can play its sounds. Reaching the
 * death state while a power is started skips the rest of the cycle and restores it at once.
 */
using UnityEngine;
using Cores;
using SmartUnity;
using Cores.Saves;
using Cores.Games;
using Time = Cores.Games.Time;
using Coroutine = SmartUnity.Coroutine;

namespace Players
{
    /// <summary>
    /// Power class for set-up differents powers
    /// </summary>
    public abstract class Power : MonoBehaviour
    {
        protected Cores.Game game;

        [Header("Durations")]
        [SerializeField] private float powerDuration;
        [SerializeField] private float powerReloadDuration;
        [SerializeField] private float audioLoopFadeDuration = 0.5f;

        /// <summary>
        /// Both timestamps use Time.CurrentPlayReal, as does the percent math in Update.
        /// </summary>
        protected float powerActivateTime;
        protected float powerDeactivateTime;

        protected float powerPercent = 1f;

        /// <summary>
        /// Nothing in this class changes it; subclasses can, to block activation.
        /// </summary>
        protected bool powerAvailable = true;
        protected bool powerStarted;
        protected bool powerEnded;

        [Header("Audios")]
        [SerializeField] private AudioClip audioClipActivate;
        private AudioSource audioSourceActivate;
        [SerializeField] private AudioClip audioClipLoop;
        private AudioSource audioSourceLoop;
        [SerializeField] private AudioClip audioClipDeactivate;
        private AudioSource audioSourceDeactivate;
        [SerializeField] private AudioClip audioClipReset;
        private AudioSource audioSourceReset;

        /// <summary>
        /// Handle of the running loop fade, kept so FadeLoop can stop it before starting another.
        /// </summary>
        private CoroutineHandle coroutineHandleFadeLoop;

        public float PowerPercent => powerPercent;

        public bool PowerAvailable => powerAvailable;

        public abstract void ActivatePower(System.Action _callback = null);

        public abstract void DeactivatePower(System.Action _callback = null);

        public abstract void ResetPower(System.Action _callback = null);

        public abstract void DeathResetPower(System.Action _callback = null);

        public abstract void UpdatePower();

        /// <summary>
        /// Adds an AudioSource only for each assigned clip; unassigned ones leave their source
        /// null, which the later null checks depend on.
        /// </summary>
        public void Awake()
        {
            game = Cores.Game.Instance;

            if (audioClipActivate)
            {
                audioSourceActivate = gameObject.AddComponent<AudioSource>();
                audioSourceActivate.clip = audioClipActivate;
                audioSourceActivate.playOnAwake = false;
            }

            if (audioClipLoop)
            {
                audioSourceLoop = gameObject.AddComponent<AudioSource>();
                audioSourceLoop.clip = audioClipLoop;
                audioSourceLoop.loop = true;
                audioSourceLoop.playOnAwake = false;
            }

            if (audioClipDeactivate)
            {
                audioSourceDeactivate = gameObject.AddComponent<AudioSource>();
                audioSourceDeactivate.clip = audioClipDeactivate;
                audioSourceDeactivate.playOnAwake = false;
            }

            if (audioClipReset)
            {
                audioSourceReset = gameObject.AddComponent<AudioSource>();
                audioSourceReset.clip = audioClipReset;
                audioSourceReset.playOnAwake = false;
            }
        }

        public void Update()
        {
            if (game.OnStateRun)
            {
                //Activate
                if (Controllers.Controller.CharacterPower() && !powerStarted && powerAvailable)
                {
                    // Sounds play only inside this callback, so a subclass that never invokes it
                    // stays silent. The loop fade from 0 is started just before the loop plays.
                    ActivatePower(() =>
                    {
                        if (Manager.SaveSetting.SoundEnabled) 
                        {
                            if (audioSourceActivate != null) audioSourceActivate.Play();

                            if (audioSourceLoop != null)
                            {
                                FadeLoop(0, 1, audioLoopFadeDuration);

                                audioSourceLoop.Play();
                            }
                        }
                    });
                    // Started is set after the hook returns, and the deactivate block below runs
                    // in this same frame, so UpdatePower first runs right away.
                    powerStarted = true;
                    powerActivateTime = Time.CurrentPlayReal;
                }

                //Deactivate
                if (powerStarted && !powerEnded)
                {
                    UpdatePower();

                    // Linear drain: with powerDuration 2, it is 0.75 at 0.5 s after activation; at
                    // or below 0 it clamps and deactivates once, because powerEnded then blocks
                    // this block.
                    powerPercent = 1f - (Time.CurrentPlayReal - powerActivateTime) / powerDuration;
                    if (powerPercent <= 0)
                    {
                        powerPercent = 0;
                        DeactivatePower(() =>
                        {
                            if (Manager.SaveSetting.SoundEnabled)
                            {
                                if (audioSourceDeactivate != null) audioSourceDeactivate.Play();
                                if (audioSourceLoop != null)
                                {
                                    // The loop source is stopped only when the fade out finishes.
                                    FadeLoop(1, 0, audioLoopFadeDuration, () =>
                                    {
                                        audioSourceLoop.Stop();
                                    });
                                }


                            }
                                

                        });
                        powerEnded = true;
                        powerDeactivateTime = Time.CurrentPlayReal;
                    }
                }

                //Reset
                if (powerStarted && powerEnded)
                {
                    // Refill: with powerReloadDuration 4, it is 0.25 at 1 s after deactivation; at
                    // 1 the power resets and can be started again.
                    powerPercent = (Time.CurrentPlayReal - powerDeactivateTime) / powerReloadDuration;
                    if (powerPercent >= 1)
                    {
                        powerPercent = 1;
                        ResetPower(() =>
                        {
                            if (audioSourceReset != null && Manager.SaveSetting.SoundEnabled) audioSourceReset.Play();
                        });
                        powerStarted = false;
                        powerEnded = false;
                    }
                }
            }

            // Checked outside the run block, and powerStarted is still true while reloading, so a
            // reloading power is also restored here. DeathResetPower gets no callback, so no reset
            // sound plays, and the loop stops without a fade.
            if (game.OnStateDeath && powerStarted)
            {
                powerPercent = 1f;
                DeathResetPower();
                powerStarted = false;
                powerEnded = false;

                if (audioSourceLoop != null) audioSourceLoop.Stop();
            }



        }

        /// <summary>
        /// Stops the previous fade through its handle before starting the new one, so a fade in and
        /// a fade out do not overlap.
        /// </summary>
        public void FadeLoop(float _start, float _end, float _time, System.Action _callback = null)
        {
            Coroutine.KillCoroutines(coroutineHandleFadeLoop);
            coroutineHandleFadeLoop = Coroutine.RunCoroutine(FadeLoopCoroutine(_start, _end, _time, _callback));
        }

        /// <summary>
        /// Counts the remaining time down with UnityEngine's deltaTime. Lerp(end, start, remaining
        /// / total) moves the volume from start to end, e.g. 0 to 1 over 0.5 s gives 0.5 after 0.25
        /// s. A zero time skips the loop and sets the end volume at once, and the callback runs
        /// only after the final volume is set.
        /// </summary>
        private System.Collections.Generic.IEnumerator<float> FadeLoopCoroutine(float _start, float _end, float _time, System.Action _callback = null)
        {
            float timeBuffer = _time;
            while (_time > 0)
            {
                audioSourceLoop.volume = Mathf.Lerp(_end, _start, _time / timeBuffer);

                _time -= UnityEngine.Time.deltaTime;

                yield return Coroutine.WaitForOneFrame;
            }

            audioSourceLoop.volume = _end;

            _callback?.Invoke();
        }
    }
}
