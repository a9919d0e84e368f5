/*
 * Describes one universe as an editor-created asset: its title and ID, the scene to load, how it
 * is unlocked, its visuals, store and social identifiers, colours and camera effects. At runtime
 * the Unlocked flag stays false until Initialize sets it from the unlock type, a forced choice or
 * the save entry for the ID. A Universe component in the loaded scene then calls SetColor and
 * SetCameraEffect. Load and Unload add or remove the scene asynchronously and call back when they
 * finish. Unlock and CheckUnlockHighscore write the unlocked state to the save and rebuild the
 * UniverseList partitions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using SmartUnity;
using Utils.ColorUis;
using UnityEngine.Video;
using Cores;

namespace Universes
{
    [CreateAssetMenu(fileName = "Universe", menuName = "SnakySnake/Universe")]
    public class Data : ScriptableObject
    {
        public static string coreScene = "Assets/Scenes/Core.unity";

        [SerializeField, FoldoutGroup("Basics")] string title;
        /// <summary>
        /// This number is the key for the universe's save entry in Initialize, Unlock and
        /// CheckUnlockHighscore.
        /// </summary>
        [SerializeField, LabelText("ID"), FoldoutGroup("Basics")] int number;
        public string Title { get { return title; } }
        public int ID { get { return number; } }

        [SerializeField, FoldoutGroup("Build")] string sceneName;
        [SerializeField, FoldoutGroup("Build")] string sceneCaptureName;
        /// <summary>
        /// The capture scene is used only while DevCapture's sphere capture flag is on and a
        /// capture scene name is set; otherwise the regular scene is used. Load, Unload and
        /// Universe.Start all read this property, so the flag decides which scene each of them acts
        /// on.
        /// </summary>
        public string SceneName { get { return (Cores.Settings.DevCapture.SphereCapture && sceneCaptureName != "" ? sceneCaptureName : sceneName); } }

        public enum UnlockTypes { Unlocked, Coin, Highscore }
        [SerializeField, FoldoutGroup("Unlock")] UnlockTypes unlockType = UnlockTypes.Coin;
        public UnlockTypes UnlockType { get { return unlockType; } }

        /// <summary>
        /// Runtime-only unlock state. It is not serialized, and only Initialize and Unlock set it.
        /// </summary>
        bool unlocked;
        public bool Unlocked { get { return unlocked; } }

        [SerializeField, FoldoutGroup("Unlock"), ShowIf("UnlockTypeCoin", true)] int coinToUnlock;
        public int CoinToUnlock { get { return coinToUnlock; } }
        /// <summary>
        /// Below 1000 the plain number is shown. From 1000 up the value is divided by 1000 as a
        /// float and K is appended, so 1500 gives 1.5K and 1000 gives 1K.
        /// </summary>
        public string CoinToUnlockFormated { get { return coinToUnlock < 1000 ? coinToUnlock.ToString() : (coinToUnlock / 1000f).ToString() + "K"; } }

        /// <summary>
        /// Every universe listed here must reach highscoreToUnlock as its best score before a
        /// Highscore-type unlock happens.
        /// </summary>
        [SerializeField, FoldoutGroup("Unlock"), ShowIf("UnlockTypeHighscore", true)] List<Data> highscoreWorldToUnlock = new List<Data>();
        public List<Data> HighscoreWorldToUnlock { get { return highscoreWorldToUnlock; } }

        [SerializeField, FoldoutGroup("Unlock"), ShowIf("UnlockTypeHighscore", true)] int highscoreToUnlock;
        public int HighscoreToUnlock { get { return highscoreToUnlock; } }
        public string HighscoreFormated
        {
            get
            {
                string list = "";
                // A single world gives just its upper-cased title. Otherwise the titles are joined
                // with commas, with " and " before the last one: for A, B, C the loop yields "A, B
                // and C", and for two worlds "A and B". An empty list leaves the name part empty.
                if (highscoreWorldToUnlock.Count == 1)
                    list = highscoreWorldToUnlock[0].title.ToUpper();
                else
                    for (int i = 0; i < highscoreWorldToUnlock.Count; i++)
                    {
                        if (i == highscoreWorldToUnlock.Count - 1)
                            list = list + " and ";
                        else if (i > 0)
                            list = list + ", ";
                        list = list + highscoreWorldToUnlock[i].title.ToUpper();
                    }
                return "Reach " + highscoreToUnlock + " with the " + list + " to UNLOCK";
            }
        }

        /// <summary>
        /// A locked universe is offered by UniverseList.ListUnlockable once at least this many
        /// universes are unlocked. The value is kept between 1 and 10 and hidden from the normal
        /// inspector.
        /// </summary>
        [SerializeField, FoldoutGroup("Unlock"), HideInNormalInspector, Range(1, 10)] int unlockAfter = 1;
        public int UnlockAfter { get { return unlockAfter; } }

        [SerializeField, FoldoutGroup("Visuels")] Sprite icon;
        [SerializeField, FoldoutGroup("Visuels")] Sprite polaroid;
        [SerializeField, FoldoutGroup("Visuels")] GameObject infoPrefab;

        public Sprite Icon { get { return icon; } }
        public Sprite Polaroid { get { return polaroid; } }
        public GameObject InfoPrefab { get { return infoPrefab; } }

        [SerializeField, FoldoutGroup("Power")] bool hasPower;
        [SerializeField, FoldoutGroup("Power"), ShowIf("hasPower", true)] string powerHelpText = "";
        [SerializeField, FoldoutGroup("Power"), ShowIf("hasPower", true)] VideoClip powerHelpVideo;

        public bool HasPower { get { return hasPower; } }
        public string PowerHelpText { get { return powerHelpText; } }
        public VideoClip PowerHelpVideo { get { return powerHelpVideo; } }

        [SerializeField, FoldoutGroup("In-App Purchase")] bool purchasable;
        [SerializeField, FoldoutGroup("In-App Purchase")] string productIdIos;
        [SerializeField, FoldoutGroup("In-App Purchase")] string productIdAndroid;
        public bool Purchasable { get { return purchasable; } }
        public string ProductId { get { return productIdAndroid; } }
        public static string productIdAndroidConstText = "universe_";
        public static string productIdIosConstText = "com.fentaviogames.snakysnake.universe.";

        [SerializeField, FoldoutGroup("Leaderboards")] string leaderboardIos;
        [SerializeField, FoldoutGroup("Leaderboards")] string leaderboardAndroid;
        public string Leaderboard { get { return leaderboardAndroid; } }

        [SerializeField, FoldoutGroup("Achievements")] string achievementIos;
        [SerializeField, FoldoutGroup("Achievements")] string achievementAndroid;
        public string Achievement { get { return achievementAndroid; } }

        [SerializeField, FoldoutGroup("Colors")] Color uiColorElementary = new Color(1, 1, 1, 1);
        [SerializeField, FoldoutGroup("Colors")] Color uiColorSubElementary = new Color(0.8f, 0.8f, 0.8f, 1);
        [SerializeField, FoldoutGroup("Colors")] Color uiColorPrimary = new Color(0.1f, 0.1f, 0.1f, 1);
        [SerializeField, FoldoutGroup("Colors")] Color uiColorSecondary = new Color(0.3f, 0.3f, 0.3f, 1);

        [SerializeField, FoldoutGroup("Colors")] Color confettiColorPrimary = new Color(0.1f, 0.1f, 0.1f, 1);
        [SerializeField, FoldoutGroup("Colors")] Color confettiColorSecondary = new Color(0.3f, 0.3f, 0.3f, 1);

        [SerializeField, FoldoutGroup("Colors")] Color levelUpColorPrimary = new Color(0.1f, 0.1f, 0.1f, 1);
        [SerializeField, FoldoutGroup("Colors")] Color levelUpColorSecondary = new Color(0.1f, 0.1f, 0.1f, 1);

        [SerializeField, FoldoutGroup("Colors")] Universe.UnityLogoType uiUnityLogo;

        public Color UiColorElementary { get { return uiColorElementary; } }
        public Color UiColorSubElementary { get { return uiColorSubElementary; } }
        public Color UiColorPrimary { get { return uiColorPrimary; } }
        public Color UiColorSecondary { get { return uiColorSecondary; } }

        public Color ConfettiColorPrimary { get { return confettiColorPrimary; } }
        public Color ConfettiColorSecondary { get { return confettiColorSecondary; } }

        public Color LevelUpColorPrimary { get { return levelUpColorPrimary; } }
        public Color LevelUpColorSecondary { get { return levelUpColorSecondary; } }

        public Universe.UnityLogoType UiUnityLogo { get { return uiUnityLogo; } }

        [SerializeField, FoldoutGroup("Camera Effect")] bool depthTexture = false;
        [SerializeField, FoldoutGroup("Camera Effect")] List<CameraEffects.CameraEffect> cameraEffects = new List<CameraEffects.CameraEffect>();

        public bool DepthTexture { get { return depthTexture; } }
        public List<CameraEffects.CameraEffect> CameraEffects { get { return cameraEffects; } }


        /// <summary>
        /// Pushes the four UI colours into Manager.Instance under their ColorUi slots. The confetti
        /// and level-up colours are not pushed here and are only read through their properties.
        /// </summary>
        public void SetColor()
        {
            Manager.Instance.SetColor(ColorUi.Colors.Elementary, uiColorElementary);
            Manager.Instance.SetColor(ColorUi.Colors.SubElementary, uiColorSubElementary);
            Manager.Instance.SetColor(ColorUi.Colors.PrimaryColor, uiColorPrimary);
            Manager.Instance.SetColor(ColorUi.Colors.SecondaryColor, uiColorSecondary);
        }

        public List<Component> SetCameraEffect()
        {
            // When the device quality setting enables camera effects, a depth texture is always
            // turned on. Otherwise this universe's own depthTexture flag decides.
            if (Cores.Settings.Device.Quality.CameraEffect)
                Cores.Cameras.Manager.SetDepthTextureMode(DepthTextureMode.Depth);
            else
                Cores.Cameras.Manager.SetDepthTextureMode(depthTexture ? DepthTextureMode.Depth : DepthTextureMode.None);

            List<Component> cameraEffectsLoaded = new List<Component>();
            Component component = null;
            // Each effect attaches itself to the main camera. Nulls returned by SetToCamera are
            // dropped, so the returned list holds only real components, which Universe keeps and
            // destroys in OnDestroy.
            foreach (CameraEffects.CameraEffect effect in cameraEffects)
            {
                component = effect.SetToCamera(Cores.Cameras.Manager.Camera);

                if (component != null)
                    cameraEffectsLoaded.Add(component);
            }

            return cameraEffectsLoaded;
        }

        public enum Force { Default, Lock, Unlock }
        public void Initialize(Force _forceUniverse = Force.Default)
        {
            // An Unlocked-type universe is unlocked whatever is forced. For the other types, Lock
            // or Unlock overrides the save, and Default reads the save entry for this ID.
            if (unlockType == UnlockTypes.Unlocked)
                unlocked = true;
            else if (_forceUniverse != Force.Default)
                unlocked = _forceUniverse == Force.Unlock;
            else
                unlocked = Cores.Saves.Manager.SaveUniverse.GetUniverseSave(number).Unlocked;
        }

        public void Load(System.Action _callback)
        {
            // The scene is added additively beside the scenes already loaded, and _callback runs
            // after the operation reports isDone. It is called without a null check, so a callback
            // must be passed here; Unload accepts null.
            SmartUnity.Coroutine.RunCoroutine(LoadCoroutine(_callback));
        }
        IEnumerator<float> LoadCoroutine(System.Action _callback)
        {
            AsyncOperation asyncOperationLoadOnScene =
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
            // Polls the operation once per frame until it is done.
            while (!asyncOperationLoadOnScene.isDone) { yield return SmartUnity.Coroutine.WaitForOneFrame; }
            _callback();
        }

        public void Unload(System.Action _callback)
        {
            // Removes the scene named by SceneName as it reads at the time of the call; a null
            // callback is skipped.
            SmartUnity.Coroutine.RunCoroutine(UnloadCoroutine(_callback));
        }
        IEnumerator<float> UnloadCoroutine(System.Action _callback)
        {
            AsyncOperation asyncOperationUnloadOnScene = 
                UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(SceneName);
            while (!asyncOperationUnloadOnScene.isDone) { yield return SmartUnity.Coroutine.WaitForOneFrame; }
            if (_callback != null)
                _callback();
        }

        public void Unlock()
        {
            // The in-memory flag must be set before UpdateLists, because UpdateLists sorts
            // universes by Unlocked. The save entry is then marked and saved before the lists are
            // rebuilt and a cloud save is requested.
            this.unlocked = true;
            Cores.Saves.Manager.SaveUniverse.GetUniverseSave(number).SetUnlocked(true);
            Cores.Saves.Manager.SaveUniverse.Save();
            Core.Instance.UniverseList.UpdateLists();
            Cores.Socials.Manager.SaveToCloud();
        }

        public bool CheckUnlockHighscore()
        {
            // Only a locked Highscore-type universe can unlock here. One listed world below the
            // threshold keeps it locked: with a threshold of 50 and best scores of 60 and 40, it
            // stays locked. An empty list unlocks it at once.
            if (UnlockType == UnlockTypes.Highscore && !Unlocked)
            {
                bool unlock = true;
                foreach (Data universe in highscoreWorldToUnlock)
                    if (Cores.Saves.Manager.SaveUniverse.GetUniverseSave(universe.number).BestScore < highscoreToUnlock)
                    {
                        unlock = false;
                        break;
                    }
                if (unlock)
                {
                    Unlock();
                    // Analytics receives the asset name, not the Title.
                    Cores.Analytics.Manager.EventWorldUnlocked(name, 0);
                    return true;
                }
            }

            return false;
        }
    }
}
