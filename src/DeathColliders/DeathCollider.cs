/*
 * Marks a collider as deadly and decides how the player dies on contact with it. The static
 * Collide looks up a DeathCollider on the hit collider and does nothing if none is there.
 * Otherwise it stores the player and contact point on that component and runs the configured death
 * animation. It then starts the optional fade, plays the sound if sound is enabled, and asks every
 * Fx on the same object to spawn its effect. The Fx components read the stored player and point
 * back through Snake and SnakeColliderCenter.
 */
using Players;
using UnityEngine;

namespace DeathColliders
{
    public class DeathCollider : MonoBehaviour
    {
        public enum DeathAnimation
        {
            Default,
            FallIntoWater
        }

        /// <summary>
        /// Overwritten by each Collide call, so both fields hold the most recent death only.
        /// </summary>
        private Player snake = null;
        private Vector3 snakeColliderCenter = Vector3.zero;

        public Player Snake => snake;
        public Vector3 SnakeColliderCenter => snakeColliderCenter;

        /// <summary>
        /// Zero or negative skips DeadMoveFade.
        /// </summary>
        [SerializeField]
        private float deadMoveFade = 0f;

        [SerializeField]
        private DeathAnimation deathAnimation = DeathAnimation.Default;

        [SerializeField]
        private AudioClip audioClip = null;

        private AudioSource audioSource;

        /// <summary>
        /// An AudioSource is added only when a clip is set; Collide checks for null before playing.
        /// </summary>
        public void Awake()
        {
            if (audioClip)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
                audioSource.clip = audioClip;
                audioSource.volume = Cores.Datas.Sound.DeathVolume;
                audioSource.playOnAwake = false;
            }
        }
        public static void Collide(Collider _collider, Player _snake, Vector3 _snakeColliderPosition)
        {
            DeathCollider deathCollider = _collider.GetComponent<DeathCollider>();
            if (deathCollider)
            {
                deathCollider.snake = _snake;
                deathCollider.snakeColliderCenter = _snakeColliderPosition;
                // Any other enum value plays no death animation but still runs the fade, sound and
                // effects below.
                switch (deathCollider.deathAnimation)
                {
                    case DeathAnimation.Default:
                        deathCollider.snake.PlayerComponentsManager.DeathDefault();
                        break;
                    case DeathAnimation.FallIntoWater:
                        deathCollider.snake.PlayerComponentsManager.DeathFallIntoWater();
                        break;
                    default:
                        break;
                }
                if (deathCollider.deadMoveFade > 0f)
                {
                    deathCollider.snake.DeadMoveFade(deathCollider.deadMoveFade);
                }
                if (deathCollider.audioSource != null && Cores.Saves.Manager.SaveSetting.SoundEnabled)
                {
                    deathCollider.audioSource.Play();
                }

                // The snake and contact point are assigned above first, because each Fx reads them
                // while placing itself.
                Fxs.Fx[] fxs = deathCollider.GetComponents<Fxs.Fx>();
                foreach (Fxs.Fx fx in fxs)
                {
                    fx.GenerateFx(deathCollider);
                }
            }
        }
    }
}
