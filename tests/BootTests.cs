using System.Linq;
using Cores;
using Cores.Saves;
using Cores.Settings;
using Facebook.Unity;
using GameAnalyticsSDK;
using Menus;
using SmartUnity.MenuManagers;
using TMPro;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Universe = Cores.Saves.Universe;

public class BootTests : GameTest
{
    const int ghost = 2;

    public BootTests()
    {
        FB.Calls.Clear();
        Tenjin.Calls.Clear();
        GameAnalytics.Calls.Clear();
    }

    /// <summary>A returning player's saves, written through the game's save classes: Ghost unlocked and last played.</summary>
    static void WriteSave(bool _noAds = false)
    {
        User user = User.Create("DefaultUser");
        user.SetNumberGame(3);
        user.SetCoin(250);
        user.SetNoAds(_noAds);
        user.Save();
        Universe universe = Universe.Create("DefaultUniverse");
        universe.SetLastUniversePlayed("Ghost");
        universe.GetUniverseSave(ghost).SetUnlocked(true);
        universe.GetUniverseSave(ghost).SetBestScore(40);
        universe.Save();
    }

    [Fact]
    public void BootLoadsDataSavesAndManagers()
    {
        Boot();
        Run("seconds 1");
        Assert.NotEmpty(MenuList.List);
        Assert.NotEmpty(SmartLanguages.LanguageList.List);
        Assert.Equal(1000, Cores.Datas.Data.AchievementNumberFood);
        Assert.Equal(0.5f, Controllers.ControllerSetting.ZoneSize);
        Assert.Equal(Controllers.Controller.ControllerTypes.OneFinger, Controllers.Controller.ControllerType());
        Assert.True(Device.Phone);
        Assert.Contains(Device.Quality, HardwareDetectionData.Qualities);
        Assert.Equal(1, Manager.SaveUser.NumberSession);
        Assert.Equal(0, Manager.SaveUser.DayPlay);
        Assert.Equal(Application.version, Manager.SaveSetting.Version);
        Assert.Contains("ActivateApp", FB.Calls);
        Assert.Contains("Connect", Tenjin.Calls);
        Assert.Contains("Initialize", GameAnalytics.Calls);
        Assert.NotNull(Cores.Mopubs.Manager.Instance);
        Assert.NotNull(Cores.Socials.Manager.Instance);
        Assert.Equal(new[] { true, false, false, false, false, false }, Core.Instance.UniverseList.List.Select(_data => _data.Unlocked));
    }

    [Fact]
    public void FirstLaunchPlaysTheTutorial()
    {
        Boot();
        Run("seconds 1.5");
        Assert.True(Menu<Loading>.IsLoaded);
        Assert.True(Cores.Game.Instance.OnStateAwake);
        while (!Menu<TutorialOneFinger>.IsLoaded)
        {
            Engine.Frame();
        }
        Assert.False(Menu<Loading>.IsLoaded);
        Assert.Equal(Universes.UniverseList.Instance.Tutorial, Core.Instance.CurrentUniverse.UniversData);
        Assert.True(Cores.Game.Instance.OnStateRun);
        Assert.True(Menu<Score>.IsLoaded && Menu<Menus.Game>.IsLoaded);
        Assert.False(Menu<Switch>.IsLoaded);
        // A swipe before the tutorial's hint has shown: the tutorial still goes.
        Run("touch down 540 1000", "frames 2", "touch move 800 1000", "seconds 0.2");
        Assert.True(Players.Player.Instance.StartPlay);
        Run("seconds 2");
        Assert.False(Menu<TutorialOneFinger>.IsLoaded);
    }

    [Fact]
    public void ReturningPlayerSeesWalletSwitchAndBanner()
    {
        WriteSave();
        Boot();
        Run("seconds 0.3");
        Assert.Equal("Universe_GraphicsDetection", Core.Instance.CurrentUniverse.UniversData.SceneName);
        Run("seconds 3");
        Assert.Null(Core.Instance.CurrentUniverse);
        Assert.Equal("250", WalletText());
        Assert.Equal(6, Switch.ItemSelected.transform.parent.childCount);
        Assert.Equal("Ghost", Switch.ItemSelected.Data.Title);
        Assert.True(Switch.ItemSelected.Data.Unlocked);
        Assert.True(Menu<BannerAds>.IsLoaded);
        Assert.True(Cores.Game.Instance.OnStateAwake);
    }

    [Fact]
    public void ReturningPlayerWithNoAdsGetsNoBanner()
    {
        WriteSave(true);
        Boot();
        Run("seconds 4");
        Assert.True(Menu<Switch>.IsLoaded);
        Assert.False(Menu<BannerAds>.IsLoaded);
    }

    [Fact]
    public void QuitAndStartAgainKeepsTheSaves()
    {
        WriteSave();
        Boot();
        Run("seconds 3");
        MoPubManager.StandInAnswerConsent(true);
        QuitAndBoot();
        Run("seconds 3");
        Assert.True(Manager.SaveUser.MoPubConsentDefined);
        Assert.Equal(2, Manager.SaveUser.NumberSession);
        Assert.Equal(0, Manager.SaveUser.DayPlay);
        Assert.Equal(250, Manager.SaveUser.Coin);
        Assert.Equal(40, Manager.SaveUniverse.GetUniverseSave(ghost).BestScore);
        Assert.Equal("250", WalletText());
    }

    [Fact]
    public void OldSavesMigrateOnce()
    {
        Cores.Saves.OldSaves.Setting.SetVersion("1.0.2");
        Cores.Saves.OldSaves.Setting.SetSoundEnable(false);
        Cores.Saves.OldSaves.User.SetCoreScore(120);
        Cores.Saves.OldSaves.User.SetNumberGame(7);
        Cores.Saves.OldSaves.Universe.SetUniverseUnlocked(ghost, true);
        Cores.Saves.OldSaves.Universe.SetUniverseBestScore(ghost, 33);
        Boot();
        Run("seconds 1");
        Assert.False(Manager.SaveSetting.SoundEnabled);
        Assert.Equal(120, Manager.SaveUser.Coin);
        Assert.Equal(7, Manager.SaveUser.NumberGame);
        Assert.True(Manager.SaveUniverse.GetUniverseSave(ghost).Unlocked);
        Assert.Equal(33, Manager.SaveUniverse.GetUniverseSave(ghost).BestScore);
        Assert.Equal(Application.version, Manager.SaveSetting.Version);

        Cores.Saves.OldSaves.User.SetCoreScore(999);
        QuitAndBoot();
        Run("seconds 1");
        Assert.Equal(120, Manager.SaveUser.Coin);
    }

    static string WalletText() =>
        ((TMP_Text)typeof(Wallet).GetField("coinText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(Engine.Find<Wallet>())).text;
}
