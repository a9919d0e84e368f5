/*
 * Runs inside a loaded universe scene and applies that universe's Data. On Start it makes the
 * scene active, sets the skybox and ambient lighting, pushes the UI colours and attaches the
 * camera effects. The core hears that the universe is ready only after this component, the player
 * and the food have each reported in, in any order. On destroy it turns the camera's depth texture
 * off, destroys the effect components that were added and tells the core the universe is gone.
 * UniverseCameraEffect copies its configured behaviours onto the camera object and then destroys
 * its own GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;
using SmartUnity;

namespace Universes
{
    [ExecutionOrder(-1500)]
    [RequireComponent(typeof(Foods.Manager))]
    public class Universe : DEPRECATEDSingleMonoBehavior<Universe>
    {
        Cores.Core core;

        public enum AmbianteSources { Skybox, Color }
        public enum UnityLogoType { Light, Dark }
        
        Scene scene;
        public Scene Scene { get { return scene; } }

        [SerializeField] Data universData;
        public Data UniversData { get { return universData; } }

        [SerializeField] AmbianteSources ambianteSource;
        [SerializeField] Material skybox;
        [SerializeField] Color ambientLightColor;

        [SerializeField] UniverseCameraEffect universeCameraEffect;
        [SerializeField] GameObject cameraEffects;
        [SerializeField, Range(1, 16)] int planetRadius = 1;
        public int PlanetRadius { get { return planetRadius; } }


        List<Component> cameraEffectsLoaded = new List<Component>();



        public void Awake()
        {
            base.Awake();

            // Cached here so OnDestroy can report to the core.
            core = Cores.Core.Instance;
        }

        public void Start()
        {
            // The scene is found through the same Data.SceneName that Data.Load used to add it.
            // Making it the active scene means the RenderSettings changes below apply to it.
            scene = SceneManager.GetSceneByName(universData.SceneName);
            SceneManager.SetActiveScene(scene);

            RenderSettings.skybox = skybox;
            RenderSettings.ambientLight = ambientLightColor;

            // Skybox mode takes ambient light from the skybox material, while Color mode uses
            // ambientLightColor as flat light.
            if(ambianteSource == AmbianteSources.Skybox)
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;
            else
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;

			universData.SetColor();
            cameraEffectsLoaded = universData.SetCameraEffect();
            Cores.Settings.DevCapture.ApplyBackground();

            UniverseLoaded();
        }

        public void OnDestroy()
        {
            Cores.Cameras.Manager.SetDepthTextureMode(DepthTextureMode.None);

            foreach (Component component in cameraEffectsLoaded)
                GameObject.Destroy(component);
            cameraEffectsLoaded.Clear();


            core.UniverseUnloaded();
        }


        bool universeLoaded, playerLoaded, foodLoaded;
        /// <summary>
        /// Notifies the core when the last of the three flags is set, whichever one comes last.
        /// </summary>
        void UniverseLoadedCheck() { if (universeLoaded && playerLoaded && foodLoaded) core.UniverseLoaded(this); }
        void UniverseLoaded() { universeLoaded = true; UniverseLoadedCheck(); }
        public void PlayerLoaded() { playerLoaded = true; UniverseLoadedCheck(); }
        public void FoodLoaded() { foodLoaded = true; UniverseLoadedCheck(); }

    }

    public class UniverseCameraEffect : MonoBehaviour
    {
        [System.Serializable]
        public class Effect
        {
            public MonoBehaviour MonoBehaviour;

            public enum PositionTypes { Before, After}
            public PositionTypes Position;
        }
        [SerializeField] Effect[] effects = new Effect[0];


        public List<Component> Initialize()
        {
            List<Component> cameraEffectsLoaded = new List<Component>();
            foreach(Effect effect in effects)
                cameraEffectsLoaded.Add(effect.MonoBehaviour.CopyMonoBehaviour(Cores.Cameras.Manager.Camera.gameObject));

            Destroy(gameObject);

            return cameraEffectsLoaded;
        }
    }
}
