/*
 * Serializable pairing of a universe Data asset with an enabled flag.
 */
using UnityEngine;

namespace Universes
{
    [System.Serializable]
    public class UniverseListEditor
    {
        [SerializeField] public Data data;
        [SerializeField] public bool enabled;
    }
}
