using UnityEngine;

namespace SmartUnity
{
    /// <summary>
    /// A single persistent object created from code, without any scene holding it.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T instance;

        public static T Instance => instance;

        /// <summary>
        /// Creates the object once and keeps it across scene loads.
        /// </summary>
        public static void Instantiate()
        {
            if (instance)
            {
                return;
            }

            GameObject gameObject = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(gameObject);
            instance = gameObject.AddComponent<T>();
        }
    }
}
