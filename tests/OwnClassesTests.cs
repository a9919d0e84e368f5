// The project's own classes at work: the task queue, coroutine waits, a save, the menu bookkeeping and the controllers.
using System;
using System.Collections.Generic;
using System.IO;
using Controllers;
using Menus;
using SmartUnity;
using SmartUnity.MenuManagers;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Coroutine = SmartUnity.Coroutine;
using Object = UnityEngine.Object;

public class OwnClassesTests : GameTest
{
    [Fact]
    public void TaskQueueRunsInOrderAndAConditionTaskWaitsForEveryCallback()
    {
        List<string> log = new List<string>();
        Action late = null;
        TaskQueue queue = new TaskQueue();
        queue.AddTask(() => log.Add("a"));
        queue.AddTaskCondition(_task =>
        {
            // The first condition callback is made and called at once, but a second one is kept
            // uncalled. Log output stops after "b" because the task waits for every callback it
            // handed out.
            _task.Condition()();
            late = _task.Condition(() => log.Add("late"));
            log.Add("b");
        });
        // This task checks its condition at once without handing out any callbacks.
        queue.AddTaskCondition(_task => _task.CheckCondition());
        queue.AddWait(0.5f);
        queue.AddTask(() => log.Add("c"));
        queue.Ended += () => log.Add("end");
        queue.Start();
        Engine.Frames(60);
        Assert.Equal(new[] { "a", "b" }, log);

        // Calling the callback twice logs "late" only once.
        late();
        late();
        // The 0.5 s wait starts after "late": at 0.4 s it has not elapsed, and by 0.6 s "c" and
        // the Ended handler have run.
        Engine.Seconds(0.4f);
        Assert.Equal(new[] { "a", "b", "late" }, log);
        Engine.Seconds(0.2f);
        Assert.Equal(new[] { "a", "b", "late", "c", "end" }, log);
    }

    [Fact]
    public void CoroutineWaitsAFrameThenSeconds()
    {
        // With 0.25 s frames, the routine starts in frame 0 and resumes one frame later in frame
        // 1. The 0.5 s wait then takes two frames, so it ends in frame 3.
        Engine.FrameStep = 0.25f;
        List<int> frames = new List<int>();
        IEnumerator<float> Routine()
        {
            frames.Add(Time.frameCount);
            yield return Coroutine.WaitForOneFrame;
            frames.Add(Time.frameCount);
            yield return Coroutine.WaitForSeconds(0.5f);
            frames.Add(Time.frameCount);
        }
        Coroutine.RunCoroutine(Routine());
        Engine.Frames(5);
        Assert.Equal(new[] { 0, 1, 3 }, frames);
    }

    [Fact]
    public void OpeningADropdownKeepsTheGamesWaitsRunning()
    {
        bool ended = false;
        TaskQueue queue = new TaskQueue();
        queue.AddWait(0.5f);
        queue.Ended += () => ended = true;
        queue.Start();
        GameObject language = new GameObject("Language");
        language.AddComponent<Dropdown>();
        language.AddComponent<Uis.Components.DropdownHideWhenOpen>();
        Engine.Frame();
        // A child named "Dropdown List", the name Unity gives an open dropdown's list, makes the
        // dropdown count as open. The queue's 0.5 s wait still finishes within 1 s.
        new GameObject("Dropdown List").transform.SetParent(language.transform);
        Engine.Seconds(1);
        Assert.True(ended);
    }

    [Fact]
    public void UserSaveIsWrittenAndReadBackOnTheNextStart()
    {
        Boot();
        Run("seconds 1");
        Cores.Saves.Manager.SaveUser.IncrementCoin(25);
        Cores.Saves.Manager.SaveUser.Save();
        Assert.True(File.Exists(Path.Combine(saves, "DefaultUser.json")));

        // Reset clears the engine, so the second Boot reads the saved file as a fresh start would.
        Engine.Reset();
        Boot();
        Run("seconds 1");
        Assert.Equal(25, Cores.Saves.Manager.SaveUser.Coin);
        // The session count of 2 shows that both starts were counted.
        Assert.Equal(2, Cores.Saves.Manager.SaveUser.NumberSession);
    }

    [Fact]
    public void MenuLoadsOnceAndItsBookkeepingClearsOnUnload()
    {
        Boot();
        // SceneLoading is wrapped to count loads of the Graphy scene while still passing each
        // scene on.
        Action<string> fill = Engine.SceneLoading;
        int scenes = 0, ends = 0;
        Engine.SceneLoading = _scene =>
        {
            scenes += _scene == "Menu_Graphy" ? 1 : 0;
            fill(_scene);
        };
        Menu<Graphy>.Loader.AtEnd(() => ends++).Start();
        // Two loaders started in the same frame load the scene only once, and the first one's end
        // callback runs once.
        Menu<Graphy>.Loader.Start();
        Run("seconds 1");
        Assert.True(Menu<Graphy>.IsLoaded);
        Assert.Equal(1, scenes);
        Assert.Equal(1, ends);

        Menu<Graphy>.Unloader.AtEnd(() => ends++).Start();
        Run("seconds 1");
        Assert.False(Menu<Graphy>.IsLoaded);
        // Unloading also clears the loaded-or-loading record, so the next loader loads the scene
        // again.
        Assert.False(MenuManager.MenuIsLoadedOrInLoad(typeof(Graphy)));
        Assert.Equal(2, ends);

        Menu<Graphy>.Loader.AtEnd(() => ends++).Start();
        Run("seconds 1");
        Assert.True(Menu<Graphy>.IsLoaded);
        Assert.Equal(2, scenes);
        Assert.Equal(3, ends);

        // A loader for the menu already loaded: only its own end callback runs.
        Menu<Graphy>.Loader.AtEnd(() => ends += 10).Start();
        Run("seconds 1");
        // 3 plus the own callback's 10 gives 13.
        Assert.Equal(13, ends);
    }

    [Fact]
    public void OneFingerSwipeTurnsAndTapFiresThePower()
    {
        Boot();
        // A press at x 500 moved to 800 is a rightward swipe, and the turn goes above 0.9.
        Run("seconds 6", "touch down 500 1000", "frames 1", "touch move 800 1000", "frames 1");
        Assert.True(Controller.CharacterRotation() > 0.9f);
        Run("touch up", "frames 2");
        // Releasing stops the turn, and a swipe does not count as a tap.
        Assert.Equal(0f, Controller.CharacterRotation());
        Assert.False(Controller.CharacterPower());

        Run("touch down 500 1000", "frames 1", "touch up", "frames 2");
        Assert.True(Controller.CharacterPower());
    }

    [Fact]
    public void TwoFingerHoldingARightThumbTurnsAndBothThumbsFireThePower()
    {
        Boot();
        Run("seconds 6");
        // The active controller is replaced by the TwoFinger prefab.
        Controller.DestroyInstanceGameObject();
        Object.Instantiate(Resources.Load<GameObject>("Controllers/TwoFinger"));
        // A thumb held on the right side at x 900 turns without firing.
        Engine.Touch(0, TouchPhase.Began, new Vector2(900, 1000));
        Engine.Seconds(0.5f);
        Assert.Equal(Controller.ControllerTypes.TwoFinger, Controller.ControllerType());
        Assert.True(Controller.CharacterRotation() > 0.9f);
        Assert.False(Controller.CharacterPower());

        // Adding a left thumb at x 100 fires the power for one frame only.
        Engine.Touch(1, TouchPhase.Began, new Vector2(100, 1000));
        Engine.Frame();
        Assert.True(Controller.CharacterPower());
        Engine.Frame();
        Assert.False(Controller.CharacterPower());
    }
}
