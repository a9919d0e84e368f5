// Stand-in for UnityEngine's object model root: UnityEngine.Object (destroyed objects equal null, Instantiate
// cloning a hierarchy or copying a ScriptableObject, Destroy at the end of the frame, DontDestroyOnLoad,
// FindObjectsOfType) and ScriptableObject.
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool dying;
        private string objectName = "";

        public Object()
        {
            Engine.objects.Add(this);
        }

        public string name
        {
            get => this is Component c ? c.gameObject.name : objectName;
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = (T)Engine.Clone(original, null, false);
            Transform t = clone is GameObject g ? g.transform : ((Component)(Object)clone).transform;
            t.position = position;
            t.rotation = rotation;
            Engine.Activate(t.gameObject);
            return clone;
        }

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Engine.doomed.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj) => Engine.Kill(obj);

        /// <summary>
        /// Here the root of the hierarchy is moved even when target belongs to a child object.
        /// Unity documents DontDestroyOnLoad as working only for root GameObjects, or for
        /// components on them, and logs a warning otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g)
            {
                g.transform.root.gameObject.scene = Engine.keep;
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.OfType<T>().Where(o => o && (o is Component c ? c.gameObject.activeInHierarchy : !(o is GameObject g) || g.activeInHierarchy)).ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T o = (T)Engine.New(typeof(T));
            Engine.Wake(o);
            return o;
        }
    }
}
