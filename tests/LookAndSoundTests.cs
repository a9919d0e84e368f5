/*
 * Checks the game's look and sound by driving menus and rounds through scripted Run commands
 * ("press", "seconds", "frames", "focus") and then reading component state back through
 * Engine.Find. Most tests start from ReturningPlayer and either open a menu or start a round from
 * the Switch menu. They then check audio sources, UI and particle colours, camera effects or the
 * saved settings. Two helpers are shared: Control finds a Settings menu control by name, and Rock
 * ends a running round with a death collider and hands back its death sound. The capture test
 * restores the static capture settings in a finally block so that later tests start from the
 * defaults.
 */
using System.IO;
using Ambiants;
using Confettis;
using Cores;
using Cores.Saves;
using DeathColliders;
using LevelUpDashs;
using Menus;
using Menus.Creditss;
using Players;
using SmartScreenShots;
using SmartUnity.MenuManagers;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Utils;
using Utils.ColorUis;
using Xunit;
using CaptureColor = Cores.Settings.DevCapture.CaptureColorTypes;

public class LookAndSoundTests : GameTest
{
    /// <summary>A control of the Settings menu, by its name.</summary>
    static T Control<T>(string _name) where T : Component => System.Array.Find(Engine.Find<Settings>().GetComponentsInChildren<T>(true), _control => _control.name == _name);

    /// <summary>Puts a rock with a death sound where the player runs, once the round runs.</summary>
    static AudioSource Rock()
    {
        // Steps one frame at a time until the round runs, so the rock lands on the running player
        // rather than where the player stood in the menu. There is no frame limit, so a round that
        // never starts keeps this loop going.
        while (!Cores.Game.Instance.OnStateRun)
        {
            Run("frames 1");
        }
        GameObject rock = new GameObject("Rock") { layer = 8 };
        // The object stays inactive while its collider and DeathCollider are added and its
        // placeholders are filled. Unity defers Awake and OnEnable on inactive objects, so the
        // parts only start once all of them are in place.
        rock.SetActive(false);
        rock.transform.position = Engine.Find<Player>().transform.position;
        rock.AddComponent<SphereCollider>().radius = 2f;
        rock.AddComponent<DeathCollider>();
        Engine.FillPlaceholders(rock);
        rock.SetActive(true);
        // Tests check isPlaying on this source to tell whether the death sound was played.
        return rock.GetComponent<AudioSource>();
    }

    [Fact]
    public void CreditsShowTheirPanelsInTurnOpenLinksAndGoBackToSettings()
    {
        ReturningPlayer();
        // The waits let each menu transition finish before the next button is pressed. The last
        // press opens a credit link, which Application.OpenedURL records.
        Run("press Switch ButtonSetting", "seconds 1", "press Settings ButtonCredits", "seconds 2", "press Credits ButtonLinkKevinSoundcloud");
        Assert.Equal("https://soundcloud.com/example-composer", Application.OpenedURL);
        // Panels are listed in hierarchy order, inactive ones included. Only the first panel shows
        // at the start.
        PanelCredit[] panels = Engine.Find<Credits>().GetComponentsInChildren<PanelCredit>(true);
        Assert.True(panels[0].gameObject.activeSelf);
        Assert.False(panels[1].gameObject.activeSelf);

        // Hided is called directly. Hiding one panel activates the next, and hiding the last one
        // closes Credits and brings Settings back once the 2 seconds have passed.
        panels[0].Hided();
        Assert.True(panels[1].gameObject.activeSelf);
        panels[1].Hided();
        Run("seconds 2");
        Assert.False(Menu<Credits>.IsLoaded);
        Assert.True(Menu<Settings>.IsLoaded);

        // Back before the game camera's blend out has ended: it comes back and stays on.
        Run("press Settings ButtonCredits", "seconds 0.45", "press Credits ButtonBack", "seconds 2");
        Assert.True(Menu<Settings>.IsLoaded);
        // The camera must be active again after the transition that was cut short.
        Assert.True(Engine.Find<Cores.Cameras.CameraGame>().gameObject.activeSelf);
    }

    [Fact]
    public void MusicAndAmbienceFollowTheRoundAndADeathSounds()
    {
        ReturningPlayer();
        // Components come back in their order on the object. Here the first source plays during
        // the round, and the second takes over on focus loss and on death.
        AudioSource[] sources = Engine.Find<Ambient>().GetComponents<AudioSource>();
        Run("press Switch ButtonSelect", "seconds 3");
        Assert.True(sources[0].isPlaying);
        Assert.False(sources[1].isPlaying);

        Run("focus false", "seconds 2");
        // Focus loss lowers the first source to 0.1 and raises the second to 0.5. Both are
        // compared to two decimal places.
        Assert.Equal(0.1f, sources[0].volume, 2);
        Assert.Equal(0.5f, sources[1].volume, 2);
        Run("focus true", "seconds 4");
        // Four seconds after focus returns, the first source is back at exactly 1 and the second
        // has stopped.
        Assert.Equal(1f, sources[0].volume);
        Assert.False(sources[1].isPlaying);

        AudioSource death = Rock();
        Run("seconds 4");
        Assert.True(death.isPlaying);
        // On death the first source stops and the second plays at full volume.
        Assert.False(sources[0].isPlaying);
        Assert.Equal(1f, sources[1].volume);
    }

    [Fact]
    public void MusicAndSoundSwitchedOffStaySilent()
    {
        ReturningPlayer();
        Run("press Switch ButtonSetting", "seconds 1");
        // Setting isOn raises the toggle's onValueChanged, which is how the menu hears the change.
        Control<Toggle>("Music").isOn = false;
        Control<Toggle>("Sound").isOn = false;
        Run("press Settings ButtonBack", "seconds 1", "press Switch ButtonSelect", "seconds 3");
        // With music off, the whole Ambient object is deactivated, not just muted.
        Assert.False(Engine.Find<Ambient>().gameObject.activeSelf);

        AudioSource death = Rock();
        Run("seconds 4");
        Assert.False(death.isPlaying);
        // A fresh Data object loaded from the save proves that the toggles were written to
        // storage, not only held in memory.
        Setting saved = SmartUnity.Saves.Data<Setting>.Create("DefaultSetting");
        saved.Load();
        Assert.False(saved.MusicEnabled);
        Assert.False(saved.SoundEnabled);
    }

    [Fact]
    public void AWorldBringsItsColoursAndCameraEffectsAndTakesTheEffectsAway()
    {
        ReturningPlayer();
        Run("press Switch ButtonSelect");
        Rock();
        // Five seconds after the death the world is still current, and the death menu used below
        // is open.
        Run("seconds 5");
        Universes.Data world = Core.Instance.CurrentUniverse.UniversData;
        Assert.Equal(world.UiColorPrimary, Utils.ColorUis.Manager.Instance.GetColor(ColorUi.Colors.PrimaryColor));
        // Both effects are played before their particle start colours are read.
        Confetti.Play();
        LevelUpParticle.Play();
        // The two effects carry colour ranges: confetti gets the world's secondary colour as its
        // maximum, and level-up gets the primary colour as its minimum.
        Assert.Equal(world.ConfettiColorSecondary, Engine.Find<Confetti>().GetComponent<ParticleSystem>().main.startColor.colorMax);
        Assert.Equal(world.LevelUpColorPrimary, Engine.Find<LevelUpParticle>().GetComponent<ParticleSystem>().main.startColor.colorMin);
        Camera camera = Camera.main;
        Assert.Equal(2f, camera.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().intensity);
        Assert.Equal(DepthTextureMode.Depth, camera.depthTextureMode);

        // Going home from the death menu unloads the world. The bloom component is removed, not
        // just disabled, and depth rendering is switched off on the same camera checked above.
        Run("press Death ButtonHome", "seconds 5");
        Assert.Null(Core.Instance.CurrentUniverse);
        Assert.Null(camera.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>());
        Assert.Equal(DepthTextureMode.None, camera.depthTextureMode);
    }

    [Fact]
    public void CaptureSettingsColourTheBackgroundWidenTheViewAndLoadTheCaptureWorld()
    {
        ReturningPlayer();
        Run("press Switch ButtonSetting", "seconds 1");
        try
        {
            // Setting Dropdown.value fires onValueChanged. The option index must match the enum
            // value it is cast from.
            Control<Dropdown>("BackgroundColor").value = (int)CaptureColor.Green;
            Control<Dropdown>("SphereColor").value = (int)CaptureColor.Red;
            Control<Dropdown>("ExtraMargin").value = (int)Cores.Settings.DevCapture.ExtraMarginTypes.Large;
            Run("press Settings ButtonBack", "seconds 1", "press Switch ButtonSelect", "seconds 3");
            Assert.Equal(CameraClearFlags.SolidColor, Camera.main.clearFlags);
            Assert.Equal(Color.green, Camera.main.backgroundColor);
            Assert.Equal(Color.red, Engine.Find<SphereColorMesh>().GetComponent<MeshRenderer>().material.GetColor("_Color"));
            // The game camera keeps the planet (radius 5) in a width of 1.25 + 0.3 margins.
            float distance = 5f * 1.55f * Screen.height / Screen.width / Mathf.Tan(30f * Mathf.Deg2Rad);
            // Magnitude is the camera's distance from the world origin, compared to two decimal
            // places.
            Assert.Equal(distance, Engine.Find<Cores.Cameras.CameraGame>().transform.position.magnitude, 2);
        }
        finally
        {
            // These settings are static, so without this reset they would carry over into the
            // tests that follow.
            Cores.Settings.DevCapture.SetBackgroundType(0);
            Cores.Settings.DevCapture.SetSphereType(0);
            Cores.Settings.DevCapture.SetExtraMargin(0);
        }
    }

    [Fact]
    public void LeaderboardShowsTheWorldTitleAndGoesBack()
    {
        ReturningPlayer();
        Run("press Switch ButtonSelect", "seconds 3");
        // The leaderboard is opened with the current world's data passed to Initialize when it
        // starts.
        Leaderboard.Loader.AtInit(() => Leaderboard.Initialize(Core.Instance.CurrentUniverse.UniversData)).Start();
        Run("seconds 1");
        // The first text in hierarchy order, inactive ones included, holds the title.
        Assert.Equal("GARDEN LEADERBOARD", Engine.Find<Leaderboard>().GetComponentsInChildren<TMPro.TMP_Text>(true)[0].text);
        Run("press Leaderboard ButtonBack", "seconds 1");
        Assert.False(Menu<Leaderboard>.IsLoaded);
    }

    [Fact]
    public void ByeByeQuitsTheApplication()
    {
        Boot();
        // ByeBye is loaded directly, and the test Application records the Quit call.
        Menu<ByeBye>.Loader.Start();
        Run("seconds 2");
        Assert.True(Application.QuitCalled);
    }

    [Fact]
    public void ScreenshotIsWrittenWhereToldAndCallsBack()
    {
        Boot();
        new GameObject("ScreenShot").AddComponent<SmartScreenShot>();
        string path = null;
        Texture2D picture = null;
        // The chain sets the folder, the file name and the scale factor. The callback stores the
        // path and texture so they can be checked after one frame.
        SmartScreenShot.TakeScreenshot().SetPath(saves).SetName("shot").SetFactor(2f).SetCallbackPathTexture((_path, _texture) => { path = _path; picture = _texture; });
        Run("frames 1");
        // The file gets a .jpg extension in the given folder.
        Assert.Equal(saves + "/shot.jpg", path);
        Assert.True(File.Exists(path));
        Assert.Equal(540, picture.height);
    }
}
