using System;
using UnityEngine;

namespace SmartUnity
{
    /// <summary>
    /// The Resources folder that holds the single asset, named after its class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ScriptableObjectSingleAttribute : Attribute
    {
        public string Folder { get; }

        public ScriptableObjectSingleAttribute(string _folder)
        {
            Folder = _folder;
        }
    }

    /// <summary>
    /// A single asset loaded from Resources; subclasses may replace it with a runtime copy.
    /// </summary>
    public abstract class ScriptableObjectSingle<T> : ScriptableObject where T : ScriptableObjectSingle<T>
    {
        protected static T _instance;

        protected static T instance => _instance;

        protected static void LoadResource()
        {
            ScriptableObjectSingleAttribute attribute = (ScriptableObjectSingleAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(ScriptableObjectSingleAttribute));
            _instance = Resources.Load<T>(attribute.Folder + "/" + typeof(T).Name);
        }
    }
}
