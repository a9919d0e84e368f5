using UnityEngine;

namespace SmartUnity.MenuManagers
{
    /// <summary>
    /// One menu: its name, the full name of its class and the scene that holds it.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        [SerializeField] private string name;
        [SerializeField] private string typeName;
        [SerializeField] private string scene;
        private System.Type type;

        public Data(string _name, string _typeName, string _scene)
        {
            name = _name;
            typeName = _typeName;
            scene = _scene;
        }

        public System.Type Type => type ??= System.Type.GetType(typeName);

        public string Scene => scene;
    }
}
