/*
 * Shakes the camera by overriding the world-to-camera matrix of the attached camera in every
 * frame. The static Play overloads clone or create a Shake, initialize it and add it to one shared
 * static list. Each LateUpdate multiplies every shake's matrix together, removes and destroys the
 * shakes that are finished, and writes the combined result. Because all of this state is static,
 * it assumes a single instance in the scene, which is set in Awake.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SmartCameraShakes
{
    [RequireComponent(typeof(Camera))]
    public class SmartCameraShake : MonoBehaviour
    {
        private static SmartCameraShake instance = null;
        private static List<Shake> shakes = new List<Shake>();
        private static Camera camera;

        public void Awake()
        {
            // A second instance only logs an error, and the most recently awakened one replaces
            // the stored instance and camera.
            if (instance != null) Debug.LogError("Attention, there is 2 instances of CameraShake on the scene, only one is available");
            instance = this;

            camera = GetComponent<Camera>();
        }

        public void LateUpdate()
        {
            Matrix4x4 matrix = Matrix4x4.identity;

            // Enumerable.Reverse buffers a copy of the list, which lets finished shakes be removed
            // from the list inside this loop without breaking the enumeration.
            foreach (var shake in shakes.Reverse<Shake>())
            {
                matrix *= shake.ComputeMatrix();

                if (shake.IsDone())
                {
                    shakes.Remove(shake);
                    Destroy(shake);
                    // This returns the camera to its transform-driven matrix. If other shakes
                    // remain, the assignment below overrides it again in the same frame.
                    camera.ResetWorldToCameraMatrix();
                }
            }

            // Unity's view matrix follows the OpenGL convention with the camera looking down
            // negative Z, so this Z flip makes the result match the default matrix built from the
            // transform.
            matrix *= Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, -1));

            // Once the last shake finishes, nothing is assigned, and the reset above leaves the
            // camera on its normal matrix.
            if(shakes.Count > 0) camera.worldToCameraMatrix = matrix * transform.worldToLocalMatrix;
        }

        public static Shake Play(Shake _shake)
        {
            // The passed shake is cloned, so the clone is the one that gets initialized and later
            // destroyed, and the given object is left untouched.
            return PlayInstanced(Instantiate(_shake));
        }

        public static Shake Play(Shake.SmoothTypes _smooth, Shake.NoiseTypes _noise, Vector3 _moveExtent, Vector3 _rotateExtent, float _speed)
        {
            return PlayInstanced(Shake.Create(_smooth, _noise, _moveExtent, _rotateExtent, _speed));
        } 

        public static Shake Play(Shake.SmoothTypes _smooth, Shake.NoiseTypes _noise, Vector3 _moveExtent, Vector3 _rotateExtent, float _speed, float _duration)
        {
            return PlayInstanced(Shake.Create(_smooth, _noise, _moveExtent, _rotateExtent, _speed, _duration));
        }

        private static Shake PlayInstanced(Shake _shake)
        {
            _shake.Initialize();

            shakes.Add(_shake);
            
            return _shake;
        }

        public static void StopAll(bool _immediate = false)
        {
            // Stop only passes the flag to each shake; removal still happens in LateUpdate once
            // that shake reports IsDone.
            foreach (Shake shake in shakes)
            {
                shake.Stop(_immediate);
            }
        }
    }
}
