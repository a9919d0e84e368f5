// Stand-in for UnityEngine's physics: colliders (sphere, capsule), Rigidbody (kept values, no simulation)
// and the Physics overlap queries, computed against the enabled colliders of active objects in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        VelocityChange = 2
    }

    public enum RigidbodyConstraints
    {
        None = 0
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public RigidbodyConstraints constraints;

        /// <summary>
        /// This does nothing in this stub because there is no simulation. In Unity the force
        /// changes the body's velocity on the next physics step.
        /// </summary>
        public void AddForce(Vector3 force)
        {
        }

        /// <summary>
        /// This is empty here, so no body is pushed. Unity would push the body away from
        /// explosionPosition, with a force that falls off across explosionRadius.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
        }
    }

    // A plain Collider has no shape and touches nothing.
    public class Collider : Component
    {
        public bool enabled = true;

        internal virtual bool OverlapSphere(Vector3 _center, float _radius) => false;

        internal virtual bool OverlapBox(Vector3 _center, Vector3 _halfExtents, Quaternion _orientation) => false;

        internal Vector3 Scale => Abs(transform.lossyScale);

        internal static Vector3 Abs(Vector3 _value) => new Vector3(Math.Abs(_value.x), Math.Abs(_value.y), Math.Abs(_value.z));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        private float WorldRadius => radius * Math.Max(Scale.x, Math.Max(Scale.y, Scale.z));

        internal override bool OverlapSphere(Vector3 _center, float _radius) => (transform.TransformPoint(center) - _center).magnitude <= WorldRadius + _radius;

        internal override bool OverlapBox(Vector3 _center, Vector3 _halfExtents, Quaternion _orientation) => Physics.BoxDistance(_center, _halfExtents, _orientation, transform.TransformPoint(center)) <= WorldRadius;
    }

    // direction: 0 = X, 1 = Y, 2 = Z axis of the object. A box query tests the capsule's bounding box.
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        public int direction = 1;

        private float WorldRadius => radius * Math.Max(Scale[(direction + 1) % 3], Scale[(direction + 2) % 3]);

        private float HalfSegment => Math.Max(height * Scale[direction] * 0.5f - WorldRadius, 0);

        private Vector3 Axis
        {
            get
            {
                Vector3 axis = Vector3.zero;
                axis[direction] = 1;
                return axis;
            }
        }

        internal override bool OverlapSphere(Vector3 _center, float _radius)
        {
            Vector3 c = transform.TransformPoint(center), axis = transform.rotation * Axis;
            float along = Math.Clamp(Vector3.Dot(_center - c, axis), -HalfSegment, HalfSegment);
            return (c + axis * along - _center).magnitude <= WorldRadius + _radius;
        }

        internal override bool OverlapBox(Vector3 _center, Vector3 _halfExtents, Quaternion _orientation)
        {
            Vector3 half = Vector3.one * WorldRadius + Axis * HalfSegment;
            return Physics.BoxesOverlap(transform.TransformPoint(center), half, transform.rotation, _center, _halfExtents, _orientation);
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The value is only stored. Bodies never move in this stub whether it is on or off, while
        /// in Unity turning it off stops the automatic physics step.
        /// </summary>
        public static bool autoSimulation { get; set; } = true;

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) => Find(layerMask, c => c.OverlapSphere(position, radius)).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => Find(layerMask, c => c.OverlapSphere(position, radius)).Count > 0;

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask) => Find(layermask, c => c.OverlapBox(center, halfExtents, orientation)).Count > 0;

        private static List<Collider> Find(int _layerMask, Func<Collider, bool> _overlaps)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.enabled && collider.gameObject.activeInHierarchy && (_layerMask & 1 << collider.gameObject.layer) != 0 && _overlaps(collider))
                {
                    found.Add(collider);
                }
            }
            return found;
        }

        // Distance from a point to an oriented box (0 inside).
        internal static float BoxDistance(Vector3 _center, Vector3 _halfExtents, Quaternion _orientation, Vector3 _point)
        {
            Vector3 local = Quaternion.Inverse(_orientation) * (_point - _center);
            Vector3 outside = Collider.Abs(local) - _halfExtents;
            return new Vector3(Math.Max(outside.x, 0), Math.Max(outside.y, 0), Math.Max(outside.z, 0)).magnitude;
        }

        // Separating axis test of two oriented boxes.
        internal static bool BoxesOverlap(Vector3 _centerA, Vector3 _halfA, Quaternion _orientationA, Vector3 _centerB, Vector3 _halfB, Quaternion _orientationB)
        {
            Vector3[] a = { _orientationA * Vector3.right, _orientationA * Vector3.up, _orientationA * Vector3.forward };
            Vector3[] b = { _orientationB * Vector3.right, _orientationB * Vector3.up, _orientationB * Vector3.forward };
            List<Vector3> axes = new List<Vector3>(a);
            axes.AddRange(b);
            foreach (Vector3 u in a)
            {
                foreach (Vector3 v in b)
                {
                    axes.Add(Vector3.Cross(u, v));
                }
            }
            Vector3 d = _centerB - _centerA;
            foreach (Vector3 axis in axes)
            {
                if (axis.sqrMagnitude < 1e-6f)
                {
                    continue;
                }
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++)
                {
                    ra += _halfA[i] * Math.Abs(Vector3.Dot(a[i], axis));
                    rb += _halfB[i] * Math.Abs(Vector3.Dot(b[i], axis));
                }
                if (Math.Abs(Vector3.Dot(d, axis)) > ra + rb)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
