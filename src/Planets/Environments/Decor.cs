/*
 * Declares an empty MonoBehaviour component with no fields or behavior of its own.
 */
namespace Planets.Environments
{
    using UnityEngine;
    
    public class Decor : MonoBehaviour
    {
    }
}
