/*
 * Runs one play session as a state machine, from Idle through Run, pause, death, rewind and reset,
 * and keeps the session's score, food count, level and timers. IdleGame derives the speed and food
 * factors from the universe's saved best score and then calls StartGame, which loads the Score and
 * Game menus through a TaskQueue and switches to Run only when that queue ends. During play,
 * EatFood and CheckLevel raise the score and level. DeathGame then either offers a rewind
 * (RewindGame or NotRewindGame) or calls SaveEndGame at once and shows the egg, rating or death
 * menus. ResetGameReplay and ResetGameGoHome tear down menus and the universe and clear the
 * session through ResetGameVariables; because most steps finish in queue callbacks, state can lag
 * behind the call that started them.
 */
using SmartUnity;
using SmartCameraShakes;
using Cores.Cameras;
using Cores.Saves;
using Cores.Mopubs;
using Cores.Analytics;
using Cores.Socials;
using Cores.Datas;
using Cores.Vibrators;
using Foods;
using MenuManagers = SmartUnity.MenuManagers;
using Sirenix.OdinInspector;
using Players;
using Ambiants;
using UnityEngine;
using Universes;
using Menus;
using LevelUpDashs;
using Confettis;
using System.Collections.Generic;

namespace Cores
{
    [DEPRECATEDSingleton(true, "Cores/Game")]
    public class Game : DEPRECATEDSingleton<Game>
    {
        /// <summary>
        /// Only Run accumulates play time in Update. OnStart, OnResume, OnDeath and OnRewind are
        /// held while a TaskQueue is still loading menus, and the code moves to Run or Death when
        /// those queues reach their step.
        /// </summary>
        public enum States { Awake, Idle, OnStart, OnResume, Run, OnPause, Pause, AutoPause, OnDeath, Death, OnRewind }

        #region VARIABLES
        #region EXPOSED
        [Title("Player")]
        //Largeur du joueur au title
        [SerializeField] private int playerSizeStart = 2;
        //Inertie de la dernière direction après avoir relaché le touché
        [SerializeField, Range(0f, 100f)] private float rotationControlInertie = 10f;
        //Temps entre les sauvegardes d'indexPath pour le rewind
        [SerializeField] private float pathMagnitudeSave = 0.5f;
        //Utilisation du rewind dans la partie
        private bool rewindAvailable = true;
        //Temps de maintien le plus court possible jusqu'a que le bouton jouer soit disponible
        [SerializeField] private float controlHoldMinToStartPlay = 0.1f;

        /// <summary>
        /// UpdateBestScoreFactors lerps between the two speeds by best score / factorMaxAtScore,
        /// clamped to 0..1; a best of 100 with the default 200 gives 0.5 and a speed factor of 1.1.
        /// </summary>
        [Title("Factor")]
        //Vitesse du jeu en fonction du meilleur score d'une univers
        [SerializeField] private float bestSpeedMin = 1f;
        [SerializeField] private float bestSpeedMax = 1.2f;
        //Multiplicator de point par nourriture en fonction du meilleur score d'une univers
        [SerializeField] private float foodMultiMin = 0.4f;
        /// <summary>
        /// With the defaults, the multiplier falls from 0.4 toward 0.2 as the best score grows; a
        /// best of 100 gives 0.3.
        /// </summary>
        [SerializeField] private float foodMultiMax = 0.2f;
        //Meilleur score d'une partie pour etre au maximum de l'augmentation de la vitesse et reduction du multiplicator
        [SerializeField] private int factorMaxAtScore = 200;
        /// <summary>
        /// Neither value is read directly: ScoreSpeedFactor and FoodMultiplicator multiply them by
        /// the level factors.
        /// </summary>
        private float bestScoreSpeedFactor = 1f;
        private float foodMultiplicator = 1f;

        [Title("Egg")]
        [SerializeField] private int eggEveryGame = 5;
        //Percentage du meilleur score actuel que le score doit toucher au minimum pour avoir une chance d'obtenir un oeuf
        [SerializeField, Range(0f, 1f)] private float eggScoreMinFactor = 0.1f;
        /// <summary>
        /// Floor for eggScoreMin when eggScoreChance * eggScoreMinFactor rounds lower.
        /// </summary>
        [SerializeField] private int eggScoreMinMin = 5;
        //Percentage du meilleur score actuel que le score doit atteindre pour avoir du 100% de changes d'avoir un oeuf
        [SerializeField, Range(0f, 1f)] private float eggScoreMaxFactor = 1f;
        /// <summary>
        /// Floor for both eggScoreChance and eggScoreMax, so a small best score still needs at
        /// least this effective score for a certain egg.
        /// </summary>
        [SerializeField] private int eggScoreMaxMin = 20;
        /// <summary>
        /// These three are recomputed in StartGame whenever an egg is possible, and EggScoreRange
        /// reads them on each call.
        /// </summary>
        private int eggScoreMin = 5;
        private int eggScoreMax = 20;
        private float eggScoreChance = 20f;
        //Percent de chance d'obtenir un oeuf plus un oeuf est recent dans une partie, ce percent est utilisé dans le calcul operant pour l'oeuf
        private float eggEasyFactor = 1f;

        /// <summary>
        /// CheckBonus and LoadDeathMenu read these fields after a death. The game and time gaps are
        /// measured against LastBonus and LastBonusTime in the user save.
        /// </summary>
        [Title("Bonus")]
        //Temps minimum entre 2 bonus
        [SerializeField] private float bonusEachTimeMin = 1f;
        //Nombre de game minimum entre 2 bonus
        [SerializeField] private int bonusEachGameMin = 4;
        //Nombre de game minimum pour que le premier bonus apparaisse
        [SerializeField] private int bonusMinGame = 4;
        //Nombre de monde minimum unlock pour le premier bonus
        [SerializeField] private int bonusMinWorldUnlocked = 2;
        //Pourcentage de chance de tirer le bonus multicator a
        [SerializeField, Range(0f, 1f)] private float bonusPercentMulti = 0.6f;
        //Monde unloack avec highscore
        private int unlockWithHighscore = -1;

        /// <summary>
        /// GoLevel turns these values into a cumulative food threshold and into speed and food
        /// factors for the current level.
        /// </summary>
        [Title("Level")]
        [SerializeField] private int foodToReachNextLevelInitial = 30;
        [SerializeField] private int foodToReachNextLevelIncrementation = 10;
        [SerializeField] private int maxLevel = 10;
        [SerializeField] private float levelSpeedFactorMin = 1f;
        [SerializeField] private float levelSpeedFactorMax = 3f;
        private float levelSpeedFactor = 1f;
        [SerializeField] private float levelFoodFactorMin = 1f;
        [SerializeField] private float levelFoodFactorMax = 0.75f;
        private float levelFoodFactor = 1f;

        #endregion EXPOSED


        #region HIDDEN
        /// <summary>
        /// Cached in Awake. Every read of the current universe, the universe lists and the last
        /// universe goes through it.
        /// </summary>
        private Core core;

        #region STATE
        //Etat actuel du jeu
        private States state;
        #endregion STATE

        #region SCORE
        //Meilleur score d'une partie au launch
        private int b_bestScore;
        //Le score actuel depasse le meilleur score
        private bool currentlyBestScore = false;
        //Score actuel
        private int score;
        //Nombre de fois que le joueur a mangé
        private int foodAte;
        //Coins au debut de la partie
        private int coinAtStart;
        #endregion SCORE
        #region STUFF
        //Temps de la partie 
        private float time;
        //Test oeuf si oui ou non apres le start
        private bool egg = false;
        //Double la coin gagné dans la vie
        private bool bonusMultiplicator = false;
        #endregion STUFF
        #endregion HIDDEN
        #endregion VARIABLES



        #region PUBLIC
        public States State { get { return state; } }
        public int PlayerSizeStart { get { return playerSizeStart; } }
        public float RotationControlInertie { get { return rotationControlInertie; } }
        public float PathMagnitudeSave { get { return pathMagnitudeSave; } }
        public int Score { get { return score; } }
        public int FoodAte { get { return foodAte; } }
        public float ControlHoldMinToStartPlay { get { return controlHoldMinToStartPlay; } }

        /// <summary>
        /// Product of the best-score and level speed factors; for example, 1.1 × 2 at level 5 of 10
        /// gives 2.2.
        /// </summary>
        public float ScoreSpeedFactor { get { return bestScoreSpeedFactor * levelSpeedFactor; } }
        /// <summary>
        /// Product of the best-score and level food factors; for example, 0.3 × 0.875 at level 5
        /// gives 0.2625.
        /// </summary>
        public float FoodMultiplicator { get { return foodMultiplicator * levelFoodFactor; } }


        /// <summary>
        /// Set by StartGame when at least one game has been played and the universe's best score is
        /// above 1; otherwise false.
        /// </summary>
        public bool Egg { get { return egg; } }
        /// <summary>
        /// Each read rolls a new random number, so two reads can disagree. The effective score
        /// (score × eggEasyFactor) must reach eggScoreMin; then the roll's upper bound falls from
        /// eggScoreChance to 0 as the effective score goes from eggScoreMin to eggScoreMax. The
        /// roll passes below 1. Example: best 50 gives chance 50, min 5, max 50; at score 20 the
        /// bound is about 33.3, roughly a 3% chance, and from 50 upward the bound is 0, which
        /// passes.
        /// </summary>
        public bool EggScoreRange { get { return score * eggEasyFactor >= eggScoreMin && UnityEngine.Random.Range(0f, Mathf.Lerp(eggScoreChance, 0f, (score * eggEasyFactor - eggScoreMin) / (eggScoreMax - eggScoreMin))) < 1; } }
        public bool BonusMultiplicator { get { return bonusMultiplicator; } }
        /// <summary>
        /// Once set, SaveEndGame credits twice the score as coins and analytics reports the flag;
        /// ResetGameVariables clears it.
        /// </summary>
        public void SetBonusMultiplicator()
        {
            bonusMultiplicator = true;
        }
        /// <summary>
        /// Stays -1 until SaveEndGame stores the result of CheckUnlockHighscore. LoadDeathMenu and
        /// ResetGameGoHome give it priority over a coin unlock.
        /// </summary>
        public int UnlockWithHighscore { get { return unlockWithHighscore; } }

        public int Level { get { return level; } }
        /// <summary>
        /// Returns true when this call raised the level, and advances by at most one level per
        /// call. foodAte is never reset on level-up, so it is compared with the cumulative
        /// threshold from GoLevel.
        /// </summary>
        public bool CheckLevel()
        {
            #region Notification
            // Runs before the level-up check, so at the threshold the notice is still shown, with
            // 0 or a negative count; with threshold 30, foodAte 25 shows 5.
            if (level < maxLevel && foodAte >= foodToReachNextLevel - 5)
            {
                Menus.Score.SpeedUpShow(foodToReachNextLevel - foodAte);
            }
            #endregion Notification
			
            if (level < maxLevel && foodAte >= foodToReachNextLevel)
            {
                GoLevel(level + 1);
                // Uses the new level, so reaching level 1 adds 10 points and reaching level 2 adds
                // 20.
                score += level * 10;
                Menus.Score.SpeedUpReach();
                SmartCameraShake.Play(shakeReborn);
                LevelUpParticle.Play();
                //Reset size
                Player.Instance.SetSize(playerSizeStart);
                return true;
            }
            return false;
        }
        #endregion PUBLIC



        #region EFFECTS
        #region Shake
        [Title("Shake")]
        [SerializeField]
        private Shake shakeDeath;
        [SerializeField]
        private Shake shakeReborn;
        [SerializeField]
        private Shake shakeHighscore;
        #endregion Shake
        public void PlayHighscoreShake(float _after)
        {
            SmartCameraShake.Play(shakeHighscore);
        }

        #region Level

        /// <summary>
        /// A cumulative foodAte total, not a per-level count; only GoLevel recomputes it.
        /// </summary>
        private int foodToReachNextLevel = 0;

        private int level = 0;
        /// <summary>
        /// Level 0 needs 1×30 + 0 = 30 food in total, level 1 needs 2×30 + 1×10 = 70, and level 2
        /// needs 3×30 + 3×10 = 120. The speed and food factors lerp over level/maxLevel: level 5 of
        /// 10 gives speed 2 and food 0.875 with the defaults.
        /// </summary>
        private void GoLevel(int _value)
        {
            level = _value;

            foodToReachNextLevel = (level + 1) * foodToReachNextLevelInitial + AdditionFactorial(level) * foodToReachNextLevelIncrementation;

            float factorLevel = (float)level / (float)maxLevel;
            levelSpeedFactor = Mathf.Lerp(levelSpeedFactorMin, levelSpeedFactorMax, factorLevel);

			levelFoodFactor = Mathf.Lerp(levelFoodFactorMin, levelFoodFactorMax, factorLevel);
        }
        /// <summary>
        /// Sum 1 + 2 + ... + i, so 4 gives 10 and 0 gives 0.
        /// </summary>
        static private int AdditionFactorial(int i)
        {
            return (i * (i + 1)) / 2;
        }
        #endregion Level
        #endregion EFFECTS


        #region GENERAL BEHAVIOR
        /// <summary>
        /// Runs the base singleton Awake before caching Core.Instance. IdleGame, StartGame and the
        /// save and unlock code all read the core through this field.
        /// </summary>
        public void Awake()
        {
            base.Awake();
            core = Core.Instance;
        }

        #region UPDATE
        /// <summary>
        /// Only Run does work: time grows by deltaTime and is later added to PlayingTime and sent
        /// to analytics by SaveEndGame. Time spent in pause, loading or death is not counted.
        /// </summary>
        public void Update()
        {
            #region STATE
            switch (state)
            {
                case States.Awake:
                    {

                    }
                    break;

                case States.OnStart:
                    {

                    }
                    break;

                case States.Run:
                    {
                        time += Time.deltaTime;
                    }
                    break;

                case States.OnPause:
                    {

                    }
                    break;

                case States.AutoPause:
                    {

                    }
                    break;

                case States.OnDeath:
                    {

                    }
                    break;

                case States.OnRewind:
                    {

                    }
                    break;
            }
            #endregion STATE
        }
        #endregion UPDATE

        /// <summary>
        /// Losing focus during OnStart, Run or OnResume forces AutoPause and unloads the Game,
        /// Score and PauseCounter menus; regaining focus in AutoPause calls ResumeGame. Focus
        /// changes in any other state, such as OnDeath or OnRewind, do nothing here.
        /// </summary>
        public void OnApplicationFocus(bool _focus)
        {
            if (OnStateOnStart || OnStateRun || OnStateOnResume)
            {
                if (!_focus)
                {
                    // An earlier ResumeGame queue has a later step that sets Run; it is discarded
                    // here so that step cannot override AutoPause.
                    if (stackResumeGame != null)
                    {
                        stackResumeGame.Destroy(stackResumeGame);
                    }

                    state = States.AutoPause;
                    Ambient.GamePause();
                    if (MenuManagers.Menu<Menus.Game>.IsLoaded)
                    {
                        MenuManagers.Menu<Menus.Game>.Unloader.Start();
                    }
                    if (MenuManagers.Menu<Menus.Score>.IsLoaded)
                    {
                        MenuManagers.Menu<Menus.Score>.Unloader.Start();
                    }
                    if (MenuManagers.Menu<PauseCounter>.IsLoaded)
                    {
                        MenuManagers.Menu<PauseCounter>.Unloader.Start();
                    }
                }
            }
            else if (OnStateAutoPause && _focus)
            {
                ResumeGame();
            }
        }


        #region STATE
        public bool OnStateAwake { get { return state == States.Awake; } }
        public bool OnStateIdle { get { return state == States.Idle; } }
        public bool OnStateOnStart { get { return state == States.OnStart; } }
        public bool OnStateOnResume { get { return state == States.OnResume; } }
        public bool OnStateRun { get { return state == States.Run; } }
        public bool OnStateOnPause { get { return state == States.OnPause; } }
        public bool OnStatePause { get { return state == States.Pause; } }
        public bool OnStateAutoPause { get { return state == States.AutoPause; } }
        public bool OnStateOnDeath { get { return state == States.OnDeath; } }
        public bool OnStateDeath { get { return state == States.Death; } }
        public bool OnStateOnRewind { get { return state == States.OnRewind; } }
        #endregion STATE
        #endregion GENERAL BEHAVIOR




        #region GENERAL FUNCTION
        /// <summary>
        /// Order matters: the factors and level 0 must be set before StartGame begins play.
        /// b_bestScore is a snapshot at launch, and a best of 0 or less marks the run as already
        /// best, so EatFood reports no new best in a universe's first scored game.
        /// </summary>
        public void IdleGame()
        {
            state = States.Idle;

            UpdateBestScoreFactors();
            GoLevel(0);

            b_bestScore = Saves.Manager.SaveUniverse.GetUniverseSave(core.CurrentUniverse.UniversData.ID).BestScore;
            if (b_bestScore <= 0)
            {
                currentlyBestScore = true;
            }

            Confetti.SetColors(core.CurrentUniverse.UniversData.ConfettiColorPrimary, core.CurrentUniverse.UniversData.ConfettiColorSecondary);
            LevelUpParticle.SetColors(core.CurrentUniverse.UniversData.LevelUpColorPrimary, core.CurrentUniverse.UniversData.LevelUpColorSecondary);

            // Snaps the camera to game mode with no transition; StartGame then eases into the same
            // mode over 0.5.
            Cameras.Manager.Set(Player.Instance, core.CurrentUniverse);
            Cameras.Manager.GoToMode(Cameras.Manager.Modes.Game, 0f);

            Foods.Manager.GenerateFoodAtStart();

            StartGame();
        }

        /// <summary>
        /// The rewarded ad is loaded even with NoAds, because DeathGame and LoadDeathMenu check
        /// RewardedLoaded for the rewind and bonus offers. coinAtStart is the baseline that
        /// UnlockWithCoin and the wallet animation use.
        /// </summary>
        public void StartGame()
        {
            state = States.OnStart;

            if (!Saves.Manager.SaveUser.NoAds)
            {
                Mopubs.Manager.LoadInterstitial();
            }
            Mopubs.Manager.LoadRewarded();

            coinAtStart = Saves.Manager.SaveUser.Coin;

            Player.Instance.GameStart();
            Ambient.GameStart();

            Cameras.Manager.GoToMode(Cameras.Manager.Modes.Game, 0.5f);

            // Created here but filled below and started at the end, after the egg setup and the
            // sleep setting.
            TaskQueue queue = new TaskQueue();

            #region Analytics
            Analytics.Manager.EventLevelStart(core.CurrentUniverse.UniversData.name);
            Performance.StartAverageFpsGame();
            #endregion Analytics

            #region Egg
            // Example: NumberGame 10 and LastEgg 6 give 4 games since the last egg, so
            // eggEasyFactor is 10 and every point counts as 10 toward the egg thresholds.
            int numberGame = Saves.Manager.SaveUser.NumberGame;
            int lastEggNumberGame = Saves.Manager.SaveUser.LastEgg;
            int bestScore = Saves.Manager.SaveUniverse.GetUniverseSave(core.CurrentUniverse.UniversData.ID).BestScore;
            if (numberGame > 0 && bestScore > 1)
            {
                egg = true;

                // The chance bound is the best score with a floor of eggScoreMaxMin; the min and
                // max thresholds are fractions of it with their own floors. Best 100 gives chance
                // 100, min 10 and max 100.
                eggScoreChance = Mathf.Max(eggScoreMaxMin, bestScore);
                eggScoreMin = Mathf.Max(Mathf.RoundToInt(eggScoreChance * eggScoreMinFactor), eggScoreMinMin);
                eggScoreMax = Mathf.Max(Mathf.RoundToInt(eggScoreChance * eggScoreMaxFactor), eggScoreMaxMin);

                // Games since the last egg map to a factor: more than 3 gives 10, 3 gives 5, 2
                // gives 1, 1 gives 0.25, and 0 or fewer gives 0.1.
                int numberSinceLastEgg = numberGame - lastEggNumberGame;
                if (numberSinceLastEgg > 3)
                {
                    eggEasyFactor = 10;
                }
                else
                if (numberSinceLastEgg > 2)
                {
                    eggEasyFactor = 5;
                }
                else
                if (numberSinceLastEgg > 1)
                {
                    eggEasyFactor = 1;
                }
                else
                if (numberSinceLastEgg > 0)
                {
                    eggEasyFactor = 0.25f;
                }
                else
                {
                    eggEasyFactor = 0.1f;
                }
            }
            else
            {
                egg = false;
            }
            #endregion Egg
			
            // When Score is already loaded, it switches to game mode at once and only the Game
            // menu load is awaited. Otherwise the Score load is awaited too.
            queue.AddTaskCondition((_task) =>
            {
                if (Menus.Score.IsLoaded)
                {
                    Menus.Score.GoToModeGame();
                }
                else
                {
                    Menus.Score.Loader.AtInit(() =>
                    {
                        Menus.Score.GoToModeGame();
                    }).AtEnd(_task.Condition()).Start();
                }

                MenuManagers.Menu<Menus.Game>.Loader.AtEnd(_task.Condition()).Start();
            });

            // Keeps the screen awake during play; LoadEggOrRatingMenu returns it to the system
            // setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Run starts only after the menus have loaded. Until then the state stays OnStart and
            // no play time is counted.
            queue.Ended += delegate ()
            {
                state = States.Run;
            };

            queue.Start();
        }

        /// <summary>
        /// Kept as a field so OnApplicationFocus can discard a resume in progress.
        /// </summary>
        private TaskQueue stackResumeGame;
        private TaskQueue stackRewindGame;
        /// <summary>
        /// Steps run in order: load PauseCounter, start its unload and continue, set Run, then load
        /// the Game and Score menus. The callback fires after those loads, so play resumes before
        /// the menus have finished loading.
        /// </summary>
        public void ResumeGame(System.Action _callback = null)
        {
            state = States.OnResume;

            Ambient.GameResume();

            stackResumeGame = new TaskQueue();

            Cameras.Manager.GoToMode(Cameras.Manager.Modes.Game, 1f);

            stackResumeGame.AddTaskCondition((_task) =>
            {
                MenuManagers.Menu<PauseCounter>.Loader.AtEnd(() =>
                    {
                        MenuManagers.Menu<PauseCounter>.Unloader.Start();
                        _task.CheckCondition();
                    }).Start();
            });

            stackResumeGame.AddTask(() =>
            {
                state = States.Run;
            });

            stackResumeGame.AddTaskCondition((_task) =>
            {
                MenuManagers.Menu<Menus.Game>.Loader.AtEnd(_task.Condition()).Start();

                Menus.Score.Loader.AtInit(() =>
                {
                    Menus.Score.GoToModeGame();
                }).AtEnd(_task.Condition()).Start();
                
                _task.CheckCondition();
            });

            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            stackResumeGame.Ended += () =>
            {
                _callback?.Invoke();
            };

            stackResumeGame.Start();
        }

        /// <summary>
        /// Clicks stay disabled until LoadRewindMenu or LoadEggOrRatingMenu ends. A rewind is
        /// offered only if it is unused this session, the score is positive, a game has already
        /// been played and a rewarded ad is ready. On that path, saving is deferred to
        /// NotRewindGame, so a rewound run is saved once.
        /// </summary>
        public void DeathGame()
        {
            state = States.OnDeath;

            Ambient.GameDeath();

            EventSystemManager.DisableClick();

            //Vibration
            if (Saves.Manager.SaveSetting.VibratorEnabled)
            {
                Vibrator.Vibrate(new long[] { 0, 40, 10, 80, 20, 40, 40, 20, }, -1);
            }
            SmartCameraShake.Play(shakeDeath);

            Cameras.Manager.GoToMode(Cameras.Manager.Modes.Death, 1f);

            Menus.Score.GoToModeDeath();

            if (rewindAvailable && score > 0 && Saves.Manager.SaveUser.NumberGame > 0 && Mopubs.Manager.RewardedLoaded)
            {
                LoadRewindMenu();
            }
            else
            {
                SaveEndGame();
                LoadEggOrRatingMenu();
            }
        }
        /// <summary>
        /// Saves right away, then unloads the Rewind menu, then runs the egg, rating or death flow,
        /// passing the callback through.
        /// </summary>
        public void NotRewindGame(System.Action _callback = null)
        {
            TaskQueue queue = new TaskQueue();

            SaveEndGame();

            queue.AddTaskCondition((_task) =>
            {
                MenuManagers.Menu<Menus.Rewind>.Unloader.AtEnd(_task.Condition()).Start();
            });

            queue.Ended += () =>
            {
                LoadEggOrRatingMenu(_callback);
            };

            queue.Start();
        }
        /// <summary>
        /// Called after SaveEndGame, so the best score and NumberGame already include this game.
        /// The rating test passes when the score is at least the saved best and NumberGame ≥ 8 ×
        /// (asks + 1)²: 8 games for the first ask, 32 for the second and 72 for the third.
        /// </summary>
        private void LoadEggOrRatingMenu(System.Action _callback = null)
        {
            state = States.Death;

            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            EventSystemManager.DisableClick();

            // The OpenEgg and RatingApp loads are not tied to the task, so the queue can end and
            // re-enable clicks before they appear; only LoadDeathMenu's callback is awaited.
            TaskQueue queue = new TaskQueue();

            queue.AddTaskCondition((_task) =>
            {
                if (MenuManagers.Menu<Menus.Game>.IsLoaded)
                {
                    MenuManagers.Menu<Menus.Game>.Unloader.AtEnd(_task.Condition()).Start();
                }

                if (!MenuManagers.Menu<DeathBackground>.IsLoaded)
                {
                    MenuManagers.Menu<DeathBackground>.Loader.AtEnd(_task.Condition()).Start();
                }

                //Egg eated ?
                if (Player.Instance.EggEated)
                {
                    //Open Egg
                    MenuManagers.Menu<OpenEgg>.Loader.Start();
                }
                else if (!Saves.Manager.SaveUser.AppRated && Saves.Manager.SaveUniverse.GetUniverseSave(core.CurrentUniverse.UniversData.ID).BestScore <= score 
                    && Saves.Manager.SaveUser.NumberGame >= 8f * Mathf.Pow(Saves.Manager.SaveUser.AskToRateApp + 1, 2))
                {
                    Saves.Manager.SaveUser.IncrementAskToRateApp();
                    MenuManagers.Menu<RatingApp>.Loader.Start();
                }
                else
                {
                    //Load Death menu
                    LoadDeathMenu(_task.Condition());
                }

                _task.CheckCondition();
            });

            queue.Ended += () =>
            {
                _callback?.Invoke();

                EventSystemManager.EnableClick();
            };

            queue.Start();
        }

        /// <summary>
        /// Waits 0.25 and shows an interstitial unless NoAds is set, then shows the death menu plus
        /// at most one extra offer. A highscore unlock wins over a coin unlock: highscore 3 and
        /// coin 5 give 3.
        /// </summary>
        public void LoadDeathMenu(System.Action _callback)
        {
            TaskQueue queue = new TaskQueue();

            //Load an interstial depending on NoAds option
            if (!Saves.Manager.SaveUser.NoAds)
            {
                queue.AddWait(0.25f);

                queue.AddTaskCondition((_task) =>
                {
                    Mopubs.Manager.ShowInterstitial(_task.Condition());
                });
            }

            int unlockWithCoin = UnlockWithCoin(coinAtStart, Saves.Manager.SaveUser.Coin);
            int unlockedLevel = -1;
            if (unlockWithHighscore >= 0 || unlockWithCoin >= 0)
            {
                unlockedLevel = unlockWithHighscore >= 0 ? unlockWithHighscore : unlockWithCoin;
            }

            queue.AddTaskCondition((_task) =>
            {
                //Load Death score
                if (!MenuManagers.Menu<Death>.IsLoaded)
                {
                    MenuManagers.Menu<Menus.Death>.Loader.AtInit(() =>
                    {
                        if (unlockedLevel >= 0)
                        {
                            Menus.Death.GoToModeTapToDiscover();
                        }
                    }).AtEnd(_task.Condition()).Start();
                }

                // Unloads the rating prompt when this runs after it.
                if (MenuManagers.Menu<RatingApp>.IsLoaded)
                {
                    MenuManagers.Menu<RatingApp>.Unloader.AtEnd(_task.Condition()).Start();
                }

                //Load unlock notification
                if (unlockedLevel >= 0)
                {
                    // unlockedLevel is a position in UniverseList.List, as returned by
                    // CheckUnlockHighscore or UniverseNumberOnList.
                    Universes.Data b_univers = core.UniverseList.List[unlockedLevel];
                    if (b_univers != null)
                    {
                        MenuManagers.Menu<BonusUniverseUnlocked>.Loader.AtInit(() =>
                        {
                            BonusUniverseUnlocked.Initialize(b_univers);
                        }).Start();
                    }
                }

                else if (Mopubs.Manager.RewardedLoaded && CheckBonus())
                {
                    // Records the bonus before showing it, so CheckBonus counts from this game.
                    // Gold is shown when fewer than bonusMinWorldUnlocked worlds are unlocked or
                    // when the roll exceeds bonusPercentMulti, which is 40% of the time with the
                    // default 0.6.
                    Saves.Manager.SaveUser.SetLastBonus();

                    if (core.UniverseList.ListUnlocked.Count < bonusMinWorldUnlocked || UnityEngine.Random.value > bonusPercentMulti)
                    {
                        //Show bonus Currency
                        MenuManagers.Menu<BonusGold>.Loader.Start();
                    }
                    else
                    {
                        //Show bonus Multiplicator
                        List<Universes.Data> b_list = new List<Universes.Data>(core.UniverseList.ListUnlocked);
                        // The multiplier bonus names an unlocked universe other than the last one
                        // played.
                        b_list.Remove(core.LastUniverseData);
                        Universes.Data b_univers = b_list.RandomItem();

                        if (b_univers != null)
                        {
                            MenuManagers.Menu<Menus.BonusMultiplicator>.Loader.AtInit(() =>
                            {
                                Menus.BonusMultiplicator.Initialize(b_univers);
                            }).Start();
                        }
                    }
                }

                else
                {
                    Menus.Score.NoBonus();
                }

                _task.CheckCondition();
            });

            queue.Ended += () =>
            {
                // NumberGame was already incremented, so this prompts sign-in after the first
                // finished game.
                if (Saves.Manager.SaveUser.NumberGame <= 1)
                {
                    Saves.Manager.SaveUser.IncrementAskToConnect();
                    Socials.Manager.SignIn(true, false, null);
                }
                _callback?.Invoke();
            };

            queue.Start();
        }

        /// <summary>
        /// Example with the defaults: NumberGame 10 and LastBonus 6 pass the game gap of 4, and
        /// PlayingTime must also exceed LastBonusTime by bonusEachTimeMin, in the units of time.
        /// </summary>
        public bool CheckBonus()
        {
            return Saves.Manager.SaveUser.NumberGame >= bonusMinGame
                && Saves.Manager.SaveUser.NumberGame - Saves.Manager.SaveUser.LastBonus >= bonusEachGameMin
                && Saves.Manager.SaveUser.PlayingTime - Saves.Manager.SaveUser.LastBonusTime >= bonusEachTimeMin;
        }

        /// <summary>
        /// Unloads the Game menu if shown, waits 0.5, loads the Rewind menu, then re-enables the
        /// clicks that DeathGame disabled.
        /// </summary>
        private void LoadRewindMenu()
        {
            TaskQueue queue = new TaskQueue();

            queue.AddTaskCondition((_task) =>
            {
                if (Menus.Game.IsLoaded)
                {
                    MenuManagers.Menu<Menus.Game>.Unloader.AtEnd(_task.Condition()).Start();
                }
                _task.CheckCondition();
            });

            queue.AddWait(0.5f);

            queue.AddTaskCondition((_task) =>
            {
                MenuManagers.Menu<Menus.Rewind>.Loader.AtEnd(_task.Condition()).Start();
            });

            queue.Ended += () =>
            {
                EventSystemManager.EnableClick();
            };

            queue.Start();
        }
        /// <summary>
        /// Usable once per session. Score, foodAte and time are kept, so the run continues where it
        /// left off. Steps: swap the Rewind menu for the Game menu, rewind the player over 1 with
        /// the visual, show the PauseCounter, then re-enable clicks and set Run.
        /// </summary>
        public void RewindGame(System.Action _callback = null)
        {
            state = States.OnRewind;

            rewindAvailable = false;

            stackRewindGame = new TaskQueue();

            Player player = Player.Instance;

            Cameras.Manager.GoToMode(Cameras.Manager.Modes.Game, 1f);
            Cores.Cameras.Rewind.StartAudio();
            Menus.Score.GoToModeRewind();

            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            stackRewindGame.AddTaskCondition((_task) =>
            {
                MenuManagers.Menu<Menus.Rewind>.Unloader.AtEnd(_task.Condition()).Start();

                MenuManagers.Menu<Menus.Game>.Loader.AtEnd(_task.Condition(() =>
                {
                    Menus.Game.CheckPowerAfterRewind();
                })).Start();
            });

            stackRewindGame.AddTaskCondition((_task) =>
            {
                player.GameRewind(1f, _task.Condition());

                Cores.Cameras.Rewind.StartVisual(1f);

                Ambient.GameResume();
            });

            stackRewindGame.AddTaskCondition((_task) =>
            {
                MenuManagers.Menu<PauseCounter>.Loader.AtEnd(() =>
                {
                    MenuManagers.Menu<PauseCounter>.Unloader.Start();
                    _task.CheckCondition();
                }).Start();
            });

            stackRewindGame.Ended += () =>
            {
                EventSystemManager.EnableClick();

                state = States.Run;
                _callback?.Invoke();
            };

            stackRewindGame.Start();
        }

        /// <summary>
        /// The universe save is written before CheckUnlockHighscore, and NumberGame is incremented
        /// before the rating, sign-in and cloud checks. Coins equal the score, doubled with the
        /// multiplier. The cloud save runs on a highscore unlock or when NumberGame is a multiple
        /// of 5, as at game 10.
        /// </summary>
        private void SaveEndGame()
        {
            #region Save
            var universeSave = Saves.Manager.SaveUniverse.GetUniverseSave(core.CurrentUniverse.UniversData.ID);
            if (universeSave.BestScore < score)
            {
                universeSave.SetBestScore(score);
            }
            universeSave.SetFoodAte(universeSave.FoodAte + foodAte);
            Saves.Manager.SaveUniverse.Save();

            unlockWithHighscore = core.UniverseList.CheckUnlockHighscore();

            Saves.Manager.SaveUser.IncrementCoin(score * (bonusMultiplicator ? 2 : 1));
            Saves.Manager.SaveUser.IncrementNumberGame();

            if (Player.Instance.EggEated)
            {
                Saves.Manager.SaveUser.SetLastEgg();
            }

            Saves.Manager.SaveUser.IncrementPlayingTime(time);

            Socials.Manager.ReportScore(core.CurrentUniverse.UniversData.Leaderboard, score);
            // Progress is the universe's total food over AchievementNumberFood times 100, plus
            // this game's food.
            Socials.Manager.ReportAchievement(core.CurrentUniverse.UniversData.Achievement, universeSave.FoodAte / Datas.Data.AchievementNumberFood * 100f, foodAte);

            if (unlockWithHighscore > -1 || Saves.Manager.SaveUser.NumberGame % 5 == 0)
            {
                Socials.Manager.SaveToCloud();
            }

            Saves.Manager.SaveUser.Save();
            #endregion Save

            #region Analytics
            Analytics.Manager.EventLevelEnd(core.CurrentUniverse.UniversData.name, score);
            Analytics.Manager.EventGameOver(score, Player.Instance.EggEatedCoin, Mathf.RoundToInt(time), core.CurrentUniverse.UniversData.name, !rewindAvailable, bonusMultiplicator, 0);
            #endregion Analytics
        }

        /// <summary>
        /// A loading background covers the teardown: post-death menus unload without animation, the
        /// player and universe reset, and the session is cleared. The last universe then reloads
        /// and IdleGame starts the next game. The Score menu is kept and set to replay mode.
        /// </summary>
        public void ResetGameReplay(System.Action _callback = null)
        {
            TaskQueue queue = new TaskQueue();

            Ambient.GameStop(0.1f);

            queue.AddTaskCondition((_task) =>
            {
                MenuManagers.Menu<LoadingBackground>.Loader.AtEnd(_task.Condition()).Start();
            });

            queue.AddTaskCondition((_task) =>
            {
                if (MenuManagers.Menu<Death>.IsLoaded)
                {
                    MenuManagers.Menu<Menus.Death>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }
                if (MenuManagers.Menu<DeathBackground>.IsLoaded)
                {
                    MenuManagers.Menu<DeathBackground>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }
                if (MenuManagers.Menu<OpenEgg>.IsLoaded)
                {
                    MenuManagers.Menu<OpenEgg>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }
                if (MenuManagers.Menu<Menus.BonusMultiplicator>.IsLoaded)
                {
                    MenuManagers.Menu<Menus.BonusMultiplicator>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }
                if (MenuManagers.Menu<BonusGold>.IsLoaded)
                {
                    MenuManagers.Menu<BonusGold>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }
                if (MenuManagers.Menu<BonusUniverseUnlocked>.IsLoaded)
                {
                    MenuManagers.Menu<BonusUniverseUnlocked>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }
                if (MenuManagers.Menu<RatingApp>.IsLoaded)
                {
                    MenuManagers.Menu<RatingApp>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }

                Player.Instance.GameReset();
                core.UnloadCurrentUniverse(_task.Condition());
                // Runs before IdleGame so the next game starts with zero score, a fresh
                // coinAtStart, rewind available and level 0.
                ResetGameVariables();

                Menus.Score.GoToModeReplay();
                Cameras.Manager.GoToMode(Cameras.Manager.Modes.Game, 0f);
            });

            queue.AddTaskCondition((_task) =>
            {
                core.LoadUniverseDefault(core.LastUniverseData, _task.Condition(), true);
            });

            queue.AddTask(() =>
            {
                Game.Instance.IdleGame();
            });

            queue.Ended += () =>
            {
                Cameras.Manager.GoToMode(Cameras.Manager.Modes.Game, 0f);

                MenuManagers.Menu<LoadingBackground>.Unloader.Start();

                _callback?.Invoke();
            };

            queue.Start();
        }

        /// <summary>
        /// Tears down like ResetGameReplay but also unloads Score, loads Switch and the Wallet, and
        /// highlights any unlocked universe. The wallet opens at coinAtStart and animates to the
        /// current coins once loaded.
        /// </summary>
        public void ResetGameGoHome(System.Action _callback = null)
        {
            TaskQueue queue = new TaskQueue();

            Ambient.GameStop(0.1f);

            queue.AddTaskCondition((_task) =>
            {
                MenuManagers.Menu<LoadingBackground>.Loader.AtEnd(_task.Condition()).Start();
            });

            queue.AddTaskCondition((_task) =>
            {
                if (MenuManagers.Menu<Menus.Score>.IsLoaded)
                {
                    MenuManagers.Menu<Menus.Score>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }
                if (MenuManagers.Menu<Death>.IsLoaded)
                {
                    MenuManagers.Menu<Menus.Death>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }
                if (MenuManagers.Menu<DeathBackground>.IsLoaded)
                {
                    MenuManagers.Menu<DeathBackground>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }
                if (MenuManagers.Menu<OpenEgg>.IsLoaded)
                {
                    MenuManagers.Menu<OpenEgg>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }
                if (MenuManagers.Menu<Menus.BonusMultiplicator>.IsLoaded)
                {
                    MenuManagers.Menu<Menus.BonusMultiplicator>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }
                if (MenuManagers.Menu<BonusGold>.IsLoaded)
                {
                    MenuManagers.Menu<BonusGold>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }
                if (MenuManagers.Menu<BonusUniverseUnlocked>.IsLoaded)
                {
                    MenuManagers.Menu<BonusUniverseUnlocked>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }
                if (MenuManagers.Menu<RatingApp>.IsLoaded)
                {
                    MenuManagers.Menu<RatingApp>.Unloader.NoAnimation().AtEnd(_task.Condition()).Start();
                }

                Player.Instance.GameReset();
                core.UnloadCurrentUniverse(_task.Condition());

                Cameras.Manager.GoToMode(Cameras.Manager.Modes.Game, 0f);

                MenuManagers.Menu<Switch>.Loader.AtEnd(_task.Condition()).Start();

                Wallet.Loader
                    .AtInit(() =>
                    {
                        Wallet.SetCoin(coinAtStart, false);
                    })
                    .AtEnd(_task.Condition(() =>
                    {
                        Wallet.SetCoin(Saves.Manager.SaveUser.Coin, true);
                    })).Start();
            });

            // Computed when the call is made, from the coins before reset. ResetGameVariables
            // waits for queue end because the wallet and selection tasks still read coinAtStart
            // and unlockWithHighscore.
            int unlockWithCoin = UnlockWithCoin(coinAtStart, Saves.Manager.SaveUser.Coin);
            if (unlockWithHighscore >= 0 || unlockWithCoin >= 0)
            {
                queue.AddWait(0.1f);
                queue.AddTask(() =>
                {
                    Switch.SelectItem(unlockWithHighscore >= 0 ? unlockWithHighscore : unlockWithCoin);
                    Switch.GlowButtonPlay();
                });
                queue.AddWait(0.1f);
            }

            queue.Ended += () =>
            {
                MenuManagers.Menu<LoadingBackground>.Unloader.Start();

                ResetGameVariables();

                _callback?.Invoke();
            };

            queue.Start();
        }

        /// <summary>
        /// coinAtStart becomes the current coins, so the next coin-unlock check only counts coins
        /// earned after this point.
        /// </summary>
        private void ResetGameVariables()
        {
            coinAtStart = Saves.Manager.SaveUser.Coin;
            score = 0;
            foodAte = 0;
            currentlyBestScore = false;
            b_bestScore = 0;
            time = 0f;
            rewindAvailable = true;
            egg = false;
            bonusMultiplicator = false;
            unlockWithHighscore = -1;
            GoLevel(0);
        }

        /// <summary>
        /// Returns the list position of a coin-priced locked universe that became affordable, or
        /// -1. Only the first coin-typed match is examined, because every branch breaks on it.
        /// Example with NumberGame above 2: start 80, end 130, prices 50, 100, 200 in list order
        /// skip 50 and return 100's position unless it lies before the last universe played. At
        /// NumberGame 2 the start bound is ignored; at 1 or less, the result is -1.
        /// </summary>
        public int UnlockWithCoin(int _coinStart, int _coinEnd)
        {
            int unlockedLevel = -1;

            int numberGame = Saves.Manager.SaveUser.NumberGame;

            if (numberGame > 2)
            {
                foreach (var item in core.UniverseList.ListLocked)
                {
                    if (item.UnlockType == Universes.Data.UnlockTypes.Coin && item.CoinToUnlock >= _coinStart)
                    {
                        if (item.CoinToUnlock > _coinEnd)
                        {
                            break;
                        }

                        if (core.UniverseList.UniverseNumberOnList(item) < core.LastUniverseNumberOnList)
                        {
                            break;
                        }

                        unlockedLevel = core.UniverseList.UniverseNumberOnList(item);
                        break;
                    }
                }
            }
            else
            if (numberGame == 2)
            {
                foreach (var item in core.UniverseList.ListLocked)
                {
                    if (item.UnlockType == Universes.Data.UnlockTypes.Coin)
                    {
                        if (item.CoinToUnlock > _coinEnd)
                        {
                            break;
                        }

                        unlockedLevel = core.UniverseList.UniverseNumberOnList(item);
                        break;
                    }
                }
            }

            return unlockedLevel;
        }
        #endregion GENERAL FUNCTION


        #region SCORE FUNCTION
        /// <summary>
        /// Returns true only on the first meal that lifts the score above b_bestScore this session;
        /// best 40 and score 38 plus 5 gives 43 and true, and later calls return false. FPS is
        /// sampled every third meal.
        /// </summary>
        public bool EatFood(int _value)
        {
            ++foodAte;

            score += _value;

            if (foodAte % 3 == 0)
            {
                Performance.AddAverageFpsGame();
            }

            if (!currentlyBestScore && score > b_bestScore)
            {
                currentlyBestScore = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the saved best at IdleGame time, so a record set this game changes the factors
        /// only from the next game.
        /// </summary>
        private void UpdateBestScoreFactors()
        {
            float factor = Mathf.Clamp01((float)Saves.Manager.SaveUniverse.GetUniverseSave(core.CurrentUniverse.UniversData.ID).BestScore / (float)factorMaxAtScore);

            bestScoreSpeedFactor = Mathf.Lerp(bestSpeedMin, bestSpeedMax, factor);

            foodMultiplicator = Mathf.Lerp(foodMultiMin, foodMultiMax, factor);
        }
        #endregion SCORE FUNCTION

        /// <summary>
        /// The unlocked count over 23 sets the range, from 10..30 at none to 50..500 at 23 or more,
        /// since Lerp clamps. Values below 100 round to the nearest 10 and others to the nearest
        /// 25: 23 gives 20 and 137 gives 125.
        /// </summary>
        public static int EggEatedCoin()
        {
            float percent = Core.Instance.UniverseList.ListUnlocked.Count / 23f;
            
            float min = Mathf.Lerp(10f, 50f, percent), max = Mathf.Lerp(30f, 500f, percent);

            float value = UnityEngine.Random.Range(min, max);

            if (value < 100)
            {
                value = Mathf.Round(value / 10) * 10;
            }
            else
            {
                value = Mathf.Round(value / 25) * 25;
            }

            return (int)value;
        }
    }
}
