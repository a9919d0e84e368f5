/*
 * Swaps an intact building model for its destroyed version the first time Destruct is called, and
 * turns off the building's collider so it no longer registers hits.
 */
using Players;
using UnityEngine;

namespace Planets.Props
{
    public class DestructiveBuilding : MonoBehaviour
    {
        /// <summary>
        /// Guards Destruct so the swap runs only once; later calls do nothing.
        /// </summary>
        bool destructed;

        new Collider collider;

        [SerializeField] GameObject intactBuilding;
        [SerializeField] GameObject destructiveBuilding;

        public void Awake()
        {
            collider = GetComponent<Collider>();
        }

        public void Start()
        {
            // The destroyed model starts hidden until Destruct shows it.
            destructiveBuilding.SetActive(false);
        }

        public void Destruct(Vector3 _collisionPoint)
        {
            if (!destructed)
            {
                destructed = true;

                // Désacivation du collider
                collider.enabled = false;

                // Chagement du model
                intactBuilding.SetActive(false);
                destructiveBuilding.SetActive(true);
            }
        }
    }
}
