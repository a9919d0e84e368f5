// Stand-in for UnityEngine.Input: touches and keys as the host or a test sets them through UnityStandIn.Engine. A key
// released counts as "Up" during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public enum KeyCode
    {
        Escape = 27,
        D = 100,
        G = 103,
        H = 104,
        I = 105,
        O = 111,
        S = 115,
        RightArrow = 275,
        LeftArrow = 276
    }

    public struct Touch
    {
        internal int fingerId;

        public Vector2 position { get; internal set; }

        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static readonly HashSet<int> held = new HashSet<int>();
        internal static HashSet<int> up = new HashSet<int>(), nextUp = new HashSet<int>();

        public static int touchCount => touchList.Count;

        public static Touch GetTouch(int index) => touchList[index];

        public static bool GetKeyUp(KeyCode key) => up.Contains((int)key);

        internal static void Set(int _code, bool _down)
        {
            if (_down)
            {
                held.Add(_code);
            }
            else if (held.Remove(_code))
            {
                nextUp.Add(_code);
            }
        }

        // At the start of a frame: the releases since the last frame become this frame's Up.
        internal static void NextFrame()
        {
            (up, nextUp) = (nextUp, up);
            nextUp.Clear();
        }

        // At the end of a frame: ended touches go, the others stand still until moved again.
        internal static void EndFrame()
        {
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touchList.Count; i++)
            {
                touchList[i] = new Touch { fingerId = touchList[i].fingerId, position = touchList[i].position, phase = TouchPhase.Stationary };
            }
        }
    }
}
