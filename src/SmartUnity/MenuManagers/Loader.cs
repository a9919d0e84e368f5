/*
 * Loads the menu of type T once and then starts it. Start runs LoadCoroutine, which first checks
 * whether MenuManager already lists the menu as loaded or in load. If not, it marks it in load,
 * optionally replaces the open scenes with loadOnScene, then adds the menu's scene and waits frame
 * by frame. The menu's own Awake registers it during that load. The AtEnd delegate is then hooked
 * to the menu's loaded-end event, and Load runs the AtInit delegate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SmartUnity.MenuManagers
{
    public class Loader<T> where T : MenuNotTyped
    {
        private Data data;

        System.Action loadedDeleguate;
        System.Action loadDataDeleguate;
        string loadOnScene;

        void defaultLoadedDeleguate()
        {
        }
        
        void defaultLoadDataDeleguate()
        {
        }
        
        public Loader()
        {
            data = MenuManager.GetDataByType(typeof(T));
            // No-op defaults let Start pass both delegates on without null checks when AtEnd or
            // AtInit is never called.
            this.loadedDeleguate = defaultLoadedDeleguate;
            this.loadDataDeleguate = defaultLoadDataDeleguate;
            this.loadOnScene = "";
        }

        public Loader<T> AtEnd(System.Action _loadedDeleguate)
        {
            this.loadedDeleguate = _loadedDeleguate;
            return this;
        }
        
        public Loader<T> AtInit(System.Action _loadDataDeleguate)
        {
            this.loadDataDeleguate = _loadDataDeleguate;
            return this;
        }

        // with il load, it will first come of the scene that will have the menus that are loading another scene, it's used for joystick menus
        public Loader<T> OnScene(string _scene)
        {
            this.loadOnScene = _scene;
            return this;
        }

        public void Start()
        {
            Coroutine.RunCoroutine(LoadCoroutine());
        }
        
        private IEnumerator<float> LoadCoroutine()
        {
            if (!MenuManager.MenuIsLoadedOrInLoad(data.Type))
            {
                MenuManager.AddMenuInLoad(typeof(T));
                
                if(this.loadOnScene != "")
                {
                    // Single mode unloads every open scene first; menus already moved to
                    // DontDestroyOnLoad stay.
                    AsyncOperation asyncOperationLoadOnScene = SceneManager.LoadSceneAsync(this.loadOnScene, LoadSceneMode.Single);
                    while (!asyncOperationLoadOnScene.isDone)
                    {
                        yield return Coroutine.WaitForOneFrame;
                    }
                }
                
                AsyncOperation asyncOperationLoadMenu = SceneManager.LoadSceneAsync(data.Scene, LoadSceneMode.Additive);
                while (!asyncOperationLoadMenu.isDone)
                {
                    yield return Coroutine.WaitForOneFrame;
                }
            }
            MenuNotTyped menu = MenuManager.GetLoadedMenu<T>();
            
            // With no menu found, neither delegate is hooked up or run.
            if (menu != null)
            {
                menu.OnEventLoadedEnd += this.loadedDeleguate;
                menu.Load(this.loadDataDeleguate);
            }
        }
    }
}
