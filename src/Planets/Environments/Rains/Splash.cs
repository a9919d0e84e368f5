namespace Planets.Environments.Rains
{
    using UnityEngine;

    /// <summary> Splash effect destroyed once its <see cref="ParticleSystem"/> is no longer alive. </summary>
    public class Splash : MonoBehaviour
    {
        #region Fields
        /// <summary> <see cref="ParticleSystem"/> of the splash. </summary>
        private new ParticleSystem particleSystem;
        #endregion Fields

        #region Event Methods
        /// <summary> <see unitydoc="MonoBehaviour-Awake"/> gets the <see cref="ParticleSystem"/>. </summary>
        public void Awake() { particleSystem = GetComponent<ParticleSystem>(); }
        /// <summary> <see unitydoc="MonoBehaviour-Update"/> <see cref="Destroy(Object)"/> <see cref="gameObject"/> false <see cref="ParticleSystem.IsAlive"/>. </summary>
        public void Update()
        {
            // IsAlive with no arguments also checks children, so the splash lives until every
            // sub-emitter is done.
            if (!particleSystem.IsAlive()) { Destroy(gameObject); }
        }
        #endregion Event Methods
    }
}
