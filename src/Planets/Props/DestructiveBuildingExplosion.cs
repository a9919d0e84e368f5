/*
 * Moves building fragments after a split. PostSplit frees each fragment's rigidbody, throws it
 * with a random explosion force and flags its script as destructed. From then on FixedUpdate pulls
 * the fragment toward the world origin each physics step, and destroys it once it is within
 * explosionRadius of the origin.
 */
using UnityEngine;

namespace Planets.Props
{
    public class DestructiveBuildingExplosion : MonoBehaviour
    {
        [SerializeField] float gravity = 10;
        [SerializeField] float explosionRadius = 4;

        bool destructed;

        new Rigidbody rigidbody;

        public void Awake()
        {
            rigidbody = GetComponent<Rigidbody>();
        }

        public void FixedUpdate()
        {
            if (destructed)
            {
                var dist = transform.position.magnitude;

                if (dist < explosionRadius)
                {
                    Destroy(gameObject);
                    return;
                }

                // The force points toward the origin (-position / dist is a unit vector) and is
                // scaled by gravity times the mass when the mass is above 1, so any fragment of
                // mass 1 or more accelerates at exactly gravity.
                rigidbody.AddForce(-transform.position / dist * gravity * Mathf.Max(1, rigidbody.mass));
            }
        }

        public void PostSplit(GameObject[] _gameObjects)
        {
            foreach(var go in _gameObjects)
            {
                var fragmentRigidbody = go.GetComponent<Rigidbody>();
                var script = go.GetComponent<DestructiveBuildingExplosion>();

                if (fragmentRigidbody)
                {
                    fragmentRigidbody.constraints = RigidbodyConstraints.None;
                    // The blast centre lies on this object's direction from the origin at
                    // explosionRadius, with a blast radius of 20; VelocityChange makes the 6 to 8
                    // push independent of fragment mass.
                    fragmentRigidbody.AddExplosionForce(Random.Range(6.0f, 8.0f), transform.position.normalized * explosionRadius, 20, 0, ForceMode.VelocityChange);
                }

                if (script)
                {
                    script.destructed = true;
                }
            }

        }
    }
}
