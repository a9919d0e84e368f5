// Stand-in for UnityEngine's Application (but persistentDataPath), Screen, SleepTimeout, SystemInfo,
// SystemLanguage, Debug (Log* write to standard output) and AndroidJavaClass/AndroidJavaObject (no Java VM).
// Values are those of a mid-range phone held in portrait.
using System;

namespace UnityEngine
{
    public static partial class Application
    {
        public static string identifier => "com.example.game";

        public static string version => "1.0";

        // The device's language; a test may set another.
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;

        // What the stand-in did: the last URL opened, and whether Quit was called.
        public static string OpenedURL { get; set; }

        public static bool QuitCalled { get; set; }

        public static void OpenURL(string url)
        {
            OpenedURL = url;
            Debug.Log("Open URL: " + url);
        }

        public static void Quit() => QuitCalled = true;
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        AutoRotation = 5
    }

    public static class Screen
    {
        public static int width => 1080;

        public static int height => 1920;

        public static float dpi => 420f;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static int graphicsMemorySize => 2048;

        public static int maxTextureSize => 8192;

        public static int processorCount => 8;

        public static int processorFrequency => 2200;

        public static int systemMemorySize => 4096;
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");

        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
        {
        }
    }

    // There is no Java VM: making a Java object throws, as in Unity's editor, so callers take their error path.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) => throw new NotSupportedException("No Java VM for " + className);

        public FieldType GetStatic<FieldType>(string fieldName) => default;

        public ReturnType Call<ReturnType>(string methodName, params object[] args) => default;

        public void Call(string methodName, params object[] args)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => default;

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
