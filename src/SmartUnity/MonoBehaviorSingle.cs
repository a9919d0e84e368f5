using UnityEngine;

namespace SmartUnity
{
    /// <summary>
    /// A scene-placed single instance that registers itself in Awake.
    /// </summary>
    public abstract class MonoBehaviorSingle<T> : MonoBehaviour where T : MonoBehaviorSingle<T>
    {
        protected static T instance;

        public static T Instance => instance;

        public static bool IsInstantiated()
        {
            return instance;
        }

        public virtual void Awake()
        {
            instance = (T)this;
        }
    }
}
