/*
 * Declares an empty MonoBehaviour component that holds no data and runs no code.
 */
using UnityEngine;

namespace Planets
{
    public class PlanetEditor : MonoBehaviour
    {

    }
}
