// Stand-in for the Firebase SDK (Firebase, Firebase.Analytics): the dependencies are always available and logged
// events are recorded in FirebaseAnalytics.Events (and logged), nothing is sent.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public sealed class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string text;

        public Parameter(string _name, long _value)
        {
            text = _name + "=" + _value;
        }

        public Parameter(string _name, double _value)
        {
            text = _name + "=" + _value;
        }

        public Parameter(string _name, string _value)
        {
            text = _name + "=" + _value;
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>Every logged event as "name param=value ...", for tests; the game logs from worker threads too.</summary>
        public static readonly List<string> Events = new List<string>();

        public static void LogEvent(string _name, params Parameter[] _parameters)
        {
            string _event = string.Join(" ", _name, string.Join<Parameter>(" ", _parameters)).TrimEnd();
            lock (Events)
                Events.Add(_event);
            UnityEngine.Debug.Log("Firebase stand-in: " + _event);
        }
    }
}
