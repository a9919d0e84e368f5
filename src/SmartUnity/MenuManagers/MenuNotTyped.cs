/*
 * Base for every menu object, driving its life through MenuManager and an Animator. Awake
 * registers the menu as loaded, drops it from the in-load set, fetches its Data and keeps it
 * across scene loads. A Loader then calls Load, which unloads the menu's source scene, runs the
 * init delegate and, after the load animation time, fires the loaded-end hooks. Unload fires the
 * start hooks, waits for the unload animation or one frame, fires the end hooks, deregisters the
 * menu and destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SmartUnity.MenuManagers
{
    [RequireComponent(typeof(Animator))]
    public abstract class MenuNotTyped : MonoBehaviour
    {
        /// <summary>
        /// One static field for all menu types, not one per subclass, so it holds whichever menu
        /// woke last.
        /// </summary>
        protected static MenuNotTyped instance;

        protected Animator animator;
        protected Data data;
        
        [SerializeField] [HorizontalGroup("AnimationAtLoad")]
        protected bool animationAtLoad;
        [SerializeField] [HorizontalGroup("AnimationAtLoad"), EnableIf("animationAtLoad")] [HideLabel] 
        protected float animationAtLoadTime;

        [SerializeField] [HorizontalGroup("AnimationAtUnLoad")]
        protected bool animationAtUnload;
        [SerializeField] [HorizontalGroup("AnimationAtUnLoad"), EnableIf("animationAtUnload")] [HideLabel] 
        protected float animationAtUnloadTime;

        public Data Data => data;
        
        public void ForceNoAnimationAtUnload()
        {
            this.animationAtUnload = false;
        }

        public event System.Action OnEventLoadedStart;
        public event System.Action OnEventLoadedEnd;
        public event System.Action OnEventUnloadedStart;
        public event System.Action OnEventUnloadedEnd;

        protected virtual void OnLoadedStart(){}
        protected virtual void OnLoadedEnd(){}
        protected virtual void OnUnloadedStart(){}
        protected virtual void OnUnloadedEnd(){}
        
        public void Awake()
        {
            instance = this;

            MenuManager.AddMenuLoaded(this);
            MenuManager.RemoveMenuInLoad(this.GetType());
            
            data = MenuManager.GetDataByType(GetType());
            
            animator = GetComponent<Animator>();

            // Moving the object out of its scene is what lets Load unload that scene while the
            // menu lives on.
            DontDestroyOnLoad(gameObject);

            OnLoadedStart();
            OnEventLoadedStart?.Invoke();
        }

        public void Load(System.Action _menuLoadData)
        {
            SceneManager.UnloadSceneAsync(data.Scene);
            _menuLoadData.Invoke();
            if (animationAtLoad)
            {
                // The Load and Unload triggers must exist in the Animator controller; the waits
                // below use the fixed times set here, not the clip length.
                animator.SetTrigger("Load");
            }
            
            Coroutine.RunCoroutine(LoadEnded());
        }
        
        public void Unload()
        {
            if (animationAtUnload)
            {
                animator.SetTrigger("Unload");
            }
            
            OnUnloadedStart();
            OnEventUnloadedStart?.Invoke();
            
            Coroutine.RunCoroutine(UnloadEnded());
        }

        public void ForceUnload()
        {
            // Destroys at once, with no unload hooks and no RemoveMenuUnloaded call.
            GameObject.Destroy(gameObject);
        }

        IEnumerator<float> LoadEnded()
        {
            if (animationAtLoad)
            {
                yield return Coroutine.WaitForSeconds(animationAtLoadTime);
            }
            
            OnLoadedEnd();
            OnEventLoadedEnd?.Invoke();
            // Each loader's end callback answers its own load only, so a later load of this menu
            // does not call it again.
            OnEventLoadedEnd = null;
        }

        IEnumerator<float> UnloadEnded()
        {
            if (animationAtUnload)
            {
                yield return Coroutine.WaitForSeconds(animationAtUnloadTime);
            }
            else
            {
                // Without an animation, the end steps still come at least a frame after Unload
                // returns.
                yield return Coroutine.WaitForOneFrame;
            }
            
            OnUnloadedEnd();
            OnEventUnloadedEnd?.Invoke();
            
            MenuManager.RemoveMenuUnloaded(this);
            
            instance = null;
            
            GameObject.Destroy(this.gameObject);
        }
    }
}
