/*
 * Declares an empty component; SelectionBase makes a Scene view click on a child select this
 * object.
 */
using UnityEngine;

namespace Planets
{
    [SelectionBase]
    public class OnPlanetEditor : MonoBehaviour
    {

    }
}
