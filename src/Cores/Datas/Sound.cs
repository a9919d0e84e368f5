/*
 * Shared audio tuning numbers: target volumes for music, ambiance and effects in each game phase,
 * and fade values for each phase change.
 */
namespace Cores.Datas {
    public static class Sound {

        /// <summary>
        /// These are mutable static fields, not constants, so a value changed at runtime is seen by
        /// every reader for the rest of the session.
        /// </summary>
        public static float EatVolume = 0.3f;
        public static float DeathVolume = 0.75f;
        public static float AwakeVolumeAmbiant = 1f;

        public static float GameVolumeMusic = 1f;
        public static float GameVolumeAmbiant = 0f;
        public static float DeathVolumeMusic = 0f;
        public static float DeathVolumeAmbiant = 1f;
        public static float PauseVolumeMusic = 0.1f;
        public static float PauseVolumeAmbiant = 0.5f;

        public static float GameAwakeFadeAmbiant = 3f;

        public static float GameStartFadeMusic = 0.1f;
        public static float GameStartFadeAmbiant = 1f;

        public static float GameDeathFadeMusic = 1f;
        public static float GameDeathFadeAmbiant = 3f;

        public static float GamePauseFadeMusic = 1f;
        public static float GamePauseFadeAmbiant = 1f;

        public static float GameResumeFadeMusic = 3f;
        public static float GameResumeFadeAmbiant = 3f;

        public static float GameStopFadeAmbiant = 0.5f;
    }
}
