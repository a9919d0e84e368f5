namespace Ambiants
{
    using Controllers;
    using System.Collections.Generic;
    using SmartUnity;
    using Sirenix.OdinInspector;
    using UnityEngine;

    /// <summary> <see cref="SerializableAttribute"/> <see cref="Clip"/> playing an <see cref="AudioClip"/> in a looping <see cref="AudioSource"/> with volume and pitch fades. </summary>
    [System.Serializable]
    public class Clip
    {
        #region Fields
        /// <summary> <see cref="bool"/> <see cref="activate"/> whether the clip is playing, updated by <see cref="SetVolumeInPercent"/> and default <see langword="false"/>. </summary>
        private bool activate = false;
        /// <summary> <see cref="Ambient"/> <see cref="ambiant"/> holding the <see cref="AudioSource"/>. </summary>
        private Ambient ambiant;
        /// <summary> <see cref="AudioClip"/> <see cref="audioClip"/>. </summary>
        [SerializeField]
        private AudioClip audioClip;
        /// <summary> <see cref="int"/> <see cref="volume"/> of <see cref="Sound"/>. </summary>
        [SerializeField, Range(0, 100)]
        private int volume = 100;
        /// <summary> <see cref="int"/> <see cref="volumeBuffer"/>. </summary>
        private int volumeBuffer = 100;
        /// <summary> <see cref="float"/> <see cref="volumePercent"/> last value given to <see cref="SetVolumeInPercent"/>. </summary>
        private float volumePercent = 1f;
        /// <summary> <see cref="bool"/> <see cref="randomTime"/> the song start at random <see cref="AudioSource.time"/>. </summary>
        private bool randomTime;
        /// <summary> <see cref="AudioSource"/> <see cref="audioClip"/>. </summary>
        private AudioSource audioSource;
        /// <summary> <see cref="CoroutineHandle"/> <see cref="coroutineHandleFadeVolume"/> to <see cref="SmartUnity.Coroutine"/> for stop <see cref="FadeVolumeInPercent"/>. </summary>
        private CoroutineHandle coroutineHandleFadeVolume;
        /// <summary> <see cref="CoroutineHandle"/> <see cref="coroutineHandleFadePitch"/> to <see cref="SmartUnity.Coroutine"/> for stop <see cref="FadePitch"/>. </summary>
        private CoroutineHandle coroutineHandleFadePitch;
        #endregion Fields

        #region Methods
        /// <summary> Add an <see cref="AudioSource"/> on <see cref="ambiant"/>, store <see cref="randomTime"/> and update <see cref="bool"/> <see cref="activate"/> with false. </summary>
        public void Initialize(Ambient _ambient, bool _randomTime)
        {
            ambiant = _ambient;
            randomTime = _randomTime;
            
            // Each Clip adds its own AudioSource to the Ambient object, so sources pile up if
            // Initialize is called again.
            audioSource = ambiant.gameObject.AddComponent<AudioSource>();
            audioSource.clip = audioClip;
            // Starts silent and stopped; the first fade with a positive percent starts playback.
            audioSource.volume = 0;
            
            volumePercent = 0;
            audioSource.playOnAwake = false;
            audioSource.loop = true;

            activate = false;
        }
        /// <summary> <see cref="AudioSource"/> <see cref="AudioSource.Play"/>. </summary>
        public void Activate()
        {
            // Only restarts a clip that was playing, used after the object is re-enabled.
            if (activate)
            {
                if (randomTime)
                {
                    audioSource.time = Random.Range(0f, audioClip.length);
                }
                audioSource.Play();
            }
        }
        /// <summary> Update <see cref="AudioSource"/> <see cref="AudioSource.volume"/> of <see cref="volume"/> than activate <see cref="AudioSource"/> or not. Used as <see langword="set"/> of <see cref="float"/> <see cref="volumePercent"/>. </summary>
        public void SetVolumeInPercent(float _percent)
        {
            volumePercent = _percent;
            // Percent 0–1 scales the clip's 0–100 volume; volume 80 at 0.5 gives 0.4.
            audioSource.volume = Mathf.Lerp(0f, volume / 100f, _percent);

            // Reaching zero stops playback so a silent source does not keep running; any positive
            // value restarts it.
            if (_percent <= 0f)
            {
                activate = false;
                audioSource.Stop();
            }
            else if (!activate)
            {
                activate = true;
                if (randomTime)
                {
                    audioSource.time = Random.Range(0f, audioClip.length);
                }
                audioSource.Play();
            }
        }
        /// <summary> <see cref="SmartUnity.Coroutine.KillCoroutines(CoroutineHandle[])"/> of <see cref="coroutineHandleFadeVolume"/> than update by <see cref="SmartUnity.Coroutine.RunCoroutine(IEnumerator{float})"/> of <see cref="FadeVolumeInPercentCoroutine"/>. </summary>
        public void FadeVolumeInPercent(float _start, float _end, float _time, System.Action _callback = null)
        {
            // Killing the previous fade first keeps two fades from fighting over the volume.
            SmartUnity.Coroutine.KillCoroutines(coroutineHandleFadeVolume);
            coroutineHandleFadeVolume = SmartUnity.Coroutine.RunCoroutine(FadeVolumeInPercentCoroutine(_start, _end, _time, _callback));
        }
        /// <summary> While <paramref name="_time"/> is positive, <see cref="SetVolumeInPercent(float)"/> from <paramref name="_start"/> to <paramref name="_end"/> and wait one frame. Then <see cref="SetVolumeInPercent(float)"/> final <paramref name="_end"/> and invoke <paramref name="_callback"/> if not <see langword="null"/>. </summary>
        private IEnumerator<float> FadeVolumeInPercentCoroutine(float _start, float _end, float _time, System.Action _callback = null)
        {
            float timeBuffer = _time;

            while (_time > 0f)
            {
                // Lerp from end to start by remaining time, so it begins at start and moves toward
                // end; a time of 0 or less skips the loop and jumps to end.
                SetVolumeInPercent(Mathf.Lerp(_end, _start, _time / timeBuffer));
                _time -= Time.deltaTime;

                yield return SmartUnity.Coroutine.WaitForOneFrame;
            }

            // The last frame may overshoot, so end is set exactly.
            SetVolumeInPercent(_end);

            if (_callback != null)
            {
                _callback();
            }
        }
        /// <summary> <see cref="SmartUnity.Coroutine.KillCoroutines(CoroutineHandle[])"/> of <see cref="coroutineHandleFadePitch"/> than update by <see cref="SmartUnity.Coroutine.RunCoroutine(IEnumerator{float})"/> of <see cref="FadePitchCoroutine"/>. </summary>
        public void FadePitch(float _start, float _end, float _time, System.Action _callback = null)
        {
            // A new pitch fade cancels the running one.
            SmartUnity.Coroutine.KillCoroutines(coroutineHandleFadePitch);
            coroutineHandleFadePitch = SmartUnity.Coroutine.RunCoroutine(FadePitchCoroutine(_start, _end, _time, _callback));
        }
        /// <summary> While <paramref name="_time"/> is positive, set <see cref="AudioSource.pitch"/> from <paramref name="_start"/> to <paramref name="_end"/> and wait one frame. Then set <see cref="AudioSource.pitch"/> final <paramref name="_end"/> and invoke <paramref name="_callback"/> if not <see langword="null"/>. </summary>
        private IEnumerator<float> FadePitchCoroutine(float _start, float _end, float _time, System.Action _callback = null)
        {
            float timeBuffer = _time;
            
            while (_time > 0f)
            {
                // Same remaining-time ratio as the volume fade.
                audioSource.pitch = Mathf.Lerp(_end, _start, _time / timeBuffer);
                _time -= Time.deltaTime;

                yield return SmartUnity.Coroutine.WaitForOneFrame;
            }

            audioSource.pitch = _end;

            if (_callback != null) 
            {
                _callback();
            }
        }
        #endregion Methods
    }
}
