/*
 * Base class for effects shown when a DeathCollider fires. Start creates one hidden copy of the
 * prefab as a child. GenerateFx stores the collider and, after an optional delay, Generate asks
 * the subclass for a pose. Generate then shows the copy at that pose and schedules it to be hidden
 * after timeToDestroy. The same copy is reused on every death.
 */
using System.Collections.Generic;
using UnityEngine;
using Players;
using Universes;

namespace DeathColliders.Fxs
{
    /// <summary>
    /// Ensures the DeathCollider that calls GenerateFx sits on the same object.
    /// </summary>
    [RequireComponent(typeof(DeathCollider))]
    public abstract class Fx : MonoBehaviour
    {
        protected DeathCollider deathCollider;

        [SerializeField]
        protected GameObject FxGameObject = null;
        /// <summary>
        /// Exactly zero runs Generate at once; any other value goes through the coroutine.
        /// </summary>
        [SerializeField]
        protected float timeDelay = 0f;
        /// <summary>
        /// Seconds until the copy is deactivated; it is hidden, not destroyed.
        /// </summary>
        [SerializeField]
        protected float timeToDestroy = 5f;
        protected GameObject instancedGameObject = null;
        protected Transform instancedGameObjectTransform = null;
        private SmartUnity.CoroutineHandle deactivateHandle;

        /// <summary>
        /// Runs after deathCollider is assigned, so subclasses can read the snake and contact
        /// point.
        /// </summary>
        protected abstract void PositionAndRotationGeneration(out Vector3 _position, out Quaternion _rotation);

        /// <summary>
        /// GenerateFx before Start would find no instance to show.
        /// </summary>
        public void Start()
        {
            instancedGameObject = Instantiate(FxGameObject, transform);
            instancedGameObjectTransform = instancedGameObject.transform;
            instancedGameObject.SetActive(false);
        }
        public void GenerateFx(DeathCollider _deathCollider)
        {
            deathCollider = _deathCollider;
            if (timeDelay != 0f)
            {
                SmartUnity.Coroutine.RunCoroutine(GenerateDelay(timeDelay));
            }
            else
            {
                Generate();
            }
        }
        protected System.Collections.Generic.IEnumerator<float> GenerateDelay(float _time)
        {
            yield return SmartUnity.Coroutine.WaitForSeconds(_time);
            Generate();
        }
        private void Generate()
        {
            Vector3 position;
            Quaternion rotation;
            PositionAndRotationGeneration(out position, out rotation);

            instancedGameObject.SetActive(true);
            instancedGameObjectTransform.position = position;
            instancedGameObjectTransform.rotation = rotation;
            // The instance is reused: an earlier hide still pending would cut this effect short.
            SmartUnity.Coroutine.KillCoroutines(deactivateHandle);
            deactivateHandle = SmartUnity.Coroutine.RunCoroutine(DeactivateDelay(timeToDestroy));
        }

        protected System.Collections.Generic.IEnumerator<float> DeactivateDelay(float _time)
        {
            yield return SmartUnity.Coroutine.WaitForSeconds(_time);
            if (instancedGameObject != null)
            {
                instancedGameObject.SetActive(false);
            }
        }
    }
}
