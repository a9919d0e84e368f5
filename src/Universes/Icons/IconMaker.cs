/*
 * Empty component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Universes.Icons
{
    public class IconMaker : MonoBehaviour
    {
    }
}
