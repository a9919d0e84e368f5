/*
 * Fires an animator trigger at repeated random intervals, counting down with the game delta only
 * while playing.
 */
using UnityEngine;
using SmartUnity;

namespace Cores.Games.GameAutoPlays {
    public class GameAnimatorRandom : GameAnimator {

        [SerializeField]
        private string trigger = "";
        [SerializeField]
        private Vector2 triggerTimeRandom = new Vector2(4, 8);

        private float triggerTime = -1f;

        public void Start() {
            base.Start();
            triggerTime = triggerTimeRandom.Random();
        }

        public void Update() {
            if (play) {
                triggerTime -= Time.Delta;
                // Any overshoot past zero is dropped when a new wait is drawn, and at most one
                // trigger fires per frame.
                if (triggerTime <= 0) {
                    triggerTime = triggerTimeRandom.Random();
                    animator.SetTrigger(trigger);
                }
            }
        }
    }
}
