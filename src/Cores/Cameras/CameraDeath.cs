/*
 * Orbits the death-mode camera around the player. Each frame the position offset is turned about
 * the player's up axis by a growing angle, and the view aims at a point set by offsetLookAt.
 * Activation picks the orbit direction and start angle and raises the Cinemachine priority.
 */
using UnityEngine;
using SmartUnity;
using Sirenix.OdinInspector;
using Cinemachine;
using Players;

namespace Cores.Cameras {
    public class CameraDeath : ManagedCamera {

        [SerializeField, HideInNormalInspector]
        private CinemachineVirtualCamera cinemachineVirtualCamera;

        [SerializeField]
        private Vector3 offsetPosition;
        [SerializeField]
        private Vector3 offsetLookAt;
        [SerializeField]
        private float rotationSpeed;

        private Vector3 tPosition;
        private Quaternion tRotation;
        private Vector3 tDirection;

        private float angle;
        private float direction = 1f;

        public override Manager.Modes Mode {
            get { return Manager.Modes.Death; }
        }

        protected override void LateUpdate() {
            if(Manager.Universe == null || Manager.Player == null){
                return;
            }
            // Advances by the game delta, which is zero in the pause states, so the orbit halts
            // while paused; AngleAxis takes degrees, so rotationSpeed is in degrees per game
            // second.
            angle += (direction) * rotationSpeed * Cores.Games.Time.Delta;
            tPosition = Manager.Player.transform.position 
                + Quaternion.AngleAxis(angle, Manager.Player.transform.up) * Manager.Player.transform.TransformVector(offsetPosition);
            tDirection = (Manager.Player.transform.position + Manager.Player.transform.TransformVector(offsetLookAt) - tPosition);
            tRotation = Quaternion.LookRotation(tDirection, Manager.Player.transform.up);

            transform.position = tPosition;
            transform.rotation = tRotation;
        }

        protected override void OnActivate() {
            cinemachineVirtualCamera.Priority = 1;
            float rotationControl = Player.Instance.RotationControl;
            // The orbit follows the sign of the player's rotation input, and an input within 0.01
            // of zero picks a side at random.
            if(Mathf.Abs(rotationControl) <= 0.01f){
                direction = Random.value > 0.5f ? 1f : -1f;
            }else{
                direction = rotationControl > 0f ? 1f : -1f;
            }
            // Starts 60 degrees back from the travel direction: direction 1 gives angle -60, which
            // then climbs through 0.
            angle = -1f * direction * 60f;
        }

        protected override void OnDeactivate() {
            cinemachineVirtualCamera.Priority = 0;
        }
    }
}
