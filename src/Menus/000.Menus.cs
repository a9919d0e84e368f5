using Cores;
using Cores.Analytics;
using Cores.Mopubs;
using Facebook.Unity;
using Firebase.Analytics;
using Menus.Leaderboards;
using Players;
using Sirenix.OdinInspector;
using SmartLanguages;
using SmartUnity;
using SmartUnity.MenuManagers;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Universes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;
using Time = UnityEngine.Time;

namespace Menus
{
    #region Game
    public class Game : Menu<Game>
    {
        [SerializeField] private RectTransform powerTransform = null;

        [SerializeField] private List<Utils.Behaviours.Comment> comments = new List<Utils.Behaviours.Comment>();

        private Players.Player player = null;
        private bool hasPower = false;
        private bool powerAvailable = false;
        private float powerStayOnCenter = 1f;
        [SerializeField] private TMP_Text powerText = null;

        [SerializeField] private SmartLanguage smartLanguagePower = null;
        [SerializeField] private LanguageData smartLanguageDataOneFinger = null;
        [SerializeField] private LanguageData smartLanguageDataTwoFinger = null;

        [Space]
        [Header("Comment")]
        [SerializeField] private List<LanguageData> commentEggs = null;
        [SerializeField] private LanguageData commentHighscore = null;
        [SerializeField] private LanguageData commentSpeedUp = null;
        [SerializeField] private float displayPowerAfter = 1f;
        private bool firstPowerCharged = true;
        [SerializeField] private Animator powerAnimator = null;

        protected override void OnLoadedStart()
        {
            player = Players.Player.Instance;

            hasPower = player.HasPower;

            powerText.text = Core.Instance.CurrentUniverse.UniversData.PowerHelpText.ToUpper() + " CHARGED!";

            // The power hint text and the tutorial both depend on the controller type; any other
            // type leaves both unchanged.
            switch (Controllers.Controller.ControllerType())
            {
                case Controllers.Controller.ControllerTypes.OneFinger:
                    smartLanguagePower.SetData(smartLanguageDataOneFinger);
                    break;
                case Controllers.Controller.ControllerTypes.TwoFinger:
                    smartLanguagePower.SetData(smartLanguageDataTwoFinger);
                    break;
            }

            switch (Controllers.Controller.ControllerType())
            {
                case Controllers.Controller.ControllerTypes.OneFinger:
                    TutorialOneFinger.Loader.Start();
                    break;
                case Controllers.Controller.ControllerTypes.TwoFinger:
                    TutorialTwoFinger.Loader.Start();
                    break;
            }
        }

        /// <summary>
        /// Only unloads a tutorial that is still loaded, because the player may already have closed
        /// it.
        /// </summary>
        protected override void OnUnloadedStart()
        {
            switch (Controllers.Controller.ControllerType())
            {
                case Controllers.Controller.ControllerTypes.OneFinger:
                    if (TutorialOneFinger.IsLoaded)
                        TutorialOneFinger.Unloader.Start();

                    break;
                case Controllers.Controller.ControllerTypes.TwoFinger:
                    if (TutorialTwoFinger.IsLoaded)
                        TutorialTwoFinger.Unloader.Start();

                    break;
            }
        }

        private void Update()
        {
            // Power state is only checked after displayPowerAfter seconds of play, so the charged
            // state is not shown at the very start of a run.
            if (hasPower && Cores.Games.Time.Current - player.StartPlayAt > displayPowerAfter)
            {
                // powerAvailable tracks the last state shown, so PowerCharged and PowerUsed run
                // once per change and not every frame.
                if (!powerAvailable &&
                    player.Power.PowerPercent >= 1f &&
                    player.Power.PowerAvailable)
                {
                    powerAvailable = true;

                    PowerCharged();
                }
                else if (powerAvailable)
                {
                    // Either an empty charge or power becoming unavailable counts as used.
                    if (player.Power.PowerPercent < 1f ||
                        !player.Power.PowerAvailable)
                    {
                        powerAvailable = false;

                        PowerUsed();
                    }
                }
            }

            // Follows the score's power anchor every frame, even when the player has no power.
            powerTransform.position = Menus.Score.PowerPosition;
        }

        /// <summary>
        /// After a rewind the charge may already be full without Update seeing a change, so the
        /// charged state is restored here directly. The Tuto flag is left alone, so the
        /// first-charge tutorial does not replay.
        /// </summary>
        public static void CheckPowerAfterRewind()
        {
            if (!instanceTyped)
                return;

            if (!instanceTyped.hasPower)
                return;

            if (instanceTyped.player.Power.PowerPercent >= 1f &&
                instanceTyped.player.Power.PowerAvailable)
            {
                instanceTyped.powerAvailable = true;
                instanceTyped.powerAnimator.SetBool("PowerCharged", true);
            }
        }

        private void PowerCharged()
        {
            // The Tuto flag is true only for the first charge in this menu's life, so the animator
            // can show its help only once.
            powerAnimator.SetBool("Tuto", firstPowerCharged);

            if (firstPowerCharged)
                firstPowerCharged = false;

            powerAnimator.SetBool("PowerCharged", true);
        }

        private void PowerUsed()
        {
            powerAnimator.SetBool("PowerCharged", false);
        }

        public static void Comment(Utils.Behaviours.Comment.CommentTypes _commentType, Vector3 _position, Color _color, string _text = "")
        {
            if (!instanceTyped)
                return;

            // Highscore, SpeedUp and Egg replace the passed text with localized text, and Egg
            // picks a random line. Other types keep the text given by the caller.
            if (_commentType == Utils.Behaviours.Comment.CommentTypes.Highscore)
            {
                _text = instanceTyped.commentHighscore.GetInLanguage(global::Cores.Saves.Manager.SaveSetting.Language);
            }
            else if (_commentType == Utils.Behaviours.Comment.CommentTypes.SpeedUp)
            {
                _text = instanceTyped.commentSpeedUp.GetInLanguage(global::Cores.Saves.Manager.SaveSetting.Language);
            }
            else if (_commentType == Utils.Behaviours.Comment.CommentTypes.Egg)
            {
                _text = instanceTyped.commentEggs.RandomItem().GetInLanguage(global::Cores.Saves.Manager.SaveSetting.Language);
            }

            // Uses the first inactive comment slot. If every slot is busy, the comment is dropped
            // and not queued.
            foreach (Utils.Behaviours.Comment c in instanceTyped.comments)
            {
                if (!c.Activate)
                {
                    c.Display(_text, _position, _color, _commentType);
                    break;
                }
            }
        }
    }
    #endregion
}

namespace Menus
{
    public class Graphy : Menu<Graphy>
    {

        // Start is called before the first frame update
        public void Start()
        {

        }

        // Update is called once per frame
        public void Update()
        {

        }

        public void ButtonSomething()
        {

        }

    }
}

namespace Menus
{
    #region Leaderboard
    public class Leaderboard : Menu<Leaderboard>
    {
        public struct Score
        {
            public int Rank;
            public int Value;
            public string User;
            public Texture2D Picture;

            public Score(int _rank, int _value, string _user, Texture2D _picture = null)
            {
                Rank = _rank;
                Value = _value;
                User = _user;
                Picture = _picture;
            }
        }

        [SerializeField] private TMP_Text titleText = null;
        [SerializeField] private Transform contentLeaderboard = null;

        #region
        [SerializeField] private ScoreLeaderboard defaultScoreLeaderboard = null;

        protected override void OnLoadedStart()
        {
            base.OnLoadedStart();

            defaultScoreLeaderboard.gameObject.SetActive(false);
        }

        public static void Initialize(Universes.Data _universeData)
        {
            if (!instanceTyped)
                return;

            instanceTyped.titleText.text = _universeData.Title.ToUpper() + " LEADERBOARD";
        }

        public static string GenerateName()
        {
            // Random.Range with ints excludes the upper bound, so a name has 2 or 3
            // consonant-vowel syllables.
            int syllableCount = UnityEngine.Random.Range(2, 4);

            string[] consonants =
            {
            "b", "c", "d", "f", "g", "h",
            "j", "k", "l", "m", "l", "n",
            "p", "q", "r", "s", "sh", "zh",
            "t", "v", "w", "x"
             };

            string[] vowels = { "a", "e", "i", "o", "u", "ae", "y" };
            string Name = "";

            Name += consonants.RandomItem();
            Name += vowels.RandomItem();

            // Starts at 1 because the first syllable is added above.
            for (int i = 1; i < syllableCount; i++)
            {
                Name += consonants.RandomItem();
                Name += vowels.RandomItem();
            }

            // Only the first letter is upper-cased. A "sh" or "zh" start becomes "Sh" or "Zh".
            char firstChar = Name.First();
            Name = firstChar.ToString().ToUpper() + Name.Substring(1);

            return Name;
        }

        #region Callback
        private void OnScoreLoaded(List<Score> _scores)
        {
            foreach (Score score in _scores)
            {
                // The template is hidden at load, so each copy must be activated. It is parented
                // with worldPositionStays false so it takes the content's layout.
                ScoreLeaderboard scoreLeaderboard = Instantiate(defaultScoreLeaderboard);

                scoreLeaderboard.gameObject.SetActive(true);
                scoreLeaderboard.transform.SetParent(contentLeaderboard, false);
                scoreLeaderboard.transform.localScale = Vector3.one;

                scoreLeaderboard.Set(score.Rank.ToString(), score.User, score.Value.ToString(), score.Picture);
            }

            // The animator is triggered even for an empty list.
            animator.SetTrigger("ScoreLoaded");
        }
        #endregion
        #endregion

        #region Button
        public void ButtonBack()
        {
            EventSystemManager.Click(_callback =>
            {
                TaskQueue taskQueue = new TaskQueue();

                taskQueue.AddTaskCondition(_task =>
                {
                    Unloader.AtEnd(_task.Condition()).Start();
                });

                taskQueue.Ended += () =>
                {
                    _callback.Invoke();
                };

                taskQueue.Start();
            }, .2f);
        }
        #endregion
    }
    #endregion
}

namespace Menus
{
    #region Loading
    public class Loading : Menu<Loading>
    {
        [FoldoutGroup("Loading")]
        [SerializeField] private float minLoadTime = 2;

        private float loadAtTime = 0;

        private bool loaded = false;

        private bool unloadedMenuCall = false;
        private Action unloadedDeleguate = null;
        private Action unloadedStartDeleguate = null;

        [FoldoutGroup("SplashScreen")]
        [SerializeField] private bool alreadyLoadEditor = false;
        [FoldoutGroup("SplashScreen")]
        [SerializeField] private bool alreadyLoadAndroid = false;
        [FoldoutGroup("SplashScreen")]
        [SerializeField] private bool alreadyLoadIos = false;
        [FoldoutGroup("SplashScreen")]
        [SerializeField] private bool alreadyLoadTizen = false;
        [FoldoutGroup("SplashScreen")]
        [SerializeField] private bool alreadyLoadUwp = false;
        [FoldoutGroup("SplashScreen")]
        [SerializeField] private bool alreadyLoadWebGL = false;
        [FoldoutGroup("SplashScreen")]
        [SerializeField] private string coreScene = "Core";

        [FoldoutGroup("Debug")]
        [SerializeField] private bool debugWaiting = false;

        public void Start()
        {
            loadAtTime = Time.time;

            // The splash only runs when no Core exists yet; once the core scene is up, this menu
            // is reused as a plain loading screen.
            if (!Core.Exist())
            {
                // Only the Android flag is read here, so the other platform flags have no effect
                // on this path.
                if (alreadyLoadAndroid)
                {
                    animator.SetBool("AlreadyLoad", true);
                    SplashScreenStart(true);
                }
                else
                {
                    SmartUnity.Coroutine.RunCoroutine(SplashScreenStartCoroutine());
                }
            }
        }
        /// <summary>
        /// Extra delay added to the intro animation length before the core scene load starts, so
        /// the load begins just after the animation ends.
        /// </summary>
        private float LOAD_SCENE_TIME_BUFFER = 0.1f;

        private void SplashScreenStart(bool _alreadyLoad = false)
        {
            // Single mode replaces every open scene, this loading menu included, so nothing after
            // this call in the splash scene can rely on its objects.
            SceneManager.LoadSceneAsync(coreScene, LoadSceneMode.Single);
        }

        public IEnumerator<float> SplashScreenStartCoroutine()
        {
            // Waits out the load-in animation plus the small buffer, so the scene switch does not
            // cut the splash animation short.
            yield return SmartUnity.Coroutine.WaitForSeconds(animationAtLoadTime + LOAD_SCENE_TIME_BUFFER);
            SplashScreenStart();
        }

        public void Update()
        {
            // Unloads once, and only after both Loaded() has been called and at least minLoadTime
            // seconds have passed since Start. For example, with minLoadTime 2 and Loaded at 0.5s,
            // the unload happens at about 2s.
            if (loaded && !unloadedMenuCall && Time.time - loadAtTime > minLoadTime)
            {
                // Set before the unload starts so later frames cannot start a second unload while
                // the first runs.
                unloadedMenuCall = true;

                Unloader.AtEnd(unloadedDeleguate).Start();

                // Runs at the start of the unload, while unloadedDeleguate runs only when the
                // unload animation ends.
                unloadedStartDeleguate?.Invoke();
            }
        }

        /// <summary>
        /// Does nothing if no Loading menu exists, and a second call before the unload replaces
        /// both delegates.
        /// </summary>
        public static void Loaded(Action _unloadedDeleguate = null, Action _unloadedStartDeleguate = null)
        {
            if (!instanceTyped)
                return;

            instanceTyped.unloadedDeleguate = _unloadedDeleguate;
            instanceTyped.unloadedStartDeleguate = _unloadedStartDeleguate;

            instanceTyped.loaded = true;
        }
    }
    #endregion
}

namespace Menus
{
    public class LoadingBackground : Menu<LoadingBackground>
    {
        // Start is called before the first frame update
        public void Start()
        {

        }

        // Update is called once per frame
        public void Update()
        {

        }

        public void ButtonSomething()
        {

        }

    }
}

namespace Menus
{
    #region Open Egg
    public class OpenEgg : Menu<OpenEgg>
    {
        #region Camera
        [SerializeField, Range(0, 1)] private float universeTitlePositionPercent = 0.2f;
        #endregion

        #region Button
        [SerializeField] private CanvasGroup backgroundCanvasGroup = null;

        [SerializeField] private Sprite openEggButtonSpriteAds = null;
        [SerializeField] private Sprite openEggButtonSpriteNoAds = null;
        [SerializeField] private Image openEggButtonIcon = null;

        private bool adsAvailable = false;
        private Action videoResultCallback = null;

        [SerializeField] private float touchTimeBufferFirst = 2f;
        [SerializeField] private float touchTimeBuffer = 5f;
        public bool PlayerWantOpen => playerWantOpen;
        private bool playerWantOpen = false;
        public static void SetPlayerWantOpen()
        {
            if (!instanceTyped)
                return;

            instanceTyped.playerWantOpen = true;
            instanceTyped.animator.SetTrigger("ShowHand");
        }
        [SerializeField] private GameObject unlockPoints = null;
        [SerializeField] private TMP_Text unlockPointsText = null;
        [SerializeField] private Image universeImage = null;

        private float lastTouch = 0;
        private bool eggOpened = false;
        private Universes.Data universeToUnlock = null;
        #endregion

        public void Start()
        {
            // Places the last touch so that the no-touch hint first appears after
            // touchTimeBufferFirst seconds. For example, with 2 and 5, lastTouch is now - 3, so
            // the hint shows at 2s. Later it appears 5s after each touch.
            lastTouch = Time.time - touchTimeBuffer + touchTimeBufferFirst;

            // This count is not used later in the method.
            int numberOfUniverse = Core.Instance.UniverseList.ListUnlocked.Count;

            unlockPointsText.text = Players.Player.Instance.EggEatedCoin.ToString();

            unlockPoints.SetActive(true);
            adsAvailable = false;
            openEggButtonIcon.sprite = openEggButtonSpriteNoAds;

            //display button open egg directly
            MenuOpenEgg();
        }

        public void Update()
        {
            // The death background fades with the square of this menu's background alpha. At alpha
            // 0.5 it is set to 0.75.
            DeathBackground.BackgroundAlphaSwap(1f - backgroundCanvasGroup.alpha * backgroundCanvasGroup.alpha);

            if (playerWantOpen)
            {
                // The hand hint appears only before the egg opens and after touchTimeBuffer
                // seconds with no touch.
                if (!eggOpened && lastTouch + touchTimeBuffer < Time.time)
                    animator.SetBool("NoTouch", true);
                else
                    animator.SetBool("NoTouch", false);
            }
        }

        public void Finish(Action _callback)
        {
            TaskQueue taskQueue = new TaskQueue();

            taskQueue.AddTaskCondition(_task =>
            {
                Unloader.AtEnd(_task.Condition()).Start();
            }
            );

            taskQueue.Ended += () =>
            {
                Cores.Game.Instance.LoadDeathMenu(_callback);
            };

            taskQueue.Start();
        }

        #region Touch screen
        public void TouchScreen()
        {
            lastTouch = Time.time;
        }
        #endregion

        #region Egg Opened
        public void EggOpened()
        {
            animator.SetTrigger("EggOpened");

            eggOpened = true;

            // Clicks stay blocked during the coin award and the 0.5s wait, so nothing is clicked
            // while the egg reveal plays.
            EventSystemManager.DisableClick();

            TaskQueue taskQueue = new TaskQueue();

            taskQueue.AddTask(() =>
            {
                //addPoint
                Cores.Saves.Manager.SaveUser.IncrementCoin(Players.Player.Instance.EggEatedCoin);
            });

            taskQueue.AddWait(.5f);

            taskQueue.Ended += () =>
            {
                EventSystemManager.EnableClick();
            };

            taskQueue.Start();
        }
        #endregion

        #region Button
        public void ButtonOpenEgg()
        {
            EventSystemManager.Click(_callback =>
            {
                MenuOpenEgg(_callback);

            }, .2f);
        }
        /// <summary>
        /// With no callback, as when called from Start, nothing waits for a click to finish.
        /// </summary>
        private void MenuOpenEgg(Action _callback = null)
        {
            animator.SetTrigger("OpenEgg");

            SetPlayerWantOpen();

            _callback?.Invoke();
        }
        #endregion
    }
    #endregion
}

namespace Menus
{
    public class PauseCounter : Menu<PauseCounter>
    {

    }
}

namespace Menus
{
    #region Power Help
    public class PowerHelp : Menu<PowerHelp>
    {
        [SerializeField] private TMP_Text nameText = null;
        [SerializeField] private VideoPlayer videoPlayer = null;
    
        public static void SetData(Universes.Data _data)
        {
            // Does nothing when no PowerHelp menu is loaded.
            if (PowerHelp.instanceTyped == null)
                return;

            instanceTyped.videoPlayer.clip = _data.PowerHelpVideo;
            instanceTyped.nameText.text = _data.PowerHelpText.ToUpper();
        }

        public void ButtonClose()
        {
            EventSystemManager.Click(_callback =>
            {
                TaskQueue taskQueue = new TaskQueue();

                taskQueue.AddTaskCondition(_task =>
                {
                    Unloader.AtEnd(_task.Condition()).Start();
                });

                taskQueue.Ended += () =>
                {
                    _callback.Invoke();
                };

                taskQueue.Start();
            }, .2f);
        }
    }
    #endregion
}

namespace Menus
{
    #region Rating
    public class RatingApp : Menu<RatingApp>
    {
        [SerializeField] private string googlePlayUrl = "https://play.google.com/store/apps/details?id=com.pellavo.snakysnake";

        #region Rating
        public void ButtonRatingYes()
        {
            EventSystemManager.Click(_callback =>
            {
                TaskQueue taskQueue = new TaskQueue();

                taskQueue.AddTaskCondition(_task =>
                {
                    // The store page opens and the rated flag is saved before the unload, and the
                    // death menu loads only after this menu has unloaded.
                    DisplayRatingPopup();
                    Cores.Saves.Manager.SaveUser.SetAppRated(true);

                    Unloader.AtEnd(_task.Condition()).Start();
                });

                taskQueue.AddTaskCondition(_task =>
                {
                    Cores.Game.Instance.LoadDeathMenu(_task.Condition());
                });

                taskQueue.Ended += _callback;

                taskQueue.Start();
            }, .2f);
        }

        public void ButtonRatingNo()
        {
            EventSystemManager.Click(_callback =>
            {
                TaskQueue taskQueue = new TaskQueue();

                taskQueue.AddTaskCondition(_task =>
                {
                    Unloader.AtEnd(_task.Condition()).Start();
                });

                taskQueue.AddTaskCondition(_task =>
                {
                    Cores.Game.Instance.LoadDeathMenu(_task.Condition());
                });

                taskQueue.Ended += _callback;

                taskQueue.Start();

            }, .2f);
        }

        private void DisplayRatingPopup()
        {
            Application.OpenURL(googlePlayUrl);
        }
        #endregion
    }
    #endregion
}

namespace Menus
{
    #region Rewind
    public class Rewind : Menu<Rewind>
    {
        [SerializeField] float autoCloseDuration = 5f;
        [SerializeField] private Image autoCloseProgress = null;

        public void Start()
        {
            // Tweens 0 to 1 over autoCloseDuration; the callbacks are found by method name, so
            // renaming them breaks the auto close.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", autoCloseDuration, "easetype", iTween.EaseType.linear, "onupdate", "AutoCloseOnUpdate", "oncomplete", "AutoCloseOnComplete"));
        }

        private void OnDestroy()
        {
            // Stops the tween so its callbacks do not reach a destroyed object.
            iTween.Stop(gameObject);
        }

        #region Auto close
        private void AutoCloseOnUpdate(float _value)
        {
            // The ring empties as time runs out. For example, halfway through a 5s timer the fill
            // is 0.5.
            autoCloseProgress.fillAmount = 1 - _value;
        }

        /// <summary>
        /// When time runs out, this counts as the player declining the revive.
        /// </summary>
        private void AutoCloseOnComplete()
        {
            autoCloseProgress.fillAmount = 0;
            ButtonNo();
        }
        #endregion

        #region Button
        public void ButtonNo()
        {
            EventSystemManager.Click(_callback =>
            {
                Cores.Game.Instance.NotRewindGame(_callback);
            }, .2f);
        }

        public void ButtonYes()
        {
            EventSystemManager.Click(_callback =>
            {
                // The countdown stops here, so it cannot decline the revive while the ad is open.
                iTween.Stop(gameObject);

                // The click callback runs before the ad shows, so the click is released while the
                // ad is open. Input is then blocked again once the result comes back.
                _callback.Invoke();

                Cores.Mopubs.Manager.ShowRewarded(Cores.Analytics.Manager.AdFor.Revive, _reward =>
                {
                    // Stays disabled until the rewind or the refusal finishes, and each path
                    // re-enables it.
                    EventSystemManager.DisableClick();

                    if (_reward)
                    {
                        Cores.Game.Instance.RewindGame(() =>
                        {
                            EventSystemManager.EnableClick();
                        });

                        // A new rewarded ad is loaded only when CheckBonus is true.
                        if (Cores.Game.Instance.CheckBonus())
                        {
                            Cores.Mopubs.Manager.LoadRewarded();
                        }
                    }
                    else
                    {
                        Cores.Game.Instance.NotRewindGame(() =>
                        {
                            EventSystemManager.EnableClick();
                        });
                    }
                });
            }, .2f);
        }
        #endregion
    }
    #endregion
}
