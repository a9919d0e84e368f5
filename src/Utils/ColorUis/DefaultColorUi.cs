/*
 * Exposes a serialized colour list through a static instance that is set in Awake and cleared in
 * OnDestroy, so the last component to wake replaces any earlier one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils.ColorUis {
    public class DefaultColorUi : MonoBehaviour {
        public static DefaultColorUi       instance;

        public       List<Color>  Colors { get { return colors; } }

        [SerializeField]
        private List<Color>       colors = new List<Color>();

        public void Awake() {
            instance = this;
        }

        public void OnDestroy() {
            instance = null;
        }
    }
}
