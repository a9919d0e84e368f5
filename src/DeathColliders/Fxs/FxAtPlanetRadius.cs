/*
 * Places the effect on a sphere of radius PlanetRadius plus radiusBuffer, in the direction of the
 * contact point plus positionSnakeBuffer, which is turned and scaled by the snake's transform but
 * not moved. Its up axis points outward. Example: a direction of (0,0.6,0.8) with a total radius
 * of 5.5 gives (0,3.3,4.4).
 */
using UnityEngine;
using Players;
using Universes;

namespace DeathColliders.Fxs
{
    public class FxAtPlanetRadius : Fx
    {
        [SerializeField]
        private Vector3 positionSnakeBuffer = Vector3.zero;
        [SerializeField]
        private float radiusBuffer = 0f;

        protected override void PositionAndRotationGeneration(out Vector3 _position, out Quaternion _rotation)
        {
            _position = (deathCollider.SnakeColliderCenter + deathCollider.Snake.transform.TransformVector(positionSnakeBuffer)).normalized * (radiusBuffer + Universe.Instance.PlanetRadius);
            _rotation = Quaternion.FromToRotation(Vector3.up, _position);
        }
    }
}
