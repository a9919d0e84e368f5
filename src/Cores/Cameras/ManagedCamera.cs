/*
 * Base for cameras that Cores.Cameras.Manager switches between by mode. Each instance registers
 * with the manager in Awake and unregisters in OnDestroy, and subclasses supply Mode and the
 * OnActivate/OnDeactivate hooks. Activate and Deactivate run the hooks only when the active flag
 * changes and toggle the GameObject. Deactivate can delay the hiding through a coroutine that a
 * later Activate cancels, and stayActivate keeps the GameObject enabled while OnDeactivate still
 * runs.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using SmartUnity;

namespace Cores.Cameras
{
    [ExecutionOrder(50)]
    public abstract class ManagedCamera : MonoBehaviour
    {
        // PROPERTIES
        // ==================================
        public abstract Manager.Modes Mode
        { get; }

        // FIELDS
        // ==================================
        [SerializeField]
        protected bool stayActivate = false;
        /// <summary>
        /// Starts true, so a fresh camera's first Activate skips OnActivate, while its first
        /// Deactivate runs OnDeactivate.
        /// </summary>
        protected bool activate = true;
        private CoroutineHandle deactivateHandle;

        // METHODS ABSTRACT
        // ==================================
        protected abstract void OnActivate();
        protected abstract void OnDeactivate();

        // METHODS PUBLICS
        // ==================================
        public void Activate()
        {
            // A delayed deactivation still pending must not hide the camera once it is back.
            SmartUnity.Coroutine.KillCoroutines(deactivateHandle);

            if(!activate)
            {
                OnActivate();

                gameObject.SetActive(true);
                // One placement pass runs right away, so the camera is positioned on the frame it
                // appears instead of waiting for the next LateUpdate.
                LateUpdate();
            }

            activate = true;
        }
        public void Deactivate(float _delay = 0.0f)
        {
            if (activate)
            {
                OnDeactivate();

                if (!stayActivate)
                {
                    if(_delay <= 0f)
                    {
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        // The handle is kept so that Activate can kill this pending hide.
                        deactivateHandle = SmartUnity.Coroutine.RunCoroutine(SetActiveGameObject(gameObject, false, _delay));
                    }
                }
            }

            // Cleared at once, even when the GameObject hides only after the delay.
            activate = false;
        }
        private IEnumerator<float> SetActiveGameObject(GameObject _gameObject, bool _value, float _delay)
        {
            yield return SmartUnity.Coroutine.WaitForSeconds(_delay);

            _gameObject.SetActive(_value);
        }

        // METHODS UNITY
        // ==================================
        protected virtual void Awake()
        {
            Manager.AddManagedCamera(this);
        }
        protected virtual void OnDestroy()
        {
            Manager.RemoveManagedCamera(this);
        }

        protected virtual void LateUpdate()
        {

        }
    }
}
