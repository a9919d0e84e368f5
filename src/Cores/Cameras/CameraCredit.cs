/*
 * Places the credit-mode virtual camera relative to the player every frame, and sets its
 * Cinemachine priority to 1 while active and 0 otherwise, so this camera wins only in its own
 * mode.
 */
using UnityEngine;
using SmartUnity;
using Sirenix.OdinInspector;
using Cinemachine;

namespace Cores.Cameras {
    public class CameraCredit : ManagedCamera {

        [SerializeField, HideInNormalInspector]
        private CinemachineVirtualCamera cinemachineVirtualCamera;

        [SerializeField]
        private Vector3 offsetPosition;
        [SerializeField]
        private Vector3 offsetLookAt;

        private Vector3 tPosition;
        private Quaternion tRotation;
        private Vector3 tDirection;

        public override Manager.Modes Mode {
            get { return Manager.Modes.Credit; }
        }

        protected override void LateUpdate() {
            // Skips the frame while there is no universe or player, so the camera stays where it
            // last was.
            if(Manager.Universe == null || Manager.Player == null){
                return;
            }
            // TransformVector applies the player's rotation and scale to the offset, so the
            // framing turns with the player; the look target is built the same way from
            // offsetLookAt, and the player's up axis keeps the view level with the player.
            tPosition = Manager.Player.transform.position + Manager.Player.transform.TransformVector(offsetPosition);
            tDirection = (Manager.Player.transform.position + Manager.Player.transform.TransformVector(offsetLookAt) - tPosition);
            tRotation = Quaternion.LookRotation(tDirection, Manager.Player.transform.up);

            transform.position = tPosition;
            transform.rotation = tRotation;
        }

        protected override void OnActivate() {
            cinemachineVirtualCamera.Priority = 1;
        }

        protected override void OnDeactivate() {
            cinemachineVirtualCamera.Priority = 0;
        }
    }
}
