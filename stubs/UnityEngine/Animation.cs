// Stand-in for UnityEngine's Animator and ParticleSystem (with ParticleCollisionEvent and GetCollisionEvents).
// Nothing animates or emits; an Animator keeps its parameters, triggers and state, a ParticleSystem its play
// state and start colour.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private string state;

        public float speed { get; set; } = 1f;

        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;

        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetInteger(string name, int value) => parameters[name] = value;

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class ParticleSystem : Component
    {
        // A view on its system, as in Unity: setting a copy's value sets the system's.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color min, Color max)
            {
                colorMin = min;
                colorMax = max;
            }

            public Color colorMin { get; }

            public Color colorMax { get; }
        }

        private MinMaxGradient startColor;

        public MainModule main => new MainModule(this);

        public bool isPlaying { get; private set; }

        // No particle ever lives, so a system is alive only while it plays.
        public bool IsAlive() => isPlaying;

        public void Play() => isPlaying = true;

        public void Play(bool withChildren) => isPlaying = true;

        public void Pause() => isPlaying = false;

        public void Simulate(float t, bool withChildren, bool restart) => isPlaying = false;
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; }
    }

    public static class ParticlePhysicsExtensions
    {
        // No particle collides.
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            return 0;
        }
    }
}
