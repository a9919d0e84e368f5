/*
 * Unloads the loaded menu of type T, hooking the AtEnd delegate to its unloaded-end event;
 * NoAnimation turns off that menu's unload animation first.
 */
using System;
using UnityEngine;

namespace SmartUnity.MenuManagers
{
    public class Unloader<T> where T : MenuNotTyped
    {
        System.Action unloadedDeleguate;
        bool noAnimation;

        void defaultUnloadedDeleguate()
        {
        }

        public Unloader()
        {
            unloadedDeleguate = defaultUnloadedDeleguate;
        }
        
        public Unloader<T> AtEnd(System.Action _unloadedDeleguate)
        {
            unloadedDeleguate = _unloadedDeleguate;
            return this;
        }
        
        public Unloader<T> NoAnimation()
        {
            this.noAnimation = true;
            return this;
        }
        
        public void Start()
        {
            MenuNotTyped menu = MenuManager.GetLoadedMenu<T>();

            if (menu != null)
            {
                menu.OnEventUnloadedEnd += unloadedDeleguate;
                if (this.noAnimation)
                {
                    menu.ForceNoAnimationAtUnload();
                }
                menu.Unload();
            }
            else
            {
                // With no menu loaded, the end delegate runs at once inside Start, so callers
                // waiting on it still go on.
                unloadedDeleguate();
            }
        }
    }
}
