using System.Collections.Generic;
using UnityEngine;
using SmartUnity;

namespace Controllers
{
    // =========================
    [ScriptableObjectSingle("Datas")]
    public class ControllerList : ScriptableObjectSingle<ControllerList>
    {
        // FIELDS
        // =========================
        [SerializeField]
        private List<Controller> controllers = new List<Controller>();

        // METHODS UNITY
        // =========================

        /// <summary>    
        /// Called before Scene Load. Used to set the controllerType
        /// Everything about the controller is abstracted
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void OnBeforeSceneLoad()
        {
            // Loads the asset before the first scene so SwitchToController can be called from any
            // scene's startup.
            LoadResource();
        }

        // METHODS PUBLICS
        // ==========================
        public static void SwitchToController()
        {
            // The old controller is destroyed first so only one singleton exists.
            if(Controller.IsInstantiated())
                Controller.DestroyInstanceGameObject();

            // Always the first entry; the list must not be empty.
            Instantiate(instance.controllers[0]);
        }
    }
}
