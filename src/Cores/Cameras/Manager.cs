/*
 * Central static registry for the main camera. It stores the player and universe that managed
 * cameras follow, keeps at most one ManagedCamera per mode, and switches modes by activating the
 * match and deactivating the rest with a Cinemachine blend of the requested length. The depth
 * texture mode is cached statically and reapplied to the camera on every Update, so it persists if
 * the camera setting changes elsewhere, and it can be set before the camera is found.
 */
using System.Collections.Generic;
using UnityEngine;
using SmartUnity;
using Sirenix.OdinInspector;
using Cinemachine;
using Players;
using Universes;

namespace Cores.Cameras
{
    // ====================================
    [ExecutionOrder(-1000)]
    public class Manager : MonoBehaviorSingle<Manager>
    {
        // ENUM
        // ====================================
        public enum Modes
        {
            Game, Death, Credit
        }

        // FIELDS
        // ====================================
        private static Player player;
        private static Universe universe;
        private static Camera camera;
        
        /// <summary>
        /// Static, so entries outlive a scene; cameras remove themselves in OnDestroy.
        /// </summary>
        private static List<ManagedCamera> managedCameras = new List<ManagedCamera>();
        private static DepthTextureMode depthTextureMode;

        [SerializeField] [HideInNormalInspector]
        private CinemachineBrain _cinemachineBrain;
        private static CinemachineBrain cinemachineBrain;

        // PROPERTIES
        // ====================================
        static public Player Player
        { get { return player; } }
        static public Universe Universe
        { get { return universe; } }
        static public Camera Camera
        { get { return camera; } }
        static public CinemachineBrain CinemachineBrain
        { get { return cinemachineBrain; } }

        // METHODS UNITY
        // ====================================
        public override void Awake()
        {
            base.Awake();

            // Expects a Camera component on the same GameObject as this manager.
            camera = GetComponent<Camera>();
            cinemachineBrain = _cinemachineBrain;
        }

        private void Update()
        {
            camera.depthTextureMode = depthTextureMode;
        }
        
        // METHODS PUBLICS
        // ====================================
        public static void AddManagedCamera(ManagedCamera _managedCamera)
        {
            // A second camera with an already registered mode is silently ignored, so GoToMode and
            // GetManagedCamera only ever see the first one registered.
            foreach(ManagedCamera _mCamera in managedCameras)
            {
                if (_mCamera.Mode == _managedCamera.Mode)
                    return;
            }

            managedCameras.Add(_managedCamera);
        }
        public static void RemoveManagedCamera(ManagedCamera _managedCamera)
        {
            managedCameras.RemoveIfContains(_managedCamera);
        }
        public static T GetManagedCamera<T>(Modes _mode) where T : ManagedCamera
        {
            foreach(ManagedCamera _mCamera in managedCameras)
            {
                // The cast throws InvalidCastException if the camera registered for that mode is
                // not a T; when no camera matches, null is returned.
                if (_mCamera.Mode == _mode)
                    return (T) _mCamera;
            }

            return default;
        }

        // METHODS SETUP
        // ====================================
        public static void Set(Player _player, Universe _universe)
        {
            player = _player;
            universe = _universe;
        }

        public static void GoToMode(Modes _mode, float _fadeTime = 0.0f)
        {
            // Sets the blend length before switching so that Cinemachine blends the priority
            // change over _fadeTime.
            cinemachineBrain.m_DefaultBlend.m_Time = _fadeTime;

            foreach (ManagedCamera _mCamera in managedCameras)
            {
                // The other cameras hide 0.1 s after the blend ends (a 0.5 s fade hides them at
                // 0.6 s), so the outgoing view stays rendered for the whole blend.
                if (_mCamera.Mode == _mode)
                    _mCamera.Activate();
                else
                    _mCamera.Deactivate(_fadeTime + 0.1f);
            }
        }

        public static void SetDepthTextureMode(DepthTextureMode _depthTextureMode)
        {
            depthTextureMode = _depthTextureMode;

            // Before Awake has found the camera, the value is only cached and Update applies it
            // later.
            if(camera)
            {
                camera.depthTextureMode = _depthTextureMode;
            }
        }
    }
}
