/*
 * Holds input tuning values (zone size, dead-zone bounds, gravity factor, smoothing time, minimum
 * value) in a ScriptableObject asset that is loaded before the first scene. Static getters read
 * these values and a few setters write them. After loading, the asset is swapped for an
 * Instantiate clone, so runtime setter changes edit that copy.
 */
using System;
using UnityEngine;
using SmartUnity;

namespace Controllers
{
    // =========================
    [ScriptableObjectSingle("Datas")]
    public class ControllerSetting : ScriptableObjectSingle<ControllerSetting>
    {
        // PROPERTIES
        // =========================
        public static float ZoneSize
        {
            get { return instance.zoneSize; }
        }
        public static void SetZoneSize(float _value)
        {
            instance.zoneSize = _value;
        }

        public static float DeadZoneMin
        {
            get { return instance.deathZoneMin; }
        }
        public static void SetDeadZone(float _value)
        {
            instance.deathZoneMin = _value;
            // Max always stays 0.3 above min: SetDeadZone(0.1) gives a band of 0.1 to 0.4. The
            // Range(0, 1) attributes bind only the inspector, so any value above 0.7 pushes max
            // past 1.
            instance.deathZoneMax = _value + 0.3f;
        }

        public static float DeadZoneMax
        {
            get { return instance.deathZoneMax; }
        }

        // FIELDS
        // =========================

        // ZONE
        [SerializeField]
        private float zoneSize = 1;

        // PLAYER GRAVITY
        [SerializeField][Range(0, 1)]
        private float deathZoneMin = 0.1f;

        /// <summary>
        /// The serialized default equals deathZoneMin, so the band has zero width until SetDeadZone
        /// runs.
        /// </summary>
        [SerializeField][Range(0, 1)]
        private float deathZoneMax = 0.1f;

        [SerializeField]
        private float deadZoneFactorGravity = 1f;           // gravity with deadzone magnet player 1f

        // ONE FINGER
        public static float DeadZoneFactorGravity
        {
            get { return instance.deadZoneFactorGravity; }
        }

        // OTHER GRAVITY
        public static float SmoothTime
        {
            get { return instance.smoothTime; }
        }
        public static void SetSmoothTime(float _value)
        {
            // No clamping here, unlike the inspector Range(0, 1) on the field.
            instance.smoothTime = _value;
        }

        [SerializeField][Range(0, 1)]
        private float smoothTime = 0.2f;

        public static float MinValue
        {
            get { return instance.minValue; }
        }

        [SerializeField][Range(0, 1)]
        private float minValue = 0.1f;

        // METHODS UNITY
        // =========================
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void OnBeforeSceneLoad()
        {
            LoadResource();
            // Runs after LoadResource so there is a loaded asset to clone; the clone then becomes
            // the singleton.
            _instance = Instantiate(_instance);
        }
    }
}
