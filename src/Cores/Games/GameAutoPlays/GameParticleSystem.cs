using UnityEngine;

namespace Cores.Games.GameAutoPlays {
    public class GameParticleSystem : GameAutoPlay {

        private ParticleSystem particleSystem;

        public void Awake() {
            base.Awake();
            particleSystem = GetComponent<ParticleSystem>();
        }

        /// <summary>
        /// Steps the particles by hand with game delta each frame while playing, so they follow game
        /// speed and a zero delta or a pause holds them still.
        /// </summary>
        public void Update() {
            if (play) {
                particleSystem.Simulate(Time.Delta, true, false);
            }
        }

        protected override void AbstractPlay() {
            particleSystem.Play();
        }

        protected override void AbstractPause() {
            particleSystem.Pause();
        }

        /// <summary>
        /// Speed is left empty because Update already scales the simulation by Time.Delta.
        /// </summary>
        protected override void AbstractSpeed(float _speed) {
        }
    }
}
