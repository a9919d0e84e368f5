// Stand-in for UnityEngine.GameObject: components, active state, layer, tag and the scene it lives in.
// Adding a component to an active object sends Awake and OnEnable, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityStandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene.Data scene;
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            scene = Engine.TargetScene;
            components.Add(new Transform { gameObject = this });
        }

        public Transform transform => (Transform)components[0];

        public int layer { get; set; }

        /// <summary>
        /// Any string is taken as a tag here; Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent ? transform.parent.gameObject.activeInHierarchy : scene != null && scene.loaded);

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                Engine.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// DisallowMultipleComponent is not checked here, so a second copy is added; Unity refuses
        /// it and returns null.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            Require(componentType);
            return Add(componentType);
        }

        // Adds the components that RequireComponent asks for and that are missing, as Unity does.
        internal void Require(Type _type)
        {
            for (Type t = _type; t != null; t = t.BaseType)
            {
                foreach (CustomAttributeData a in t.GetCustomAttributesData().Where(a => a.AttributeType.Name == "RequireComponent"))
                {
                    Type required = (Type)a.ConstructorArguments[0].Value;
                    if (GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
        }

        internal Component Add(Type _type)
        {
            Component c = (Component)Engine.New(_type);
            c.gameObject = this;
            if (c is RectTransform r && !(transform is RectTransform))
            {
                r.CopyFrom(transform);
                Engine.objects.Remove(components[0]);
                components[0].destroyed = true;
                components[0] = r;
                return r;
            }
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.Add(b);
                Engine.Refresh(b);
            }
            return c;
        }

        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
        {
            if (includeInactive || g.activeInHierarchy)
            {
                found.AddRange(g.components.OfType<T>());
                foreach (Transform child in g.transform.children)
                {
                    Collect(child.gameObject, includeInactive, found);
                }
            }
        }
    }
}
