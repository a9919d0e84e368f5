namespace Planets.Props
{
    using Cores;
    using Cores.Cameras;
    using Cores.Datas;
    using Cores.Games;
    using Cores.Saves;
    using SmartUnity;
    using System.Collections.Generic;
    using UnityEngine;
    
    /// <summary> Spider web trap that can be <see cref="Activate"/>d and blown away by <see cref="Deactivate"/>. </summary>
    public class Spiderweb : MonoBehaviour
    {
        #region Fields
        /// <summary> Value <see cref="Activated"/>, set in <see cref="Activate"/> and <see cref="Deactivate"/>. </summary>
        private bool activated;
        /// <summary> <see cref="SerializeField"/> interval in seconds between two activation checks. </summary>
        [SerializeField]
        private float updateEvery = 2f;
        /// <summary> <see cref="SerializeField"/> percent chance to start <see cref="Activated"/>. </summary>
        /// <remarks>
        /// <list type="bullet">
        /// <item> 100% <see cref="Start"/> <see cref="Activated"/> <see langword="true"/>. </item>
        /// <item> 50% <see cref="Start"/> <see cref="Activated"/> <see langword="true"/> or <see langword="false"/>. </item>  
        /// <item> 0% <see cref="Start"/> <see cref="Activated"/> <see langword="false"/>. </item>  
        /// </list>
        /// </remarks>
        [SerializeField]
        private float percentActivateAtStart = 50f;
        /// <summary> <see cref="SerializeField"/> <see cref="Vector2"/> min and max camera angle in which a web may be activated. </summary>
        [SerializeField]
        private Vector2 camAngle = new Vector2(20f, 80f);
        /// <summary> <see cref="SerializeField"/> <see cref="GameObject"/> contain spider web's collider. Enabled <see cref="Activate"/>, disabled <see cref="Deactivate"/>. </summary>
        [SerializeField]
        private GameObject spiderWebDeathCollider;
        /// <summary> <see cref="SerializeField"/> <see cref="ParticleSystem"/> of spider's web. Simulated and played <see cref="Deactivate"/> with <see langword="true"/>. </summary>
        [SerializeField]
        private ParticleSystem spiderWebExplosion;
        /// <summary> <see cref="SerializeField"/> optional <see cref="AudioClip"/> played in <see cref="Deactivate"/>. </summary>
        [SerializeField]
        private AudioClip audioClip;
        /// <summary> <see cref="AudioSource"/> to play <see cref="AudioClip"/>. </summary>
        private AudioSource audioSource;
        /// <summary> <see cref="List{T}"/> of <see cref="Spiderweb"/>, <see cref="Awake"/> <see cref="AddIfNotContains"/>, <see cref="OnDestroy"/> <see cref="RemoveIfContains"/>. </summary>
        private static List<Spiderweb> spiderwebs = new List<Spiderweb>();
        /// <summary> <see cref="float"/> time of the last check, shared so one check runs for all webs. </summary>
        private static float lastUpdate = 0f;
        #endregion

        #region ReadOnly
        /// <summary> <see cref="bool"/> <see cref="activated"/> <see langword="get"/> <see langword="only"/>. </summary>
        public bool Activated => activated;
        #endregion

        #region Event Methods
        /// <summary> <see cref="AddComponent{T}"/> <see cref="AudioSource"/> to play <see cref="AudioClip"/> and <see cref="AddIfNotContains"/> <see cref="Spiderweb"/> to <see cref="List{T}"/> of <see cref="Spiderweb"/>. </summary>
        public void Awake()
        {
            // The list is static, so every web in the scene shares it; AddIfNotContains keeps a
            // web from being listed twice.
            spiderwebs.AddIfNotContains(this);
            // The AudioSource is only added when a clip is assigned, so audioSource stays null
            // otherwise and Deactivate checks for that.
            if (audioClip)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
                audioSource.clip = audioClip;
                audioSource.volume = Sound.DeathVolume;
                audioSource.playOnAwake = false;
            }
        }
        /// <summary> <see unitydoc="MonoBehaviour-OnDestroy"/> <see cref="RemoveIfContains"/> <see cref="Spiderweb"/> to <see cref="List{T}"/> of <see cref="Spiderweb"/>. </summary>
        public void OnDestroy() { spiderwebs.RemoveIfContains(this); }
        /// <summary> <see unitydoc="MonoBehaviour-Start"/> <see cref="Random"/> value compared to <see cref="percentActivateAtStart"/> to define <see cref="activated"/>. </summary>
        public void Start()
        {
            // Random.value is in [0, 1], so percentActivateAtStart 100 always activates and 0
            // deactivates unless the roll is exactly 0. Starting inactive passes false so no
            // explosion or sound plays at load.
            if (Random.value > percentActivateAtStart / 100f)
            { Deactivate(false); }
            else
            { Activate(); }
        }
        /// <summary> <see unitydoc="Monobehaviour-Update"/> every <see cref="updateEvery"/> seconds, <see cref="Activate"/> the first inactive web in the camera angle range whose area is free. </summary>
        public void Update()
        {
            // lastUpdate is static, so whichever web's Update runs first after the interval claims
            // the check for all webs; the others see the reset time and skip.
            if (Cores.Games.Time.CurrentPlay - lastUpdate > updateEvery)
            {
                lastUpdate = Cores.Games.Time.CurrentPlay;
                // Random start index so the same web is not always the first candidate; with 5
                // webs and offset 3 the order is 3, 4, 0, 1, 2.
                int offset = Random.Range(0, spiderwebs.Count);
                for (int i = 0; i < spiderwebs.Count; i++)
                {
                    Spiderweb spiderweb = spiderwebs[(i + offset) % spiderwebs.Count];
                    Transform spiderwebTransform = spiderweb.transform;
                    // The camera angle range is the candidate's own camAngle. The box test keeps a
                    // web from closing on anything already on the collision or food trigger layers.
                    if (!spiderweb.activated && 
                        spiderweb.camAngle.Contain(Vector3.Angle(Cores.Cameras.Manager.Camera.transform.forward, spiderwebTransform.position)) && 
                        !Physics.CheckBox(
                        spiderwebTransform.TransformPoint(new Vector3(0f, 0.5f, 0f)), new Vector3(0.5f, 0.5f, 1f), spiderwebTransform.rotation, Consts.Layers.CollisionTrigger.Mask | Consts.Layers.FoodTrigger.Mask))
                    {
                        spiderweb.Activate();
                        // Only one web is activated per check.
                        return;
                    }
                }
            }
        }
        #endregion

        #region Methods
        /// <summary> <see cref="Activated"/> <see langword="false"/>; with <paramref name="_anim"/> simulate and play <see cref="spiderWebExplosion"/> and the sound. </summary>
        public void Deactivate(bool _anim = true)
        {
            // The death collider is switched off before the effects so the web stops being lethal
            // right away.
            activated = false;
            spiderWebDeathCollider.SetActive(false);
            if (_anim) 
            {
                // Simulating 0.1 s with restart gives the burst a visible start on the same frame
                // it is played.
                spiderWebExplosion.Simulate(0.1f, true, true);
                spiderWebExplosion.Play(true);
                // The sound also respects the saved sound setting.
                if (audioSource != null && Cores.Saves.Manager.SaveSetting.SoundEnabled)
                { 
                    audioSource.Play(); 
                }
            }
        }
        /// <summary> <see cref="Activated"/> <see langword="true"/>. </summary>
        public void Activate()
        {
            activated = true;
            spiderWebDeathCollider.SetActive(true);
        }
        #endregion
    }
}
