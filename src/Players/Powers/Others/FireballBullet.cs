/*
 * A reusable fireball projectile. Enable places it at a start point in the bullet state, where
 * Update orbits it around the world origin and tests a sphere around it each frame. On the first
 * frame the sphere overlaps anything on the collision or food trigger layers, the fireball
 * explodes, destroys the touched food objects and breaks the touched destructive buildings. If
 * nothing is hit, it explodes after maxTime. Exploding shows the explosion object, plays the sound
 * when sound is enabled and shakes the camera. Disable hides both objects and returns the fireball
 * to the origin.
 */
using Consts;
using Cores;
using Cores.Cameras;
using Cores.Games;
using Cores.Saves;
using Planets.Props;
using SmartCameraShakes;
using SmartUnity;
using Universes;
using UnityEngine;
using Time = Cores.Games.Time;
using Universe = Universes.Universe;

namespace Players.Powers.Others
{
    public class FireballBullet : MonoBehaviour
    {
        Game game;
        Universe universe;
        float startAt;
        Vector3 rotationAxis;

        [SerializeField] float speed = 1.0f;
        [SerializeField] float speedHardMode = 1.0f;
        [SerializeField] float maxTime = 1.0f;
        [SerializeField] float colliderRadius = .5f;


        [SerializeField] GameObject bullet;
        [SerializeField] GameObject explosion;
        

        /// <summary>
        /// Defaults to Disabled until Enable is called; Update does work only in the Bullet state,
        /// so an exploded fireball stops moving and hitting.
        /// </summary>
        States state;
        enum States
        {
            Disabled = 0,
            Bullet = 1,
            Explosion = 2
        }

        [SerializeField] AudioClip audioClip;
        AudioSource audioSource;

        [SerializeField] Shake shake;

        #region MonoBehaviour

        public void Enable(Vector3 _startPosition, Vector3 _rotationAxis)
        {
            state = States.Bullet;
            bullet.SetActive(true);
            explosion.SetActive(false);
            transform.position = _startPosition;
            rotationAxis = _rotationAxis;

            // Start of flight, for the maxTime timeout.
            startAt = Time.CurrentPlay;
        }

        public void Disable()
        {
            state = States.Disabled;
            bullet.SetActive(false);
            explosion.SetActive(false);
            transform.position = Vector3.zero;
        }

        void Explode()
        {
            state = States.Explosion;
            bullet.SetActive(false);
            explosion.SetActive(true);

            if (audioSource != null && Cores.Saves.Manager.SaveSetting.SoundEnabled)
                audioSource.Play();

            SmartCameraShake.Play(shake);
        }

        public void Awake()
        {
            game = Game.Instance;

            // An AudioSource is added only when a clip is set, which is why Explode checks it for
            // null.
            if (audioClip)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
                audioSource.clip = audioClip;
                audioSource.playOnAwake = false;
            }
        }

        public void Start()
        {
            // Its PlanetRadius scales the orbit speed in Update.
            universe = Universe.Instance;
        }

        public void Update()
        {
            // The fireball moves only in flight and only when the game is not pausing, paused,
            // resuming or auto-paused.
            if (state == States.Bullet && !game.OnStateOnPause && !game.OnStatePause && !game.OnStateOnResume && !game.OnStateAutoPause)
            {
                // The angle grows with the planet radius: speed 1, radius 5 and DeltaPlay 0.02
                // give 1 degree per frame.
                transform.RotateAround(Vector3.zero, rotationAxis, speed * universe.PlanetRadius * Time.DeltaPlay * 10);

                var colliders = Physics.OverlapSphere(transform.position, colliderRadius, Layers.CollisionTrigger.Mask | Layers.FoodTrigger.Mask);

                // Explode runs before the loop; every collider overlapping on this frame is still
                // handled, and the state change stops the timeout below from exploding a second
                // time.
                if (colliders.Length != 0)
                {
                    Explode();
                }

                foreach (var collider in colliders)
                {
                    if (collider.tag == "PropsTrigger")
                    {
                        var buildingDestructor = collider.GetComponent<DestructiveBuilding>();
                        if (buildingDestructor)
                            buildingDestructor.Destruct(transform.position);
                    }

                    if (collider.tag == "FoodTrigger")
                    {
                        // Removes the whole GameObject that carries the food trigger.
                        Destroy(collider.gameObject);
                    }
                }

                // Explodes on timeout even when nothing was hit, once only.
                if (state == States.Bullet && startAt + maxTime < Time.CurrentPlay)
                {
                    Explode();
                }
            }
        }
        #endregion
    }
}
