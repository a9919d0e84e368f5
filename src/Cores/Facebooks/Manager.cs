/*
 * Creates a singleton before the first scene loads; its Start initializes the Facebook SDK and
 * then reports an app activation.
 */
using Facebook.Unity;
using UnityEngine;
using SmartUnity;
using Cores.Analytics;

namespace Cores.Facebooks {
    public class Manager : Singleton<Manager> {

        #region Life Cycle

        #region RuntimeInitializeOnLoadMethod
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void OnBeforeSceneLoad() {
            Instantiate();
        }
        #endregion

        void Start() {
            // ActivateApp runs inside the init callback because the SDK must finish initializing
            // first; when it is already initialized the event is sent at once.
            if (!FB.IsInitialized) {
                // Initialize the Facebook SDK
                FB.Init(delegate(){
                    FB.ActivateApp();
                });
            } else {
                // Already initialized, signal an app activation App Event
                FB.ActivateApp();
            }
        }
        #endregion
    }
}
