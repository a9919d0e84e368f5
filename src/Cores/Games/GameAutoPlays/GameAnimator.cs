/*
 * Ties an Animator to the game's play state: pausing disables the Animator, playing enables it
 * again, and game speed sets its playback speed.
 */
using UnityEngine;

namespace Cores.Games.GameAutoPlays {
    public class GameAnimator : GameAutoPlay {
        protected Animator animator;

        public void Awake() {
            // The base Awake runs first so the manager is cached before Start registers this
            // object.
            base.Awake();
            animator = GetComponent<Animator>();
        }

        protected override void AbstractPlay() {
            animator.enabled = true;
        }

        protected override void AbstractPause() {
            animator.enabled = false;
        }

        protected override void AbstractSpeed(float _speed) {
            animator.speed = _speed;
        }
    }
}
