namespace Planets.Environments
{
    using Cores.Cameras;
    using UnityEngine;
    
    /// <summary> Copies the position and rotation of the game camera every frame. </summary>
    public class FollowGameCamera : MonoBehaviour
    {
        #region Fields
        /// <summary> <see cref="Transform"/> of <see cref="CameraGame"/>. </summary>
        protected Transform target;
        #endregion
        
        #region Event Methods
        /// <summary> <see unitydoc="MonoBehaviour-Start"/> <see cref="target"/> <see cref="CameraGame"/>. </summary>
        public void Start() { target = Manager.GetManagedCamera<CameraGame>(Manager.Modes.Game).transform; }
        /// <summary> <see unitydoc="MonoBehaviour-LateUpdate"/> <see cref="Transform"/> <see cref="Vector3"/> <see cref="position"/> and <see cref="Quaternion"/> <see cref="rotation"/> of <see cref="target"/>. </summary>
        public void LateUpdate()
        {
            // LateUpdate runs after the camera has moved this frame, so the copy never lags one
            // frame behind. target is null until Start has run.
            transform.position = target.position;
            transform.rotation = target.rotation;
        }
        #endregion
    }
}
