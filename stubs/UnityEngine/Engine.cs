// Stand-in for the Unity player's engine loop, and the control API the host and the tests drive it with
// (UnityStandIn.Engine): frames with Unity's message order, object lifetime, scene filling, input.
// Also RuntimeInitializeOnLoadMethodAttribute, which the engine reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Unity's enum has more members (AfterAssembliesLoaded, BeforeSplashScreen and
    /// SubsystemRegistration among them); this stub has only these two.
    /// </summary>
    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad,
        BeforeSceneLoad
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        /// <summary>
        /// Unity also has a constructor without arguments that means AfterSceneLoad; this stub has
        /// none, so the load type must always be given.
        /// </summary>
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
        {
            this.loadType = loadType;
        }

        public RuntimeInitializeLoadType loadType { get; }
    }
}

namespace UnityStandIn
{
    public static class Engine
    {
        private const float FixedStep = 0.02f;
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<UnityEngine.Object> objects = new List<UnityEngine.Object>();
        internal static readonly List<UnityEngine.Object> doomed = new List<UnityEngine.Object>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static Scene.Data keep, boot, loading;
        private static float fixedTime;

        static Engine()
        {
            Reset();
        }

        public static string ResourcesPath { get; set; }

        public static float FrameStep { get; set; }

        public static Action<string> SceneLoading;

        // New objects go into the scene being loaded, else into the active scene.
        internal static Scene.Data TargetScene => loading ?? SceneManager.active;

        public static void Reset()
        {
            foreach (UnityEngine.Object o in objects.ToArray())
            {
                if (!(o is Component))
                {
                    Kill(o);
                }
            }
            objects.Clear();
            doomed.Clear();
            invokes.Clear();
            behaviours.Clear();
            Routine.all.Clear();
            Resources.cache.Clear();
            PlayerPrefs.Reset();
            SceneManager.operations.Clear();
            SceneManager.scenes.Clear();
            keep = new Scene.Data { name = "DontDestroyOnLoad", loaded = true };
            boot = new Scene.Data { name = "", loaded = true };
            SceneManager.scenes.Add(boot);
            SceneManager.active = boot;
            loading = null;
            SceneLoading = null;
            FrameStep = 1f / 60;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = fixedTime = 0;
            Time.frameCount = 0;
            // A fixed seed, so that a test plays the same game every run.
            UnityEngine.Random.random = new System.Random(0);
            Input.touchList.Clear();
            Input.held.Clear();
            Input.up.Clear();
            Input.nextUp.Clear();
        }

        public static void RunInitializeHooks(RuntimeInitializeLoadType _type, params Assembly[] _assemblies)
        {
            foreach (MethodInfo m in _assemblies.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
            {
                if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == _type)
                {
                    Call(m, null);
                }
            }
        }

        public static void Frames(int _count)
        {
            for (int i = 0; i < _count; i++)
            {
                Frame();
            }
        }

        public static void Seconds(float _seconds) => Frames((int)Math.Ceiling(_seconds / FrameStep - 0.001f));

        // One frame in Unity's order: Start, FixedUpdate, Update, Invoke, coroutines, scene loads, LateUpdate,
        // end-of-frame coroutines, then the objects destroyed during the frame go.
        public static void Frame()
        {
            Time.frameCount++;
            // Every frame lasts exactly FrameStep, scaled and unscaled alike, whereas Unity
            // measures the real time between frames.
            Time.unscaledDeltaTime = FrameStep;
            Time.deltaTime = FrameStep;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            bool started;
            do
            {
                started = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (b.onEnabled && !b.started && !b.dying)
                    {
                        b.started = started = true;
                        Send(b, "Start");
                    }
                }
            }
            while (started);
            // Fixed steps of 0.02 s catch up with the elapsed time without any limit here; Unity
            // caps that catch-up per frame with Time.maximumDeltaTime.
            for (; fixedTime + FixedStep <= Time.time; fixedTime += FixedStep)
            {
                Dispatch("FixedUpdate");
            }
            Dispatch("Update");
            var due = invokes.Where(i => i.time <= Time.time).ToArray();
            invokes.RemoveAll(i => i.time <= Time.time);
            foreach (var i in due.Where(i => i.target))
            {
                Send(i.target, i.method);
            }
            Routine.Resume(false);
            SceneManager.Run();
            Dispatch("LateUpdate");
            Routine.Resume(true);
            while (doomed.Count > 0)
            {
                UnityEngine.Object o = doomed[0];
                doomed.RemoveAt(0);
                Kill(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
        }

        public static void SetFocus(bool _focus) => Broadcast("OnApplicationFocus", _focus);

        public static void SetPause(bool _pause) => Broadcast("OnApplicationPause", _pause);

        // Every unset serialized reference of the project's components under _root gets a blank object of its type
        // (art that is not there): a new child object for a GameObject or a component, a new asset otherwise. The
        // placeholders are filled in turn, sharing one placeholder per type so that it ends. A singleton type (one
        // keeping a static instance of itself) gets its live instance instead, or stays null; abstract types stay null.
        public static void FillPlaceholders(GameObject _root)
        {
            HashSet<Component> done = new HashSet<Component>(ReferenceEqualityComparer.Instance);
            Dictionary<Type, UnityEngine.Object> made = null;
            for (Component[] next; (next = _root.GetComponentsInChildren<Component>(true).Where(c => !Serial.IsStub(c.GetType()) && done.Add(c)).ToArray()).Length > 0; made ??= new Dictionary<Type, UnityEngine.Object>())
            {
                foreach (Component c in next)
                {
                    foreach (FieldInfo f in Serial.Fields(c.GetType()).Where(f => typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && !(UnityEngine.Object)f.GetValue(c)))
                    {
                        if (made == null || !made.TryGetValue(f.FieldType, out UnityEngine.Object o))
                        {
                            o = Placeholder(f.FieldType, c.transform, f.Name);
                            if (made != null)
                            {
                                made[f.FieldType] = o;
                            }
                        }
                        f.SetValue(c, o);
                    }
                }
            }
        }

        private static UnityEngine.Object Placeholder(Type _type, Transform _parent, string _name)
        {
            for (Type t = _type; t != null; t = t.BaseType)
            {
                if (t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(f => f.FieldType.IsAssignableFrom(_type) && f.FieldType != typeof(object)))
                {
                    return objects.FirstOrDefault(o => _type.IsInstanceOfType(o) && o && InScene(o));
                }
            }
            if (_type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(_type))
            {
                UnityEngine.Object o = (UnityEngine.Object)New(_type);
                o.name = _name;
                return o;
            }
            GameObject g = new GameObject(_name);
            g.transform.SetParent(_parent, false);
            return _type == typeof(GameObject) ? g : g.GetComponent(_type) ?? g.AddComponent(_type);
        }

        public static void Touch(int _id, TouchPhase _phase, Vector2 _position)
        {
            int i = Input.touchList.FindIndex(t => t.fingerId == _id);
            UnityEngine.Touch touch = new UnityEngine.Touch { fingerId = _id, phase = _phase, position = _position };
            if (i < 0)
            {
                Input.touchList.Add(touch);
            }
            else
            {
                Input.touchList[i] = touch;
            }
        }

        public static void SetKey(KeyCode _key, bool _down) => Input.Set((int)_key, _down);

        // The first live object of T in a scene (prefab templates of Resources excluded).
        public static T Find<T>() where T : UnityEngine.Object => objects.OfType<T>().FirstOrDefault(o => o && InScene(o));

        private static bool InScene(UnityEngine.Object _object)
        {
            GameObject g = (_object as Component)?.gameObject ?? _object as GameObject;
            return g is null || g.transform.root.gameObject.scene != null;
        }

        internal static void Log(Exception _exception) => Console.WriteLine(_exception);

        internal static object New(Type _type)
        {
            object o = _type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(_type, true) : RuntimeHelpers.GetUninitializedObject(_type);
            Serial.Defaults(o, 0);
            return o;
        }

        // Awake and OnEnable of a new ScriptableObject.
        internal static void Wake(UnityEngine.Object _asset)
        {
            Send(_asset, "Awake");
            Send(_asset, "OnEnable");
        }

        // Unity's script execution order: the project's ExecutionOrderAttribute, lower first.
        internal static void Add(MonoBehaviour _behaviour)
        {
            CustomAttributeData order = _behaviour.GetType().GetCustomAttributesData().FirstOrDefault(a => a.AttributeType.Name == "ExecutionOrderAttribute");
            _behaviour.order = order == null ? 0 : (int)order.ConstructorArguments[0].Value;
            int i = behaviours.FindIndex(b => b.order > _behaviour.order);
            behaviours.Insert(i < 0 ? behaviours.Count : i, _behaviour);
        }

        // Sends Awake, OnEnable or OnDisable as the behaviour's active and enabled state has changed.
        internal static void Refresh(MonoBehaviour _behaviour)
        {
            if (_behaviour.dying || !_behaviour)
            {
                return;
            }
            if (!_behaviour.awoken && _behaviour.gameObject.activeInHierarchy)
            {
                _behaviour.awoken = true;
                Send(_behaviour, "Awake");
            }
            bool on = _behaviour.awoken && !_behaviour.dying && _behaviour.enabled && _behaviour.gameObject.activeInHierarchy;
            if (on != _behaviour.onEnabled)
            {
                _behaviour.onEnabled = on;
                Send(_behaviour, on ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Activate(GameObject _object) => Activate(_object.GetComponentsInChildren<MonoBehaviour>(true));

        internal static void Activate(IEnumerable<MonoBehaviour> _behaviours)
        {
            foreach (MonoBehaviour b in _behaviours)
            {
                Refresh(b);
            }
        }

        // Destroys now, sending OnDisable and OnDestroy.
        internal static void Kill(UnityEngine.Object _object)
        {
            // Destroying a Transform is skipped here without a word, whereas Unity refuses it and
            // logs an error.
            if (!_object || _object.dying || _object is Transform)
            {
                return;
            }
            _object.dying = true;
            if (_object is GameObject g)
            {
                foreach (Component c in g.components.Skip(1).ToArray())
                {
                    Kill(c);
                }
                foreach (Transform child in g.transform.children.ToArray())
                {
                    Kill(child.gameObject);
                }
                g.transform.parent?.children.Remove(g.transform);
                objects.Remove(g.transform);
                g.transform.destroyed = true;
            }
            else if (_object is MonoBehaviour b)
            {
                if (b.onEnabled)
                {
                    b.onEnabled = false;
                    Send(b, "OnDisable");
                }
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
            }
            else if (_object is ScriptableObject)
            {
                Send(_object, "OnDisable");
                Send(_object, "OnDestroy");
            }
            if (_object is Component component && !component.gameObject.dying)
            {
                component.gameObject.components.Remove(component);
            }
            objects.Remove(_object);
            _object.destroyed = true;
        }

        // A copy of a ScriptableObject or other asset, or of the whole object of a GameObject or component, with the
        // serialized values; references inside the copied hierarchy point to the copies.
        internal static UnityEngine.Object Clone(UnityEngine.Object _original, Transform _parent, bool _activate = true)
        {
            Dictionary<UnityEngine.Object, UnityEngine.Object> map = new Dictionary<UnityEngine.Object, UnityEngine.Object>(ReferenceEqualityComparer.Instance);
            GameObject source = _original as GameObject ?? (_original as Component)?.gameObject;
            if (source == null)
            {
                UnityEngine.Object copy = (UnityEngine.Object)New(_original.GetType());
                Serial.CopyFields(_original, copy, map);
                copy.name = _original.name + "(Clone)";
                Wake(copy);
                return copy;
            }
            GameObject clone = Build(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && (!(p.Key is Transform) || p.Key is RectTransform)))
            {
                Serial.CopyFields(pair.Key, pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            if (_parent)
            {
                clone.transform.SetParent(_parent, false);
            }
            else
            {
                clone.scene = TargetScene;
                if (_activate)
                {
                    Activate(clone);
                }
            }
            return map[_original];
        }

        // An inactive copy out of any scene, with its components and children but no field values yet.
        private static GameObject Build(GameObject _source, Dictionary<UnityEngine.Object, UnityEngine.Object> _map)
        {
            GameObject g = new GameObject(_source.name) { layer = _source.layer, tag = _source.tag, scene = null };
            g.SetActive(_source.activeSelf);
            Transform from = _source.transform;
            if (from is RectTransform)
            {
                g.Add(typeof(RectTransform));
            }
            g.transform.localPosition = from.localPosition;
            g.transform.localRotation = from.localRotation;
            g.transform.localScale = from.localScale;
            _map[_source] = g;
            _map[from] = g.transform;
            foreach (Component c in _source.components.Skip(1))
            {
                _map[c] = g.Add(c.GetType());
            }
            foreach (Transform child in from.children)
            {
                Build(child.gameObject, _map).transform.SetParent(g.transform, false);
            }
            return g;
        }

        internal static void Send(UnityEngine.Object _target, string _message, params object[] _arguments)
        {
            Type type = _target.GetType();
            if (!messages.TryGetValue((type, _message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(UnityEngine.Object); t = t.BaseType)
                {
                    m = t.GetMethods(Members).FirstOrDefault(x => x.Name == _message && x.GetParameters().Length == _arguments.Length);
                }
                messages[(type, _message)] = m;
            }
            if (m != null)
            {
                Call(m, _target, _arguments);
            }
        }

        private static void Call(MethodInfo _method, object _target, params object[] _arguments)
        {
            try
            {
                // The return value is dropped, so a message declared as an IEnumerator, such as a
                // coroutine Start, is only created here and its body never runs; Unity runs such a
                // Start as a coroutine.
                _method.Invoke(_target, _arguments);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
            }
        }

        private static void Dispatch(string _message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.onEnabled && b.started && !b.dying)
                {
                    Send(b, _message);
                }
            }
        }

        private static void Broadcast(string _message, bool _value)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.awoken && !b.dying && b.gameObject.activeInHierarchy)
                {
                    Send(b, _message, _value);
                }
            }
        }
    }
}
