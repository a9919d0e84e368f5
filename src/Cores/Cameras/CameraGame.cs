using System.Collections.Generic;
using System.Linq;
using SmartUnity;
using Cinemachine;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cores.Cameras
{
    // ====================================
    public class CameraGame : ManagedCamera
    {
        // PROPERTIES
        // ====================================
        public override Manager.Modes Mode => Manager.Modes.Game;
        
        // FIELDS
        // ====================================

        // Has for target Player, the universe's size and the depth of the player
        // So the planet target is calcul by the Path from the player
        // It's offset with the extern curve
        // It's able to zoom with the player's distance from the center, and all the extern factors is multiply with the final value

        [SerializeField][HideInNormalInspector]
        private CinemachineVirtualCamera cinemachineVirtualCamera;

        // Zoom on Planet Size - The bigger is the smaller the Planet seems to be
        [SerializeField][Range(0, 4f)]
        private float marginFactor = 1.25f;
        /// <summary>
        /// Backing values for the two setters; marginFactor is always their sum, so setting either
        /// one keeps the other's part, e.g. 1.25 plus an extra 0.5 gives 1.5.
        /// </summary>
        private float b_marginFactor = 1.25f;
        private float b_marginExtraFactor = 0.0f;
        public float MarginFactor { set 
            { 
                b_marginFactor = value; 
                marginFactor = b_marginFactor + b_marginExtraFactor;
            } }
        public float MarginExtraFactor { set
            {
                b_marginExtraFactor = value;
                marginFactor = b_marginFactor + b_marginExtraFactor;
            } }
        

        // Offset the target Position, just to see ahead of the player
        [SerializeField][Range(-2, 2)]
        private float playerOffset;
        /// <summary>
        /// Current eases toward target over playerOffsetTime; deactivating sets the target to 0 so
        /// the look-ahead shrinks instead of snapping.
        /// </summary>
        private float playerOffsetCurrent;
        private float playerOffsetTarget;
        private float playerOffsetVelocity;
        [SerializeField][Range(0, 2f)]
        private float playerOffsetTime = 0.25f;


        // GET FORWARD DIRECTION
        private Vector3 tPosition;
        private Quaternion tRotation;
        private Vector3 tDirection;

        private List<Vector3> bPoints;
        private List<float> bOnPathPoints;

        // SMOOTH FORWARD DIRECTION OF THE CAMERA
        private Vector3 forward = Vector3.zero;

        [SerializeField][OnValueChanged("UpdateOnPathPoint")][Range(0, 2f)]
        private float cameraDelay;

        [SerializeField][OnValueChanged("UpdateOnPathPoint")][Range(0, 10)]
        private float cameraSmooth;

        [SerializeField][Range(0, 1)]
        private float cameraSmoothTime;
        private Vector3 velocity = Vector3.zero;
    
    
        // METHODES FUNCTIONS
        void UpdateOnPathPoint()
        {
            // Two path samples, delay and delay plus smooth, whose difference gives the forward
            // direction; a cameraSmooth of 0 makes both points coincide.
            bOnPathPoints = new List<float> { cameraDelay, cameraDelay + cameraSmooth };
        }

        public void RewindOnPathPoint(float _value)
        {
            // Shifts both samples by the rewind amount while keeping their spacing, so the
            // direction stays comparable during a rewind.
            bOnPathPoints = new List<float> { cameraDelay + _value, cameraDelay + _value + cameraSmooth };
        }

        public void SetCameraSmooth(float value)
        {
            cameraSmoothTime = value;
        }
        
        // METHODES UNITY
        // ====================================
        protected override void Awake()
        {
            base.Awake();

            UpdateOnPathPoint();

            playerOffsetCurrent = playerOffset;
            playerOffsetTarget = playerOffset;
        }

        // LateUpdate is called after every Update
        protected override void LateUpdate()
        {
            // Test if Manager's requirements are ok
            if (Manager.Universe == null || Manager.Player == null)
                return;

            // RATIO
            float _ratio = (float) Screen.width / (float) Screen.height;

            // DISTANCES
            float _distanceRatio = Manager.Universe.PlanetRadius * marginFactor / _ratio;
            // The larger of the two distances is kept, so on a portrait screen (ratio below 1) the
            // planet still fits the narrower width; e.g. radius 10, margin 1.25, ratio 0.5 gives
            // 25 instead of 12.5.
            float _distance      = Manager.Universe.PlanetRadius * marginFactor;
            float _newDistance = _distance;
            if(_distanceRatio > _distance)
                _newDistance = _distanceRatio;

            // FOV
            float _fovAdjacent = _newDistance / Mathf.Tan(Manager.Camera.fieldOfView / 2f * Mathf.Deg2Rad * 1f);

            // DEFAULT FORWARD
            bPoints = Manager.Player.Path.GetPointsSize(bOnPathPoints);

            // FORWARD DIRECTION
            var _forward = bPoints[0] - bPoints[1];
            
            // Near-equal path points give no usable direction, so the player's own forward is used
            // instead.
            if (_forward.sqrMagnitude < 0.01f)
                _forward = Manager.Player.transform.forward;
            
            // Flattened onto the player's tangent plane so the camera's up vector never tilts
            // toward or away from the planet.
            _forward = Vector3.ProjectOnPlane(_forward, Manager.Player.transform.up).normalized;

            // SMOOTH FORWARD DIRECTION
            forward = Vector3.SmoothDamp(forward, _forward, ref velocity, cameraSmoothTime, Mathf.Infinity, Cores.Games.Time.Delta);

            // OFFEST 
            playerOffsetCurrent = Mathf.SmoothDamp(playerOffsetCurrent, playerOffsetTarget, ref playerOffsetVelocity, playerOffsetTime);



            // FINAL POSITION & ROTATION
            tDirection = Manager.Player.transform.position + (forward * (float) Manager.Universe.PlanetRadius * playerOffsetCurrent);
            // The camera sits on the ray from the planet centre through the look-ahead point, at
            // the distance where the half field of view covers _newDistance.
            tPosition = tDirection.normalized * _fovAdjacent;
            // Looks back at the centre with the smoothed forward as up, so screen-up follows the
            // running direction.
            tRotation = Quaternion.LookRotation(-tPosition, forward);

            // ASSIGN
            transform.position = tPosition;
            transform.rotation = tRotation;
        }

        // METHODES ABSTRACT
        // ====================================
        protected override void OnActivate()
        {
            cinemachineVirtualCamera.Priority = 1;
            // Resets the smoothed direction to the latest path direction; bPoints is only filled
            // by LateUpdate once a world is played, so it is still null before the first round.
            if (bPoints != null)
                forward = bPoints[0] - bPoints[1];
            velocity = Vector3.zero;
            playerOffsetTarget = playerOffset;
        }
        protected override void OnDeactivate()
        {
            cinemachineVirtualCamera.Priority = 0;
            playerOffsetTarget = 0.0f;
        }
    }
}
