/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace Utils {
    public class AnimationEventMethod : MonoBehaviour { }
}
