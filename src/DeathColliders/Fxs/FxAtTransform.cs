/*
 * Shows the effect at the world position and rotation of a chosen transform, ignoring the contact
 * point.
 */
using UnityEngine;
using Players;
using Universes;

namespace DeathColliders.Fxs
{
    public class FxAtTransform : Fx
    {
        [SerializeField]
        private Transform transformGeneration;

        protected override void PositionAndRotationGeneration(out Vector3 _position, out Quaternion _rotation)
        {
            _position = transformGeneration.position;
            _rotation = transformGeneration.rotation;
        }
    }
}
