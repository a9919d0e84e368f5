using System.IO;
using UnityEngine;

namespace SmartUnity.Saves
{
    /// <summary>
    /// A save kept as JSON under its name in the persistent data folder. Its serialized fields
    /// start from their defaults when nothing was saved yet.
    /// </summary>
    public abstract class Data<T> where T : Data<T>, new()
    {
        private string name;

        private string FilePath => Path.Combine(Application.persistentDataPath, name + ".json");

        public static T Create(string _name)
        {
            T data = new T();
            data.name = _name;
            return data;
        }

        public void Load()
        {
            if (File.Exists(FilePath))
            {
                JsonUtility.FromJsonOverwrite(File.ReadAllText(FilePath), this);
            }
            OnAfterLoad();
        }

        public void Save()
        {
            OnBeforeSave();
            File.WriteAllText(FilePath, JsonUtility.ToJson(this));
        }

        public void Delete()
        {
            File.Delete(FilePath);
        }

        protected virtual void OnBeforeSave()
        {
        }

        protected virtual void OnAfterLoad()
        {
        }
    }
}
