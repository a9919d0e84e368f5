/*
 * Drives the Switch, Wallet, PowerHelp and Settings menus as a returning player would, mostly
 * through Run commands. Each test checks both what the UI shows and what lands in the saves, read
 * back through fresh Data objects, and in the CloudOnce prefs. Three helpers are used: Ui finds a
 * named child component, inactive ones included; Text reads a named TMP text; World finds world
 * data by title. Coin amounts and user fields are passed to ReturningPlayer. The static capture
 * settings and the system language are restored in finally blocks so later tests start from the
 * defaults.
 */
using System.Linq;
using Cores;
using Cores.Saves;
using Menus;
using Menus.Switchs;
using SmartUnity.MenuManagers;
using SmartUnity.Saves;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using ColorUi = Utils.ColorUis;

// The world switch, buying a world, the power help, the settings and the language.
public class MenuTests : GameTest
{
    /// <summary>
    /// First throws when no child has the name, so a misspelt name fails right here. T must be a
    /// component type, or the cast yields null.
    /// </summary>
    static T Ui<T>(Component _root, string _name) => _root.GetComponentsInChildren<T>(true).First(_ui => (_ui as Component).name == _name);

    static string Text(Component _root, string _name) => Ui<TMP_Text>(_root, _name).text;

    /// <summary>
    /// Throws when no world has the title.
    /// </summary>
    static Universes.Data World(string _title) => Core.Instance.UniverseList.List.First(_data => _data.Title == _title);

    [Fact]
    public void SwitchListsWorldsScrollsAndPlays()
    {
        // The save is written before boot so the menu starts with world 1, the first card, holding
        // a best score of 42.
        Cores.Saves.Universe universes = Data<Cores.Saves.Universe>.Create("DefaultUniverse");
        universes.GetUniverseSave(1).SetBestScore(42);
        universes.Save();
        ReturningPlayer();

        ScrollView scrollView = Engine.Find<ScrollView>();
        // Only direct children of the object named Content count as cards, which leaves out other
        // Item components deeper down.
        Item[] items = scrollView.GetComponentsInChildren<Item>(true).Where(_item => _item.transform.parent.name == "Content").ToArray();
        Assert.Equal(Core.Instance.UniverseList.List, items.Select(_item => _item.Data));
        // Cards follow the universe list order. Of the six worlds, only the first is unlocked at
        // the start.
        Assert.Equal(new[] { true, false, false, false, false, false }, items.Select(_item => _item.Data.Unlocked));
        Assert.Equal("42", Text(items[0], "Score"));
        Assert.Equal("Garden", Switch.ItemSelected.Data.Title);

        Run("key RightArrow", "seconds 1");
        Assert.Equal("Ghost", Switch.ItemSelected.Data.Title);
        // For a locked world the play text shows its price. The buying test below spends this same
        // 200.
        Assert.Equal("200", Text(Engine.Find<Switch>(), "PlayText"));
        // The UI colours follow the selected world.
        Assert.Equal(World("Ghost").UiColorPrimary, ColorUi.Manager.Instance.GetColor(ColorUi.ColorUi.Colors.PrimaryColor));

        // A drag is simulated by starting it, moving the scroll position by hand and ending it,
        // all with null event data.
        scrollView.OnBeginDrag(null);
        scrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0.45f;
        scrollView.OnEndDrag(null);
        Run("seconds 1");
        Assert.Equal("Fireball", Switch.ItemSelected.Data.Title);
        // Released with the finger still: the view snaps onto the card.
        Assert.Equal(0.4f, scrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition, 2);
        // The hint names the first world and the score of 30 that unlocks this one. RoundTests
        // unlocks list index 2 with that same score.
        Assert.Equal("Reach 30 with the GARDEN to UNLOCK", Text(Engine.Find<Switch>(), "InfoUnlock"));

        // Two left presses return to Garden. Playing it saves it as last played, starts the round
        // and unloads Switch.
        Run("key LeftArrow", "seconds 1", "key LeftArrow", "seconds 1", "press Switch ButtonSelect", "seconds 3");
        Assert.Equal("Garden", Manager.SaveUniverse.LastUniversePlayed);
        Assert.Equal(World("Garden"), Core.Instance.CurrentUniverse.UniversData);
        Assert.True(Cores.Game.Instance.OnStateRun);
        Assert.False(Menu<Switch>.IsLoaded);
    }

    [Fact]
    public void BuyingAWorldSpendsCoins()
    {
        ReturningPlayer(300);
        TMP_Text coin = Ui<TMP_Text>(Engine.Find<Wallet>(), "Coin"), coinAdd = Ui<TMP_Text>(Engine.Find<Wallet>(), "CoinAdd");
        Assert.Equal("300", coin.text);
        // Select on a locked world with enough coins buys it. Here 300 coins minus the 200 price
        // leaves 100.
        Run("key RightArrow", "seconds 1", "press Switch ButtonSelect");
        Run("seconds 2");

        Cores.Saves.Universe saved = Data<Cores.Saves.Universe>.Create("DefaultUniverse");
        saved.Load();
        // Ghost, the second card, is save id 2.
        Assert.True(saved.GetUniverseSave(2).Unlocked);
        Assert.Equal(100, Manager.SaveUser.Coin);
        // The unlock flag and the coin balance are mirrored in the cloud prefs.
        Assert.True(new CloudOnce.CloudPrefs.CloudBool("Unlocked_2", CloudOnce.PersistenceType.Latest, false).Value);
        Assert.Equal(100, new CloudOnce.CloudPrefs.CloudCurrencyInt("Coin", 0, false).Value);
        Assert.Equal("100", coin.text);
        // CoinAdd shows the change, and the purchase also makes Ghost the last world played.
        Assert.Equal("-200", coinAdd.text);
        Assert.Equal("Ghost", Manager.SaveUniverse.LastUniversePlayed);
    }

    [Fact]
    public void TooFewCoinsBuyNothing()
    {
        ReturningPlayer(150);
        // 150 coins is below the 200 price, so the world stays locked, the coins are kept and
        // Switch stays open.
        Run("key RightArrow", "seconds 1", "press Switch ButtonSelect", "seconds 2");
        Assert.False(Switch.ItemSelected.Data.Unlocked);
        Assert.Equal(150, Manager.SaveUser.Coin);
        Assert.True(Menu<Switch>.IsLoaded);
    }

    [Fact]
    public void PowerHelpShowsTheWorldsPowerAndCloses()
    {
        ReturningPlayer();
        Run("key RightArrow", "seconds 1", "press Switch ButtonPowerHelp", "seconds 1");
        PowerHelp help = Engine.Find<PowerHelp>();
        Assert.Equal("GHOST", Text(help, "Name"));
        // NotNull keeps the equality below from passing on two nulls.
        Assert.NotNull(World("Ghost").PowerHelpVideo);
        Assert.Equal(World("Ghost").PowerHelpVideo, Ui<UnityEngine.Video.VideoPlayer>(help, "Video").clip);

        Run("press PowerHelp ButtonClose", "seconds 1");
        Assert.False(Menu<PowerHelp>.IsLoaded);
        Assert.True(Menu<Switch>.IsLoaded);

        Run("key RightArrow", "seconds 1", "press Switch ButtonPowerHelp", "seconds 1");
        help = Engine.Find<PowerHelp>();
        Assert.Equal("FIREBALL", Text(help, "Name"));
        Assert.NotNull(World("Fireball").PowerHelpVideo);
        // The clips differ, so a menu that kept the first clip would fail the check below.
        Assert.NotSame(World("Ghost").PowerHelpVideo, World("Fireball").PowerHelpVideo);
        Assert.Equal(World("Fireball").PowerHelpVideo, Ui<UnityEngine.Video.VideoPlayer>(help, "Video").clip);
    }

    [Fact]
    public void SettingsTogglesAreSavedAndObeyed()
    {
        ReturningPlayer();
        Run("press Switch ButtonSetting", "seconds 1");
        Settings settings = Engine.Find<Settings>();
        GameObject ambient = Engine.Find<Ambiants.Ambient>().gameObject;
        Ui<Toggle>(settings, "Vibrator").isOn = false;
        Ui<Toggle>(settings, "Sound").isOn = false;
        Ui<Toggle>(settings, "Music").isOn = false;
        // The toggle listeners run at once, so Ambient is off before any frame passes.
        Assert.False(ambient.activeSelf);
        Run("press Settings ButtonBack", "seconds 1");

        Setting saved = Data<Setting>.Create("DefaultSetting");
        saved.Load();
        Assert.False(Menu<Settings>.IsLoaded);
        Assert.Equal(new[] { false, false, false }, new[] { saved.VibratorEnabled, saved.SoundEnabled, saved.MusicEnabled });

        // When the menu opens again, its toggles show the stored values.
        Run("press Switch ButtonSetting", "seconds 1");
        Toggle music = Ui<Toggle>(Engine.Find<Settings>(), "Music");
        Assert.False(music.isOn);
        music.isOn = true;
        // Turning music back on reactivates Ambient at once.
        Assert.True(ambient.activeSelf);
    }

    [Fact]
    public void SettingsPlayGamesButtonSignsInShowsARefusalAndSignsOut()
    {
        ReturningPlayer();
        Run("press Switch ButtonSetting", "seconds 1");
        Animator animator = Engine.Find<Settings>().GetComponent<Animator>();
        Run("press Settings ButtonLoginOutPlayGames", "seconds 1");
        // With sign-in not allowed, the first press triggers the error animation and leaves the
        // user unconnected.
        Assert.True(Triggered(animator, "PlayGamesLoginError"));
        Assert.False(Manager.SaveUser.SocialConnected);

        // Once "signin true" allows sign-in, the same button signs in. The achievements button
        // then writes to the log, which Logged captures.
        string log = Logged(() => Run("signin true", "press Settings ButtonLoginOutPlayGames", "seconds 1", "press Settings ButtonAchievements", "seconds 1"));
        Assert.True(Triggered(animator, "PlayGamesLogin"));
        Assert.True(Manager.SaveUser.SocialConnected);
        Assert.Contains("achievements shown", log);

        // A third press signs out, which shows in the animator trigger, the cloud state and the
        // user save.
        Run("press Settings ButtonLoginOutPlayGames", "seconds 1");
        Assert.True(Triggered(animator, "PlayGamesLogout"));
        Assert.False(CloudOnce.Cloud.IsSignedIn);
        Assert.False(Manager.SaveUser.SocialConnected);
        // The next start does not sign in again.
        QuitAndBoot();
        // Six seconds let the boot reach the Switch menu.
        Run("seconds 6");
        Assert.True(Menu<Switch>.IsLoaded);
        Assert.False(CloudOnce.Cloud.IsSignedIn);
    }

    [Fact]
    public void DeveloperControlsDoWhatTheyName()
    {
        // The user save is adjusted before boot so that the reset buttons below have values to
        // clear.
        ReturningPlayer(0, _user =>
        {
            _user.SetNoAds(true);
            _user.SetAppRated(true);
            _user.SetLastEgg(1);
        });
        Run("press Switch ButtonSetting", "seconds 1");
        Settings settings = Engine.Find<Settings>();
        Assert.StartsWith("DEVICE: ", Ui<Text>(settings, "DeviceInformation").text);

        Run("press Settings ButtonUnlockAll", "seconds 1");
        Assert.All(Core.Instance.UniverseList.List, _data => Assert.True(_data.Unlocked));
        Run("press Settings ButtonLockAll", "seconds 1");
        // Lock all goes back to the start state, with only the first world unlocked.
        Assert.Equal(new[] { true, false, false, false, false, false }, Core.Instance.UniverseList.List.Select(_data => _data.Unlocked));

        Run("press Settings ButtonGive1000Points", "seconds 1");
        Assert.Equal("1000", Text(Engine.Find<Wallet>(), "Coin"));
        // Reset sets AppRated to false and LastEgg to -5. YesAds clears NoAds, and the banner menu
        // loads.
        Run("press Settings ButtonResetRatingAndEgg", "seconds 1", "press Settings ButtonYesAds", "seconds 1");
        Assert.Equal((false, -5, false), (Manager.SaveUser.AppRated, Manager.SaveUser.LastEgg, Manager.SaveUser.NoAds));
        Assert.True(Menu<BannerAds>.IsLoaded);

        // The Graphy button toggles the menu: the first press loads it and the second unloads it.
        Run("press Settings ButtonSwitchGraphy", "seconds 1");
        Assert.True(Menu<Graphy>.IsLoaded);
        Run("press Settings ButtonSwitchGraphy", "seconds 1");
        Assert.False(Menu<Graphy>.IsLoaded);

        try
        {
            // Each dropdown writes its index to the static capture settings, which the finally
            // block puts back to 0.
            Ui<Dropdown>(settings, "ExtraMargin").value = 1;
            Ui<Dropdown>(settings, "BackgroundColor").value = 1;
            Ui<Dropdown>(settings, "SphereColor").value = 1;
            Assert.Equal(1, (int)Cores.Settings.DevCapture.ExtraMarginType);
            Assert.Equal(1, (int)Cores.Settings.DevCapture.BackgroundColorType);
            Assert.Equal(1, (int)Cores.Settings.DevCapture.SphereColorType);
        }
        finally
        {
            Cores.Settings.DevCapture.SetExtraMargin(0);
            Cores.Settings.DevCapture.SetBackgroundType(0);
            Cores.Settings.DevCapture.SetSphereType(0);
        }

        // Deleting the save zeroes the user counters and removes the user file from the save
        // folder.
        Run("press Settings ButtonDeleteSave", "seconds 1");
        Assert.Equal((0, 0), (Manager.SaveUser.NumberGame, Manager.SaveUser.Coin));
        Assert.False(System.IO.File.Exists(System.IO.Path.Combine(saves, "DefaultUser.json")));
    }

    [Fact]
    public void LanguageComesFromTheSystemThenTheDropdown()
    {
        // The system language is set before boot so that the first language choice sees French. It
        // is restored in finally, even if boot throws, because it is static.
        Application.systemLanguage = SystemLanguage.French;
        try
        {
            ReturningPlayer();
        }
        finally
        {
            Application.systemLanguage = SystemLanguage.English;
        }
        Assert.Equal("Français", Manager.SaveSetting.Language.Name);
        Run("press Switch ButtonSetting", "seconds 1");
        Settings settings = Engine.Find<Settings>();
        Dropdown language = Ui<Dropdown>(settings, "Language");
        // Options are listed English first, so French is index 1.
        Assert.Equal(new[] { "English", "Français" }, language.options.Select(_option => _option.text));
        Assert.Equal((1, "Paramètres"), (language.value, Text(settings, "Title")));

        // Changing the dropdown relabels the open menu immediately.
        language.value = 0;
        Assert.Equal("Settings", Text(settings, "Title"));
        language.value = 1;
        Assert.Equal("Paramètres", Text(settings, "Title"));
        // The language is left on English, and that choice is saved when Back is pressed.
        language.value = 0;
        Run("press Settings ButtonBack", "seconds 1");
        Setting saved = Data<Setting>.Create("DefaultSetting");
        saved.Load();
        Assert.Equal("English", saved.Language.Name);
    }
}
