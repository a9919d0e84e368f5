// Stand-in for UnityEngine.Time: a fixed frame step set by UnityStandIn.Engine.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static int frameCount { get; internal set; }
    }
}
