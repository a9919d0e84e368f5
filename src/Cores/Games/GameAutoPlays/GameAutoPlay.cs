/*
 * Base for objects that follow the game's pause and speed. Each one registers with the auto-play
 * manager in Start and leaves it in OnDestroy. The manager calls Play, Pause and Speed, which set
 * the play flag and pass the call on to the subclass.
 */
using UnityEngine;
using SmartUnity;

namespace Cores.Games.GameAutoPlays {
    public abstract class GameAutoPlay : MonoBehaviour {

        protected Manager manager;

        protected bool play;

        public void Awake() {
            manager = Manager.Instance;
        }

        public void Start() {
            manager.AddObject(this);
        }

        public void OnDestroy() {
            if (manager != null) {
                manager.RemoveObject(this);
            }
        }

        public void Play() {
            play = true;
            AbstractPlay();
        }

        public void Pause() {
            play = false;
            AbstractPause();
        }

        public void Speed(float _speed) {
            AbstractSpeed(_speed);
        }

        protected abstract void AbstractPlay();
        protected abstract void AbstractPause();
        protected abstract void AbstractSpeed(float _speed);
    }
}
