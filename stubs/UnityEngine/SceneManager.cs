// Stand-in for UnityEngine.SceneManagement and AsyncOperation. Scenes are not written: loading one calls
// UnityStandIn.Engine.SceneLoading so the host or a test fills it; the load or unload is done on a later frame.
// Single mode destroys the objects of the open scenes, except DontDestroyOnLoad ones and those made before the
// first scene load, which go into the first scene as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal readonly int frame = Time.frameCount;
        internal Action run;

        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal sealed class Data
        {
            internal string name;
            internal bool loaded;
        }

        internal Data data;
    }

    public static class SceneManager
    {
        internal static readonly List<Scene.Data> scenes = new List<Scene.Data>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static Scene.Data active;

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(() => Load(sceneName, mode));

        public static AsyncOperation UnloadSceneAsync(string sceneName) => Queue(() => Unload(scenes.Find(s => s.name == sceneName && s.loaded)));

        public static Scene GetSceneByName(string name) => new Scene { data = scenes.Find(s => s.name == name) };

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data?.loaded == true)
            {
                active = scene.data;
            }
            return active == scene.data;
        }

        private static AsyncOperation Queue(Action _run)
        {
            AsyncOperation operation = new AsyncOperation { run = _run };
            operations.Add(operation);
            return operation;
        }

        // Does the operations asked before this frame.
        internal static void Run()
        {
            foreach (AsyncOperation operation in operations.Where(o => o.frame < Time.frameCount).ToArray())
            {
                operations.Remove(operation);
                operation.run();
                operation.isDone = true;
            }
        }

        private static GameObject[] Roots(Scene.Data _scene) => Engine.objects.OfType<GameObject>().Where(g => g && !g.transform.parent && g.scene == _scene).ToArray();

        private static void Load(string _name, LoadSceneMode _mode)
        {
            Scene.Data scene = new Scene.Data { name = _name };
            if (_mode == LoadSceneMode.Single)
            {
                foreach (GameObject g in Roots(Engine.boot))
                {
                    g.scene = scene;
                }
                foreach (Scene.Data old in scenes.ToArray())
                {
                    Unload(old);
                }
                active = scene;
            }
            scenes.Add(scene);
            Engine.loading = scene;
            try
            {
                Engine.SceneLoading?.Invoke(_name);
            }
            catch (Exception e)
            {
                Engine.Log(e);
            }
            Engine.loading = null;
            scene.loaded = true;
            Engine.Activate(Roots(scene).SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>(true)).OrderBy(b => b.order).ToArray());
        }

        /// <summary>
        /// Any loaded scene can be removed here, even the last one, which Unity refuses to unload.
        /// If the last scene goes, active still holds the removed scene.
        /// </summary>
        private static void Unload(Scene.Data _scene)
        {
            if (_scene != null)
            {
                foreach (GameObject g in Roots(_scene))
                {
                    Engine.Kill(g);
                }
                scenes.Remove(_scene);
                if (active == _scene && scenes.Count > 0)
                {
                    active = scenes[0];
                }
            }
        }
    }
}
