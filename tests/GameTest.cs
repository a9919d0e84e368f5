// Test base: each test starts the Unity stand-in afresh with its own save folder, and boots the game as the start
// does (Program.Boot, its scene filling and its commands).
using System;
using System.IO;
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
    }

    protected static void Boot() => Program.Boot();

    /// <summary>Runs the start's commands, one a string: "seconds 2", "press Switch ButtonSelect", ...</summary>
    protected static void Run(params string[] _commands)
    {
        foreach (string command in _commands)
        {
            Program.Run(command.Split(' '));
        }
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(saves))
        {
            Directory.Delete(saves, true);
        }
    }
}
