/*
 * Keeps every registered auto-play object in step with the game: while any pause state is active
 * they are paused, otherwise they play, and each change of game speed is passed on.
 */
using UnityEngine;
using SmartUnity;

namespace Cores.Games.GameAutoPlays {
    [DEPRECATEDSingleton(true)]
    public class Manager : DEPRECATEDSingletonManager<Manager, GameAutoPlay> {
        
        private Game game;
        private bool play;
        private float speed;

        /// <summary>
        /// A newly added object gets the current play flag and speed at once, so objects that
        /// register after a change are not left behind.
        /// </summary>
        public override void AddObject(GameAutoPlay _object) {
            base.AddObject(_object);
            if (play) {
                _object.Play();
            } else {
                _object.Pause();
            }
            _object.Speed(speed);
        }

        public void Start() {
            game = Game.Instance;
        }

        /// <summary>
        /// Play and Pause are sent only on a change, not every frame. Auto pause also stops objects
        /// here.
        /// </summary>
        public void Update() {

            if (play) {
                // Play and Pause go out only when the paused-or-not result flips, so objects are
                // not told the same thing every frame.
                if (game.OnStateOnPause || game.OnStatePause || game.OnStateOnResume || game.OnStateAutoPause) {
                    play = false;
                    foreach (GameAutoPlay _object in objects) {
                        _object.Pause();
                    }
                }
            } else {
                if (game.OnStateOnPause == false && game.OnStatePause == false && game.OnStateOnResume == false && game.OnStateAutoPause == false) {
                    play = true;
                    foreach (GameAutoPlay _object in objects) {
                        _object.Play();
                    }
                }
            }
            // speed starts at 0, so the first Update always sends the real speed to every object;
            // objects added before that frame get speed 0.
            if (speed != Time.Speed) {
                speed = Time.Speed;
                foreach (GameAutoPlay _object in objects) {
                    _object.Speed(speed);
                }
            }
        }
    }
}
