/*
 * Turns two eye transforms about their local up axis each frame by an angle derived from the
 * player's rotation control, and can instead aim each eye at a world position. Start caches
 * Player.Instance, so it must be set before this component starts. Update rewrites both local
 * rotations every frame, so a LookIn call holds only until the next Update.
 */
using SmartUnity;
using UnityEngine;

namespace Players
{
    public class Eye : MonoBehaviour
    {
        [SerializeField] private float viewAngleFactor = 35.0f;
        [SerializeField] private float rotationInertia = 4.0f;
        [SerializeField] private Transform eyeLeft = default;
        [SerializeField] private Transform eyeRight = default;
        [SerializeField] private Vector3 eyeLeftForward = Vector3.forward;
        [SerializeField] private Vector3 eyeRightForward = Vector3.forward;
        private Player player = default;

        // Methods.
        private void Start()
        {
            player = Player.Instance;
        }
        private void Update()
        {
            // Both eyes share one rotation of RotationControl times 20 degrees; for example, 0.5
            // gives 10 degrees.
            Quaternion eyeRotation = Quaternion.AngleAxis(player.RotationControl * 20.0f, Vector3.up);
            eyeLeft.localRotation = eyeRotation;
            eyeRight.localRotation = eyeRotation;
        }


        public void LookIn(Vector3 _camPosition)
        {
            // Maps each eye's configured forward axis onto the direction toward the given
            // position, as a world rotation.
            eyeLeft.rotation = Quaternion.FromToRotation(eyeLeftForward, _camPosition - eyeLeft.position);
            eyeRight.rotation = Quaternion.FromToRotation(eyeRightForward, _camPosition - eyeRight.position);
        }
        private float SignedAngleX(Vector3 _VectorA, Vector3 _VectorB)
        {
            // Vector3.Angle is unsigned (0 to 180), so the sign comes from the cross product's x;
            // a zero cross product counts as negative.
            return (Vector3.Cross(_VectorA, _VectorB).x > 0 ? 1 : -1) * Vector3.Angle(_VectorA, _VectorB);
        }
        private float SignedAngleY(Vector3 _VectorA, Vector3 _VectorB)
        {
            return (Vector3.Cross(_VectorA, _VectorB).y > 0 ? 1 : -1) * Vector3.Angle(_VectorA, _VectorB);
        }
        private float SignedAngleZ(Vector3 _VectorA, Vector3 _VectorB)
        {
            return (Vector3.Cross(_VectorA, _VectorB).z > 0 ? 1 : -1) * Vector3.Angle(_VectorA, _VectorB);
        }
    }
}
