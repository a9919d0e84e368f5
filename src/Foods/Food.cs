/*
 * Food is a pooled food item whose state moves among Waiting, InGame, Eaten and Gift. Waiting
 * means hidden and free for the manager to reuse. Initialize places the item and enables its
 * collider. Eat plays the animation and sound, detaches the particle explosion so it outlives the
 * hidden food, and reports to the manager. After eatedTime, Eated resets the animator and hides
 * the item back into Waiting. Gifted instead shows it as a fixed display on the Egg layer with no
 * collider.
 */
using UnityEngine;
using SmartUnity;
using Cores.Saves;
using Consts;
using Players;
using System.Collections.Generic;

namespace Foods
{
    public class Food : MonoBehaviour
    {
        /// <summary>
        /// Cached for OnStateRun in LateUpdate.
        /// </summary>
        private Cores.Game game;

        [SerializeField]
        private bool egg = false;

        [SerializeField]
        private Color color = Color.white;

        public Color Color => color;

        public bool Egg => egg;

        [SerializeField]
        private GameObject eatObject = null;
        private Transform eatObjectTransform = null;
        /// <summary>
        /// Rest local position of the eat object, restored by Eated after it was pulled toward the
        /// player.
        /// </summary>
        private Vector3 eatObjectPositionDefault;

        [SerializeField]
        private float eatedTime = 1f;
        private Animator animator = null;
        private Collider collider = null;

        private States state = States.Waiting;
        private Transform transformBuffer = null;
        private Transform playerTransform = null;

        private AudioSource audioSource = null;
        [SerializeField]
        List<AudioClip> audioClips = new List<AudioClip>();

        [SerializeField]
        private ParticleSystem explosion = null;
        private Vector3 defaultLocalPosition;
        private Quaternion defaultLocalRotation;
        private Vector3 defaultLocalScale;



        public void Awake()
        {
            game = Cores.Game.Instance;

            animator = GetComponent<Animator>();
            collider = GetComponent<Collider>();
            transformBuffer = transform;

            if (eatObject)
            {
                eatObjectTransform = eatObject.transform;
                eatObjectPositionDefault = eatObjectTransform.localPosition;
            }

            // Player.Instance must already exist when a food wakes.
            playerTransform = Players.Player.Instance.transform;

            if (audioClips.Count > 0)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
                // One clip is chosen here and reused for every eat of this instance.
                audioSource.clip = audioClips.RandomItem();
                audioSource.volume = Cores.Datas.Sound.EatVolume;
                audioSource.playOnAwake = false;
            }

            if (explosion)
            {
                // The explosion is unparented on Eat, so its local pose is kept here for
                // Initialize to restore.
                defaultLocalPosition = explosion.transform.localPosition;
                defaultLocalRotation = explosion.transform.localRotation;
                defaultLocalScale = explosion.transform.localScale;
            }
        }
        public void Start()
        {
            // Gifted can run before Start; without this check Start would hide the gift.
            if (state != States.Gift)
            {
                Reset();
            }
        }
        public void LateUpdate()
        {
            if (state == States.Eaten && Player.Exist() && eatObject && game.OnStateRun)
            {
                Vector3 playerPosition = playerTransform.position;
                Vector3 eatObjectPosition = eatObjectTransform.position;
                // Target point: the player's position plus the offset's projection on the player's
                // forward axis, that is, the nearest point on that axis. The Slerp factor is
                // DeltaPlay*75, so a DeltaPlay of 0.01 moves the object three quarters of the way
                // each frame. Factors above 1 clamp, which snaps it there.
                Vector3 projection = Vector3.Project(eatObjectPosition - playerPosition, playerTransform.forward);
                eatObjectTransform.position = Vector3.Slerp(eatObjectPosition, playerPosition + projection, Cores.Games.Time.DeltaPlay * 75);
            }
        }

        /// <summary>
        /// Only Waiting counts, so the manager skips InGame, Eaten and Gift items.
        /// </summary>
        public bool Available()
        {
            return state == States.Waiting;
        }
        public void Eat()
        {
            state = States.Eaten;
            animator.SetTrigger("Eat");
            if (explosion)
            {
                // Detached so the particles keep playing after Reset deactivates the food.
                explosion.transform.SetParent(null);
                explosion.Play();
            }
            // Disabled so the same item cannot be hit again while Eaten.
            collider.enabled = false;
            if (audioSource != null && Cores.Saves.Manager.SaveSetting.SoundEnabled)
            {
                audioSource.PlayDelayed(0.05f);
            }

            // Resolves to Foods.Manager, which lowers its count of placed food.
            Manager.FoodEaten();
            SmartUnity.Coroutine.RunCoroutine(EatedEnumerator());
        }
        System.Collections.Generic.IEnumerator<float> EatedEnumerator()
        {
            yield return SmartUnity.Coroutine.WaitForSeconds(eatedTime);
            Eated();
        }
        public void Eated()
        {
            if (eatObject)
            {
                eatObjectTransform.localPosition = eatObjectPositionDefault;
            }
            animator.SetTrigger("Reset");
            Reset();
        }
        /// <summary>
        /// Leaves the collider as it is; Initialize enables it again.
        /// </summary>
        private void Reset()
        {
            state = States.Waiting;
            gameObject.SetActive(false);
        }

        public void Gifted()
        {
            state = States.Gift;
            gameObject.SetActive(true);
            collider.enabled = false;
            // Fixed display pose with the collider off; the Egg layer goes to this object without
            // its children (SetLayer's false argument).
            transform.position = new Vector3(0f, -0.4f, 0f);
            transform.rotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            gameObject.SetLayer(Layers.Egg.Get, false);
        }
        /// <summary>
        /// Puts the explosion back under this food with its stored local pose before the item is
        /// shown again.
        /// </summary>
        public void Initialize(Vector3 _position, Quaternion _rotation)
        {
            state = States.InGame;
            gameObject.SetActive(true);
            if (explosion)
            {
                explosion.transform.SetParent(transform);
                explosion.transform.localPosition = defaultLocalPosition;
                explosion.transform.localRotation = defaultLocalRotation;
                explosion.transform.localScale = defaultLocalScale;
            }
            collider.enabled = true;
            transformBuffer.position = _position;
            transformBuffer.rotation = _rotation;
        }

        private enum States
        {
            Waiting,
            InGame,
            Eaten,
            Gift,
        }
    }
}
