/*
 * Measures frame rate on every Update from unscaled delta time. It tracks the current FPS, a
 * rolling average over the last averageSamples frames, and min and max values that reset after ten
 * seconds without a new extreme. For each game, StartAverageFpsGame clears everything,
 * AddAverageFpsGame records the current rolling average, and AverageFpsGame returns the rounded
 * mean of those recordings, which the analytics game-over event reports. The static wrappers do
 * nothing, or return -1, when no instance exists.
 */
using SmartUnity;
using System.Collections.Generic;
using UnityEngine;

namespace Cores.Analytics
{
    public class Performance : MonoBehaviorSingle<Performance>
    {
        // FIELDS
        // ============================
        [SerializeField]
        private float currentFps;
        [SerializeField]
        private float averageFps;
        [SerializeField]
        private float minFps;
        [SerializeField]
        private float maxFps;

        // b fields
        // average samples
        [SerializeField]
        private int averageSamples = 200;
        List<float> averageFpsSamples = new List<float>();

        // min max fps
        private float timeToResetMinFpsPassed;
        /// <summary>
        /// Whole seconds; zero or less turns off the timed min/max reset.
        /// </summary>
        private int timeToResetMinMaxFps = 10;      // secondes
        private float timeToResetMaxFpsPassed;

        // time
        private float unscaledDeltaTime;


        // fps memory
        List<float> averageFpsGames = new List<float>();


        // METHODS UNITY
        // ============================
        private void Update()
        {
            // Unscaled time keeps the measurement independent of Time.timeScale, so slow motion or
            // pause does not distort FPS.
            unscaledDeltaTime = Time.unscaledDeltaTime;

            // counter
            timeToResetMinFpsPassed += unscaledDeltaTime;
            timeToResetMaxFpsPassed += unscaledDeltaTime;

            // current
            currentFps = 1.0f / unscaledDeltaTime;

            // average
            averageFps = 0;

            // Once the window is full, the newest sample is added and the oldest dropped, so the
            // count stays at averageSamples (200 by default). Lowering averageSamples at runtime
            // does not shrink an already larger list.
            if (averageFpsSamples.Count >= averageSamples)
            {
                averageFpsSamples.Add(currentFps);
                averageFpsSamples.RemoveAt(0);
            }
            else
            {
                averageFpsSamples.Add(currentFps);
            }

            for(int i = 0; i < averageFpsSamples.Count; i++)
                averageFps += averageFpsSamples[i];

            // A sample was always just added, so the count is at least 1 and this never divides by
            // zero.
            averageFps /= averageFpsSamples.Count;
            

            // reset min max
            if(timeToResetMinMaxFps > 0)
            {
                // An extreme that has not been refreshed for more than timeToResetMinMaxFps
                // seconds is zeroed. The checks below treat zero as unset, so the current frame
                // becomes the new min or max.
                if (timeToResetMinFpsPassed > timeToResetMinMaxFps)
                {
                    minFps = 0;
                    timeToResetMinFpsPassed = 0;
                }

                if (timeToResetMaxFpsPassed > timeToResetMinMaxFps)
                {
                    maxFps = 0;
                    timeToResetMaxFpsPassed = 0;
                }
            }

            // xfps
            if(currentFps < minFps || minFps <= 0)
            {
                minFps = currentFps;
                timeToResetMinFpsPassed = 0;
            }

            if (currentFps > maxFps || maxFps <= 0)
            {
                maxFps = currentFps;
                timeToResetMaxFpsPassed = 0;
            }
        }

        
        // METHODS PUBLICS
        // ============================
        public static void StartAverageFpsGame()
        {
            // Unity's object bool test also treats a destroyed instance as missing.
            if (!instance) return;
            instance._StartAverageFpsGame();
        }

        public static void AddAverageFpsGame()
        {
            if (!instance) return;
            instance._AddAverageFpsGame();
        }

        public static int AverageFpsGame()
        {
            if (!instance) return -1;
            return instance._AverageFpsGame();
        }


        // METHODS PRIVATES
        // ============================
        void _StartAverageFpsGame()
        {
            // Clears the rolling window too, so the first average of a game is built only from
            // that game's frames.
            currentFps = 0;
            averageFps = 0;
            minFps = 0;
            maxFps = 0;

            timeToResetMinFpsPassed = 0;
            timeToResetMaxFpsPassed = 0;

            averageFpsSamples.Clear();
            averageFpsGames.Clear();
        }

        void _AddAverageFpsGame()
        {
            // Stores the rolling average at the moment of the call, not a mean over the whole
            // game.
            averageFpsGames.Add(averageFps);
        }

        int _AverageFpsGame()
        {
            // Recordings 58, 60 and 61 give 179 / 3 = 59.67, rounded to 60. With no recordings,
            // the current rolling average is rounded instead.
            if(averageFpsGames.Count > 0)
            {
                float _fpsAverage = 0;
                for(int i = 0; i < averageFpsGames.Count; i++)
                    _fpsAverage += averageFpsGames[i];

                return Mathf.RoundToInt(_fpsAverage / (float) averageFpsGames.Count);
            }
            else
            {
                return Mathf.RoundToInt(averageFps);
            }
        }
    }
}
