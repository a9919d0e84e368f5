// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour. Unity messages (Awake, Start, Update, ...)
// are not declared here: the player loop in UnityStandIn.Engine finds them by name.
using System.Collections;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (this is MonoBehaviour b)
                    {
                        Engine.Refresh(b);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnabled;
        internal bool started;
        internal int order;

        /// <summary>
        /// Unity returns a Coroutine handle and refuses to start on an inactive object; this stub
        /// returns nothing and does not check activity.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Routine.Start(this, routine);

        public void StopCoroutine(IEnumerator routine) => Routine.all.RemoveAll(r => r.owner == this && r.root == routine);

        public void StopAllCoroutines() => Routine.all.RemoveAll(r => r.owner == this);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }
}
