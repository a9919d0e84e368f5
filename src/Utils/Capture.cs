/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;

namespace Utils
{
    public class Capture : MonoBehaviour
    {

    }
}
