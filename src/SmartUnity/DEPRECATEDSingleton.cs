using System;
using UnityEngine;

namespace SmartUnity
{
    /// <summary>
    /// Lets Instance create the object on first access, from a Resources prefab when a path is given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DEPRECATEDSingletonAttribute : Attribute
    {
        public bool AutoCreate { get; }
        public string Path { get; }

        public DEPRECATEDSingletonAttribute(bool _autoCreate, string _path = null)
        {
            AutoCreate = _autoCreate;
            Path = _path;
        }
    }

    /// <summary>
    /// A global single instance, registered in Awake or created on demand as its attribute says.
    /// </summary>
    public abstract class DEPRECATEDSingleton<T> : MonoBehaviour where T : DEPRECATEDSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (!instance)
                {
                    DEPRECATEDSingletonAttribute attribute = (DEPRECATEDSingletonAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(DEPRECATEDSingletonAttribute));
                    if (attribute != null && attribute.AutoCreate)
                    {
                        Create(attribute.Path);
                    }
                }
                return instance;
            }
        }

        public static bool Exist()
        {
            return instance;
        }

        public void Awake()
        {
            instance = (T)this;
        }

        private static void Create(string _path)
        {
            // Awake registers the instance while the object is created, so code it runs already
            // finds it.
            GameObject gameObject;
            if (_path != null)
            {
                gameObject = Instantiate(Resources.Load<GameObject>(_path));
            }
            else
            {
                gameObject = new GameObject(typeof(T).Name);
                gameObject.AddComponent<T>();
            }

            if (!instance)
            {
                instance = gameObject.GetComponent<T>();
            }
            DontDestroyOnLoad(gameObject);
        }
    }
}
