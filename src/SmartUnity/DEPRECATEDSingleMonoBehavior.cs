using UnityEngine;

namespace SmartUnity
{
    /// <summary>
    /// A scene-placed single instance that registers itself in Awake; nothing creates it from code.
    /// </summary>
    public abstract class DEPRECATEDSingleMonoBehavior<T> : MonoBehaviour where T : DEPRECATEDSingleMonoBehavior<T>
    {
        private static T instance;

        public static T Instance => instance;

        public static bool Exist()
        {
            return instance;
        }

        public void Awake()
        {
            instance = (T)this;
        }
    }
}
