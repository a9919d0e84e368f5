/*
 * Marker component; its SelectionBase attribute makes a click in the Scene view select this object
 * instead of a child.
 */
using UnityEngine;

namespace Utils {
    [SelectionBase]
    public class SelectionBase : MonoBehaviour { }
}
