namespace Ambiants
{
    using Cores;
    using Cores.Datas;
    using Cores.Saves;
    using System.Collections.Generic;
    using SmartUnity;
    using Sirenix.OdinInspector;
    using UnityEngine;

    /// <summary> <see cref="Ambient"/> plays the music <see cref="Clip"/> and the ambient <see cref="Clip"/>s and fades them with the game state. </summary>
    public class Ambient : MonoBehaviour
    {
        #region Fields
        /// <summary> <see cref="static"/> current instance, cleared in <see cref="OnDestroy"/>. </summary>
        private static Ambient instance;
        /// <summary> <see cref="bool"/> <see cref="activated"/> as default <see langword="true"/>, updated in <see cref="Awake"/> from the music setting. </summary>
        private bool activated = true;
        /// <summary> <see cref="Clip"/> <see cref="musicClip"/>. </summary>
        [SerializeField]
        private Clip musicClip;
        /// <summary> <see cref="List{T}"/> of <see cref="Clip"/> <see cref="ambiantClips"/>. </summary>
        [SerializeField]
        private List<Clip> ambiantClips = new List<Clip>();
        #endregion Fields

        #region Methods
        /// <summary> <see cref="static"/> activate <see cref="gameObject"/> depending on <paramref name="_value"/>. </summary>
        public static void Activate(bool _value) 
        {
            // Every static call is a no-op when no Ambient exists or it was destroyed.
            if (!instance) return;

            // Disabling the object also stops its AudioSources; each Clip then replays only if it
            // was playing before.
            instance.activated = _value;
            instance.gameObject.SetActive(_value);
            instance.musicClip.Activate();
            foreach (Clip _clip in instance.ambiantClips)
            {
                _clip.Activate();
            }
        }
        /// <summary> <see cref="static"/> fade the pitch of every <see cref="Clip"/>. </summary>
        public static void FadePitch(float _start, float _end, float _time)
        {
            if (!instance) return;

            instance.musicClip.FadePitch(_start, _end, _time);
            foreach (Clip _clip in instance.ambiantClips)
            {
                _clip.FadePitch(_start, _end, _time);
            }
        }
        /// <summary> <see cref="static"/> fade in the ambient clips. </summary>
        public static void GameAwake()
        {
            // Ambient clips go from silent to full over 2 s.
            if (!instance) return;

            foreach (Clip _clip in instance.ambiantClips)
            {
                _clip.FadeVolumeInPercent(0f, 1f, 2f);
            }
        }
        /// <summary> <see cref="static"/> fade in the music and fade out the ambient clips. </summary>
        public static void GameStart()
        {
            if (!instance) return;

            // Music comes in nearly at once (0.1 s) while ambience fades out over 1 s.
            instance.musicClip.FadeVolumeInPercent(0f, Sound.GameVolumeMusic, Sound.GameStartFadeMusic);
            foreach (Clip _clip in instance.ambiantClips)
            {
                _clip.FadeVolumeInPercent(1f, Sound.GameVolumeAmbiant, Sound.GameStartFadeAmbiant);
            }
        }
        /// <summary> <see cref="static"/> fade out the music and fade in the ambient clips. </summary>
        public static void GameDeath()
        {
            if (!instance) return;

            instance.musicClip.FadeVolumeInPercent(1f, Sound.DeathVolumeMusic, Sound.GameDeathFadeMusic);
            foreach (Clip _clip in instance.ambiantClips)
            {
                _clip.FadeVolumeInPercent(0f, Sound.DeathVolumeAmbiant, Sound.GameDeathFadeAmbiant);
            }
        }
        /// <summary> <see cref="static"/> lower the music and bring the ambient clips to half. </summary>
        public static void GamePause()
        {
            if (!instance) return;

            // Music drops to 10% and ambience rises to half during pause; GameResume assumes these
            // exact levels as its start values.
            instance.musicClip.FadeVolumeInPercent(1f, Sound.PauseVolumeMusic, Sound.GamePauseFadeMusic);
            foreach (Clip _clip in instance.ambiantClips)
            {
                _clip.FadeVolumeInPercent(0f, Sound.PauseVolumeAmbiant, Sound.GamePauseFadeAmbiant);
            }
        }
        /// <summary> <see cref="static"/> restore the music and fade out the ambient clips. </summary>
        public static void GameResume()
        {
            if (!instance) return;

            // Starts from the pause levels: music 0.1 to 1 and ambience 0.5 to 0 over 3 s.
            instance.musicClip.FadeVolumeInPercent(Sound.PauseVolumeMusic, Sound.GameVolumeMusic, Sound.GameResumeFadeMusic);
            foreach (Clip _clip in instance.ambiantClips)
            {
                _clip.FadeVolumeInPercent(Sound.PauseVolumeAmbiant, Sound.GameVolumeAmbiant, Sound.GameResumeFadeAmbiant);
            }
        }
        /// <summary> <see cref="static"/> fade out the ambient clips over <paramref name="_duration"/>. </summary>
        public static void GameStop(float _duration = 0.5f)
        {
            if (!instance) return;

            foreach (Clip _clip in instance.ambiantClips)
            {
                // Starts from full regardless of the current level, so a quieter clip jumps to
                // full before fading.
                _clip.FadeVolumeInPercent(1f, 0f, _duration);
            }
        }
        #endregion Methods

        #region Event Methods
        /// <summary> <see cref="MonoBehaviour-Awake"/> sets the instance, initializes the clips and activates the <see cref="GameObject"/> from the music setting. </summary>
        public void Awake() 
        {
            // A later Ambient replaces the instance reference; destroying either clears it.
            instance = this;

            // Clips must be initialized before any fade, since they create the AudioSources used
            // later. Only ambient clips start at a random point.
            musicClip.Initialize(this, false);
            foreach (Clip _clip in ambiantClips)
            {
                _clip.Initialize(this, true);
            }

            // The object starts hidden when music is off in the saved settings.
            activated = Cores.Saves.Manager.SaveSetting.MusicEnabled;
            instance.gameObject.SetActive(activated); 
        }
        public void Update() { }
        /// <summary> <see cref="MonoBehaviour-OnDestroy"/> clears the instance. </summary>
        public void OnDestroy() { instance = null; }
        #endregion Event Methods
    }
}
