/*
 * Schedules float-yielding iterators on one hidden, persistent Runner that is created when the
 * first routine starts. Each routine is stepped once when it starts. After that, Update steps it
 * when it is neither paused nor killed, was not already stepped this frame, and the clock has
 * reached the time its last yield returned. A routine leaves the list when it finishes, throws, or
 * is killed by its handle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SmartUnity
{
    /// <summary>
    /// Runs IEnumerator&lt;float&gt; coroutines from any code, stepped each frame by a hidden object.
    /// A yielded float is the time to wait until; WaitForOneFrame waits for the next frame.
    /// </summary>
    public static class Coroutine
    {
        private class Routine
        {
            public CoroutineHandle Handle;
            public IEnumerator<float> Enumerator;
            public float WaitUntil;
            /// <summary>
            /// The frame of the last step, so a routine started during a frame is not stepped again
            /// by Update in that same frame.
            /// </summary>
            public int Frame;
            public bool Paused;
            public bool Killed;
        }

        private class Runner : MonoBehaviour
        {
            public readonly List<Routine> Routines = new List<Routine>();

            public void Update()
            {
                // A copy, so routines started or killed while stepping do not disturb the loop.
                foreach (Routine routine in Routines.ToArray())
                {
                    if (!routine.Killed && !routine.Paused && routine.Frame != UnityEngine.Time.frameCount && UnityEngine.Time.time >= routine.WaitUntil)
                    {
                        Step(routine);
                    }
                }
            }
        }

        private static Runner runner;
        private static int lastId;

        /// <summary>
        /// Every time is at or past negative infinity, so only the Frame check holds the routine
        /// back until the next frame.
        /// </summary>
        public static float WaitForOneFrame => float.NegativeInfinity;

        public static float WaitForSeconds(float _seconds)
        {
            // An absolute time: yielding WaitForSeconds(2) at time 10 resumes on the first frame
            // at or after 12.
            return UnityEngine.Time.time + _seconds;
        }

        /// <summary>
        /// Runs the coroutine at once up to its first yield.
        /// </summary>
        public static CoroutineHandle RunCoroutine(IEnumerator<float> _coroutine)
        {
            if (!runner)
            {
                GameObject gameObject = new GameObject("Coroutine");
                Object.DontDestroyOnLoad(gameObject);
                runner = gameObject.AddComponent<Runner>();
            }

            // Ids start at 1, so a default handle, whose id is 0, never matches a routine.
            Routine routine = new Routine { Handle = new CoroutineHandle(++lastId), Enumerator = _coroutine };
            runner.Routines.Add(routine);
            Step(routine);
            return routine.Handle;
        }

        public static CoroutineHandle WaitAndRun(float _delay, System.Action _action)
        {
            return RunCoroutine(WaitAndRunCoroutine(_delay, _action));
        }

        public static void KillCoroutines(params CoroutineHandle[] _handles)
        {
            foreach (CoroutineHandle handle in _handles)
            {
                Routine routine = Find(handle);
                if (routine != null)
                {
                    routine.Killed = true;
                    runner.Routines.Remove(routine);
                }
            }
        }

        public static void PauseCoroutines(CoroutineHandle _handle)
        {
            Routine routine = Find(_handle);
            if (routine != null)
            {
                routine.Paused = true;
            }
        }

        private static Routine Find(CoroutineHandle _handle)
        {
            // Before any routine has run there is no runner, and every handle finds nothing.
            return runner ? runner.Routines.Find(_routine => _routine.Handle == _handle) : null;
        }

        private static void Step(Routine _routine)
        {
            bool running;
            try
            {
                running = _routine.Enumerator.MoveNext();
            }
            catch (System.Exception exception)
            {
                // An exception is logged and treated as the end of the routine.
                Debug.LogError(exception);
                running = false;
            }

            // A routine killed during its own step has already been removed from the list, so
            // nothing more is done.
            if (_routine.Killed)
            {
                return;
            }

            if (running)
            {
                _routine.WaitUntil = _routine.Enumerator.Current;
                _routine.Frame = UnityEngine.Time.frameCount;
            }
            else
            {
                _routine.Killed = true;
                runner.Routines.Remove(_routine);
            }
        }

        private static IEnumerator<float> WaitAndRunCoroutine(float _delay, System.Action _action)
        {
            yield return WaitForSeconds(_delay);
            _action();
        }
    }
}
