/*
 * Game clock driven by the game state. Each frame it works out four deltas, scaled, real,
 * play-scaled and play-real, and adds them to matching totals. Pause states freeze all of them,
 * and the other non-run states run only the plain clocks while easing speed back to 1. Only Run
 * advances the play clocks and applies the speed fade that SpeedDesired starts.
 */
using UnityEngine;

namespace Cores.Games {
    public class Time : MonoBehaviour {

        private static float speedDesired = 1f;
        private static float speed = 1f;
        private static float current = 0f;
        private static float delta = 0f;
        private static float currentReal = 0f;
        private static float deltaReal = 0f;
        private static float currentPlay = 0f;
        private static float deltaPlay = 0f;
        private static float currentPlayReal = 0f;
        private static float deltaPlayReal = 0f;

        private Game game;
        
        private static float speedFadeDuration;
        private static float speedFadeStart;
        private static float speedFadeTimeStart;

        /// <summary>
        /// Starts a fade from the current speed to _speedDesired over _speedFadeDuration, timed
        /// with UnityEngine.Time.time rather than this class's clocks, so time spent in a pause
        /// still counts toward the fade.
        /// </summary>
        public static void SpeedDesired(float _speedDesired, float _speedFadeDuration) {
            speedDesired = _speedDesired;
            speedFadeDuration = _speedFadeDuration;
            speedFadeStart = speed;
            speedFadeTimeStart = UnityEngine.Time.time;
        }

        public static float Speed {
            get {
                return speed;
            }
        }

        public static float Current {
            get {
                return current;
            }
        }

        public static float Delta {
            get {
                return delta;
            }
        }

        public static float CurrentReal {
            get {
                return currentReal;
            }
        }

        public static float DeltaReal {
            get {
                return deltaReal;
            }
        }

        public static float CurrentPlay {
            get {
                return currentPlay;
            }
        }

        public static float DeltaPlay {
            get {
                return deltaPlay;
            }
        }

        public static float CurrentPlayReal {
            get {
                return currentPlayReal;
            }
        }

        public static float DeltaPlayReal {
            get {
                return deltaPlayReal;
            }
        }

        public void Awake() {
            game = Game.Instance;
        }

        public void Update() {
            switch (game.State) {

                case Game.States.OnResume:
                case Game.States.OnPause:
                case Game.States.Pause:
                case Game.States.AutoPause:
                    //Time Play
                    delta = 0;
                    deltaReal = 0;
                    deltaPlay = 0;
                    deltaPlayReal = 0;
                    break;

                case Game.States.Awake:
                case Game.States.Idle:
                case Game.States.OnStart:
                case Game.States.OnDeath:
                case Game.States.Death:
                    // A Lerp with deltaTime as the factor moves speed a small share of the gap
                    // each frame: from 2 with deltaTime 0.016 it becomes 1.984.
                    speed = Mathf.Lerp(speed, 1f, UnityEngine.Time.deltaTime);
                    delta = UnityEngine.Time.deltaTime * speed;
                    deltaReal = UnityEngine.Time.deltaTime;
                    //Time Play
                    deltaPlay = 0;
                    deltaPlayReal = 0;
                    break;

                case Game.States.Run:
                    // fadeRemaining runs from 1 at the start down to 0; fading speed 1 to 2 over 2
                    // seconds, 0.5 seconds in gives 0.75 and speed 1.25. A zero duration makes the
                    // quotient infinite or NaN, and both fail the > 0 test, so speed jumps
                    // straight to speedDesired.
                    float fadeRemaining = 1f - (UnityEngine.Time.time - speedFadeTimeStart)/speedFadeDuration;
                    if(fadeRemaining > 0){
                        speed = Mathf.Lerp(speedDesired, speedFadeStart, fadeRemaining);
                    }else{
                        speed = speedDesired;
                    }
                    delta = UnityEngine.Time.deltaTime * speed;
                    deltaReal = UnityEngine.Time.deltaTime;
                    //Time Play
                    deltaPlay = UnityEngine.Time.deltaTime * speed;
                    deltaPlayReal = UnityEngine.Time.deltaTime;
                    break;
            }

            // The totals add this frame's deltas, so a zeroed delta freezes the matching clock.
            current += delta;
            currentReal += deltaReal;
            currentPlay += deltaPlay;
            currentPlayReal += deltaPlayReal;
        }
    }
}
