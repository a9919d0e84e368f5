/*
 * Splash menu that, when no Core exists yet, loads the Core scene, either at once after setting
 * the animator's AlreadyLoad flag when alreadyLoadAndroid is set, or after the load animation time
 * plus a short buffer. It then waits for Loaded to be called and, once minLoadTime seconds have
 * also passed since Start, unloads itself one time and runs the callbacks given to Loaded.
 */
using Cores;
using Sirenix.OdinInspector;
using SmartUnity.MenuManagers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Time = UnityEngine.Time;

namespace Menus
{
    #region Loading
    public class Loading : Menu<Loading>
    {
        [FoldoutGroup("Loading")]
        [SerializeField] private float minLoadTime = 2;

        private float loadAtTime = 0;

        private bool loaded = false;

        private bool unloadedMenuCall = false;
        private Action unloadedDeleguate = null;
        private Action unloadedStartDeleguate = null;

        [FoldoutGroup("SplashScreen")]
        [SerializeField] private bool alreadyLoadEditor = false;
        [FoldoutGroup("SplashScreen")]
        [SerializeField] private bool alreadyLoadAndroid = false;
        [FoldoutGroup("SplashScreen")]
        [SerializeField] private bool alreadyLoadIos = false;
        [FoldoutGroup("SplashScreen")]
        [SerializeField] private bool alreadyLoadTizen = false;
        [FoldoutGroup("SplashScreen")]
        [SerializeField] private bool alreadyLoadUwp = false;
        [FoldoutGroup("SplashScreen")]
        [SerializeField] private bool alreadyLoadWebGL = false;
        [FoldoutGroup("SplashScreen")]
        [SerializeField] private string coreScene = "Core";

        [FoldoutGroup("Debug")]
        [SerializeField] private bool debugWaiting = false;

        public void Start()
        {
            // Start time for the minLoadTime check in Update.
            loadAtTime = Time.time;

            if (!Core.Exist())
            {
                if (alreadyLoadAndroid)
                {
                    animator.SetBool("AlreadyLoad", true);
                    SplashScreenStart(true);
                }
                else
                {
                    SmartUnity.Coroutine.RunCoroutine(SplashScreenStartCoroutine());
                }
            }
        }
        private float LOAD_SCENE_TIME_BUFFER = 0.1f;

        private void SplashScreenStart(bool _alreadyLoad = false)
        {
            SceneManager.LoadSceneAsync(coreScene, LoadSceneMode.Single);
        }

        public IEnumerator<float> SplashScreenStartCoroutine()
        {
            yield return SmartUnity.Coroutine.WaitForSeconds(animationAtLoadTime + LOAD_SCENE_TIME_BUFFER);
            SplashScreenStart();
        }

        public void Update()
        {
            // unloadedMenuCall makes this run once. With minLoadTime 2 and Start at 0, a Loaded
            // call at 0.5 unloads on the first frame past 2, while a call at 3 unloads on the next
            // frame.
            if (loaded && !unloadedMenuCall && Time.time - loadAtTime > minLoadTime)
            {
                unloadedMenuCall = true;

                // unloadedDeleguate is handed to the unloader to run at its end, while
                // unloadedStartDeleguate runs in this same frame as the unload begins.
                Unloader.AtEnd(unloadedDeleguate).Start();

                unloadedStartDeleguate?.Invoke();
            }
        }

        /// <summary>
        /// Without an instance the callbacks are dropped. A second call before the unload begins
        /// replaces the earlier callbacks.
        /// </summary>
        public static void Loaded(Action _unloadedDeleguate = null, Action _unloadedStartDeleguate = null)
        {
            if (!instanceTyped)
                return;

            instanceTyped.unloadedDeleguate = _unloadedDeleguate;
            instanceTyped.unloadedStartDeleguate = _unloadedStartDeleguate;

            instanceTyped.loaded = true;
        }
    }
    #endregion
}
