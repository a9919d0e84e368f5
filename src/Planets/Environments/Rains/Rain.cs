namespace Planets.Environments.Rains
{
    using Cores.Games;
    using System.Collections.Generic;
    using UnityEngine;
    
    /// <summary> Rain <see cref="ParticleSystem"/> spawning a <see cref="Splash"/> where drops collide. </summary>
    public class Rain : MonoBehaviour
    {
        #region Fields
        /// <summary> <see cref="SerializeField"/> <see cref="Splash"/> instantiated at each <see cref="ParticleCollisionEvent.intersection"/>. </summary>
        [SerializeField]
        private Splash splash;
        /// <summary> <see cref="List{T}"/> <see cref="ParticleCollisionEvent"/> filled in <see cref="OnParticleCollision"/>. </summary>
        private List<ParticleCollisionEvent> particleCollisionEvents = new List<ParticleCollisionEvent>();
        /// <summary> <see cref="ParticleSystem"/> of <see cref="Rain"/>. </summary>
        private new ParticleSystem particleSystem;
        #endregion Fields
        
        #region Event Methods
        /// <summary> <see unitydoc="MonoBehaviour-Awake"/> gets the <see cref="ParticleSystem"/>. </summary>
        public void Awake() { particleSystem = GetComponent<ParticleSystem>(); }
        /// <summary> <see unitydoc="MonoBehaviour-OnParticleCollision"/> instantiates <see cref="splash"/> at each <see cref="ParticleCollisionEvent.intersection"/>. </summary>
        public void OnParticleCollision(GameObject other)
        {
            // Guards against a missing ParticleSystem on this object.
            if (particleSystem != null)
            {
                // GetCollisionEvents clears and refills the reused list, avoiding a new allocation
                // per collision.
                particleSystem.GetCollisionEvents(other, particleCollisionEvents);
                foreach (ParticleCollisionEvent ev in particleCollisionEvents)
                {
                    // Rotation turns forward toward the hit point taken as a direction from the
                    // world origin.
                    Instantiate(splash, ev.intersection, Quaternion.FromToRotation(Vector3.forward, ev.intersection));
                }
            }
        }
        #endregion Event Methods
    }
}
