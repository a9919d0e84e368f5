// The start: does the Unity player's part. Scenes are not written, so each scene gets, while it loads, the objects it
// must hold: its menu, the Core objects, or a world (Resources prefabs "Scenes/<name>", "Scenes/Universe").
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using SmartUnity.MenuManagers;
using Universes;
using Object = UnityEngine.Object;

public static class Program
{
    static readonly Assembly game = typeof(Cores.Core).Assembly;

    static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null && Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
        {
        }
        PlayerPrefs.Save();
        Engine.Reset();
    }

    /// <summary>
    /// Unity's start: the BeforeSceneLoad hooks, the splash scene with the Loading menu, the AfterSceneLoad hooks.
    /// </summary>
    public static void Boot()
    {
        string root = Environment.GetEnvironmentVariable("GAME_ROOT") ?? AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "Resources")))
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar)) ?? throw new DirectoryNotFoundException("Resources");
        Engine.ResourcesPath = Path.Combine(root, "Resources");
        Engine.SceneLoading = Fill;

        Engine.RunInitializeHooks(RuntimeInitializeLoadType.BeforeSceneLoad, game);
        AsyncOperation splash = SceneManager.LoadSceneAsync(MenuList.List.First(_data => _data.Type == typeof(Menus.Loading)).Scene, LoadSceneMode.Single);
        while (!splash.isDone)
            Engine.Frame();
        Engine.RunInitializeHooks(RuntimeInitializeLoadType.AfterSceneLoad, game);
    }

    /// <summary>
    /// Puts in a loading scene what it holds: a menu scene its menu, "Core" its objects, a world scene the Universe
    /// bound to its Data with the Player and the foods. The objects wake once the scene is loaded, after the
    /// placeholders for unset art are in.
    /// </summary>
    public static void Fill(string _scene)
    {
        Console.WriteLine("scene " + _scene);
        SmartUnity.MenuManagers.Data menu = MenuList.List.Find(_data => _data.Scene == _scene);
        UniverseList universes = UniverseList.Instance;
        Universes.Data world = universes.List.Append(universes.Tutorial).Append(universes.GraphicsDetection)
            .FirstOrDefault(_data => _data != null && _data.SceneName == _scene);
        GameObject prefab = Resources.Load<GameObject>("Scenes/" + _scene) ?? (world != null ? Resources.Load<GameObject>("Scenes/Universe") : null);

        GameObject root = prefab != null ? Object.Instantiate(prefab) : menu != null ? new GameObject(menu.Type.Name) : null;
        if (root == null)
            return;
        if (menu != null)
        {
            Console.WriteLine("menu " + menu.Type.FullName);
            if (prefab == null)
                root.AddComponent(menu.Type);
        }
        if (world != null)
            typeof(Universe).GetField("universData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(root.GetComponent<Universe>(), world);
        Engine.FillPlaceholders(root);
    }

    public static bool Run(string[] _words)
    {
        if (_words.Length == 0)
            return true;
        string arg = _words.Length > 1 ? _words[1] : "";
        switch (_words[0] + (_words[0] == "touch" ? " " + arg : ""))
        {
            case "frames": Engine.Frames(int.Parse(arg)); break;
            case "seconds": Engine.Seconds(Number(arg)); break;
            case "touch down": Touch(TouchPhase.Began, _words); break;
            case "touch move": Touch(TouchPhase.Moved, _words); break;
            case "touch up": Engine.Touch(0, TouchPhase.Ended, position); break;
            case "key":
                KeyCode key = Enum.Parse<KeyCode>(arg);
                Engine.SetKey(key, true);
                Engine.Frame();
                Engine.SetKey(key, false);
                break;
            case "focus": Engine.SetFocus(bool.Parse(arg)); break;
            case "pause": Engine.SetPause(bool.Parse(arg)); break;
            case "ad": MoPubManager.StandInCloseRewardedVideo(arg == "watched"); break;
            case "signin": CloudOnce.Cloud.StandInSignedIn = bool.Parse(arg); break;
            case "press": Press(_words); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command"); break;
        }
        return true;
    }

    static Vector2 position;

    static void Touch(TouchPhase _phase, string[] _words)
    {
        position = new Vector2(Number(_words[2]), Number(_words[3]));
        Engine.Touch(0, _phase, position);
    }

    /// <summary>
    /// Calls a public handler of a loaded menu as its button would: "press Switch ButtonSelect" or "press Switch SelectItem 2".
    /// </summary>
    static void Press(string[] _words)
    {
        System.Type type = game.GetType("Menus." + _words[1]) ?? game.GetType(_words[1]);
        MethodInfo method = type?.GetMethod(_words[2], BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
        object menu = method == null || method.IsStatic ? null : typeof(Engine).GetMethod("Find").MakeGenericMethod(type).Invoke(null, null);
        if (method == null || !method.IsStatic && menu == null || method.GetParameters().Length != _words.Length - 3)
        {
            Console.WriteLine("no " + string.Join(" ", _words.Skip(1)));
            return;
        }
        try
        {
            method.Invoke(menu, method.GetParameters().Select((_parameter, _index) =>
                Convert.ChangeType(_words[3 + _index], _parameter.ParameterType, CultureInfo.InvariantCulture)).ToArray());
        }
        catch (TargetInvocationException exception)
        {
            Console.WriteLine(exception.InnerException);
        }
    }

    static float Number(string _value) => float.Parse(_value, CultureInfo.InvariantCulture);
}
