/*
 * Same placement as FxAtPlanetRadius, but at the fixed distance radius from the origin, whatever
 * the planet size. The up axis points away from the origin.
 */
using UnityEngine;
using Players;
using Universes;

namespace DeathColliders.Fxs
{
    public class FxAtRadius : Fx
    {
        [SerializeField]
        private Vector3 positionSnakeBuffer = Vector3.zero;
        [SerializeField]
        private float radius = 1f;

        protected override void PositionAndRotationGeneration(out Vector3 _position, out Quaternion _rotation)
        {
            _position = (deathCollider.SnakeColliderCenter + deathCollider.Snake.transform.TransformVector(positionSnakeBuffer)).normalized * radius;
            _rotation = Quaternion.FromToRotation(Vector3.up, _position);
        }
    }
}
