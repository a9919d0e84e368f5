// Test base: each test starts the Unity stand-in afresh with its own save folder, and boots the game as the start
// does (Program.Boot, its scene filling and its commands).
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string saves = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saves);
        Engine.Reset();
        ClearStatics();
        // Firebase's dependency check ends on another thread: a test's events log at once, as once it has ended.
        typeof(Cores.Analytics.Manager).GetField("firebaseReady", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        lock (Firebase.Analytics.FirebaseAnalytics.Events)
        {
            Firebase.Analytics.FirebaseAnalytics.Events.Clear();
        }
        GameAnalyticsSDK.GameAnalytics.Calls.Clear();
        Facebook.Unity.FB.Calls.Clear();
        Tenjin.Calls.Clear();
        CloudOnce.Cloud.Leaderboards.Scores.Clear();
        GooglePlayGames.PlayGamesPlatform.AchievementSteps.Clear();
        CloudOnce.Cloud.StandInSignedIn = false;
        CloudOnce.Cloud.SignIn(false, null);
        foreach (Type pref in new[] { typeof(CloudOnce.CloudPrefs.CloudInt), typeof(CloudOnce.CloudPrefs.CloudFloat), typeof(CloudOnce.CloudPrefs.CloudBool), typeof(CloudOnce.CloudPrefs.CloudString) })
        {
            ((IDictionary)pref.BaseType.GetField("values", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        }
        // The game clock's speed is static too: a launch starts at normal speed.
        Cores.Games.Time.SpeedDesired(1f, 0f);
    }

    /// <summary>A new launch: the game keeps static state that a new process starts without.</summary>
    static void ClearStatics()
    {
        // The game keeps static lists and a static click lock: a test that ended mid-load or mid-click must not
        // leave them to the next one.
        foreach (Type type in typeof(Cores.Core).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.IsGenericTypeDefinition ? new FieldInfo[0] : type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && field.GetValue(null) is IList list && !(list is Array))
                {
                    list.Clear();
                }
            }
        }
        typeof(SmartUnity.EventSystemManager).GetField("clickRunning", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        SmartUnity.EventSystemManager.EnableClick();
        // The ads and sign-in managers' state starts afresh, and so do the ad stand-in's pending events.
        foreach (Type type in new[] { typeof(Cores.Mopubs.Manager), typeof(Cores.Socials.Manager), typeof(MoPubManager), typeof(MoPubAndroid) })
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsInitOnly)
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
                else
                {
                    // The ad stand-in's pending events and loaded ads.
                    field.FieldType.GetMethod("Clear", Type.EmptyTypes)?.Invoke(field.GetValue(null), null);
                }
            }
        }
    }

    protected static void Boot() => Program.Boot();

    /// <summary>What the start does on "quit", then the next start.</summary>
    protected static void QuitAndBoot()
    {
        PlayerPrefs.Save();
        Engine.Reset();
        ClearStatics();
        Boot();
    }

    /// <summary>A returning player: a user save with one game played and the coins given, then the start.</summary>
    protected static void ReturningPlayer(int _coin = 0, Action<Cores.Saves.User> _set = null)
    {
        Cores.Saves.User user = SmartUnity.Saves.Data<Cores.Saves.User>.Create("DefaultUser");
        user.SetNumberGame(1);
        user.SetCoin(_coin);
        _set?.Invoke(user);
        user.Save();
        Boot();
        Run("seconds 6");
    }

    /// <summary>Runs the start's commands, one a string: "seconds 2", "press Switch ButtonSelect", ...</summary>
    protected static void Run(params string[] _commands)
    {
        foreach (string command in _commands)
        {
            Program.Run(command.Split(' '));
        }
    }

    /// <summary>What the game printed while the action ran.</summary>
    protected static string Logged(Action _action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            _action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>Whether the trigger was set on the animator since it was last asked.</summary>
    protected static bool Triggered(Animator _animator, string _trigger) =>
        ((System.Collections.Generic.HashSet<string>)typeof(Animator).GetField("triggers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_animator)).Remove(_trigger);

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(saves))
        {
            Directory.Delete(saves, true);
        }
    }
}
