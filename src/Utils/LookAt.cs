/*
 * Each LateUpdate, turns this object to face a point given in the lookAt target's local space,
 * keeping its own current up direction.
 */
using UnityEngine;

namespace Utils {
    public class LookAt : MonoBehaviour {
        [SerializeField]
        private Transform             lookAt;
        [SerializeField]
        private Vector3               lookAtBuffer = Vector3.zero;
        /// <summary>
        /// Hides the inherited transform property with a field cached in Start.
        /// </summary>
        private new Transform         transform;

        public void Start() {
            transform = base.transform;
        }

        public void LateUpdate() {
            transform.LookAt(lookAt.TransformPoint(lookAtBuffer), transform.up);
        }
    }
}
