/*
 * Core is a singleton that tracks the app's coarse state (Awake, Load, Menu, Ready, Game) and the
 * loaded universe, and runs the startup sequence. Start sets up the universe list, cloud login,
 * quality and frame rate, then queues steps in order. When no game has been recorded, it loads the
 * tutorial universe, then idles the game and opens the score menu. Otherwise it loads and then
 * unloads the graphics-detection universe, opens the wallet and switch menus, and then opens
 * banner ads unless ads are turned off. LoadUniverse never sets currentUniverse itself; that field
 * changes only through UniverseLoaded and UniverseUnloaded.
 */
using Cores.Saves;
using static Cores.Settings.Device;
using Menus;
using SmartUnity;
using SmartUnity.MenuManagers;
using SmartUnity.Tasks;
using UnityEngine;
using Universes;
using Data = Universes.Data;
using Universe = Universes.Universe;

namespace Cores
{
    [DEPRECATEDSingleton(true, "Cores/Core")]
    public class Core : DEPRECATEDSingleton<Core>
    {
        /// <summary>
        /// Cached in Awake; StartGame calls through it.
        /// </summary>
        private Game game;
        public enum States
        {
            Awake,
            Load,
            Menu,
            Ready,
            Game
        }
        /// <summary>
        /// Starts at Awake. LoadUniverse moves it to Load, and the end of its queue moves it to
        /// Ready. StartGame, StartMenu, StopGame and StopMenu set it directly. None of these check
        /// the previous state.
        /// </summary>
        private States state = States.Awake;

        private UniverseList universeList = null;
        public UniverseList UniverseList => universeList;
        private Universe currentUniverse = null;
        public Universe CurrentUniverse => currentUniverse;

        /// <summary>
        /// Index of the last played universe, looked up by its saved name on every read.
        /// LastUniverseData uses the same lookup to index List.
        /// </summary>
        public int LastUniverseNumberOnList => universeList.UniverseNumberOnList(Manager.SaveUniverse.LastUniversePlayed);
        public Data LastUniverseData => UniverseList.List[universeList.UniverseNumberOnList(Manager.SaveUniverse.LastUniversePlayed)];

        public bool OnStateAwake => state == States.Awake;
        public bool OnStateLoad => state == States.Load;
        public bool OnStateMenu => state == States.Menu;
        public bool OnStateReady => state == States.Ready;
        public bool OnStateGame => state == States.Game;

        private bool menuLoaded = false;

        public void Awake()
        {
            base.Awake();

            game = Game.Instance;
            Purchases.Manager.CreateInstance();
            Controllers.ControllerList.SwitchToController();
        }
        /// <summary>
        /// Reads the old universeList before fetching the instance again, so Start must have run
        /// first. Otherwise universeList is still null here.
        /// </summary>
        public void UpdateList()
        {
            universeList.UpdateLists();
            universeList = UniverseList.Instance;
            universeList.Initialize(Data.Force.Default);
        }

        public void Start()
        {
            // Must be initialized before the queue below, because both branches read universeList.
            universeList = UniverseList.Instance;
            universeList.Initialize(Data.Force.Default);

            Socials.Manager.InitializeCloudOnce(Manager.SaveUser.SocialConnected);

            Quality.Apply();

            Application.targetFrameRate = 60;

            // Each AddTaskCondition step passes the callback from _task.Condition() as the
            // completion callback of its asynchronous call. AddTask steps pass no such callback.
            TaskQueue taskQueue = new TaskQueue();
            // Zero or fewer recorded games sends the player to the tutorial universe.
            if (Manager.SaveUser.NumberGame <= 0)
            {
                taskQueue.AddTaskCondition((_task) =>
                {
                    LoadUniverseDefault(universeList.Tutorial, _task.Condition(), true);
                });

                taskQueue.AddTask(() =>
                {
                    // While the Loading menu is up, the idle game and score menu start in
                    // Loading.Loaded's second callback; its first callback is empty.
                    if (Menu<Loading>.IsLoaded)
                    {
                        Loading.Loaded(() =>
                        {
                        }, () =>
                        {
                            Game.Instance.IdleGame();
                            Menu<Score>.Loader.Start();
                        });
                    }
                    else
                    {
                        Game.Instance.IdleGame();
                        Menu<Score>.Loader.Start();
                    }
                });
            }
            else
            {
                taskQueue.AddTaskCondition((_task) =>
                {
                    LoadUniverseDefault(UniverseList.Instance.GraphicsDetection, _task.Condition(), true);
                });

                taskQueue.AddTaskCondition((_task) =>
                {
                    // Unloads whatever universe the previous step made current, right after
                    // loading it.
                    UnloadCurrentUniverse(_task.Condition());
                });
                taskQueue.AddTaskCondition((_task) =>
                {
                    // The wallet's coin value comes from the save before the menu starts. Each of
                    // the two loaders gets its own callback from _task.Condition().
                    Menu<Wallet>.Loader.AtInit(() => { Wallet.SetCoin(Manager.SaveUser.Coin, false); }).AtEnd(_task.Condition()).Start();
                    Menu<Switch>.Loader.AtEnd(_task.Condition()).Start();
                });

                taskQueue.AddTask(() =>
                {
                    if (Menu<Loading>.IsLoaded)
                    {
                        Loading.Loaded(() =>
                        {
                            // The IsLoaded check keeps a second banner loader from starting.
                            if (!Manager.SaveUser.NoAds && !Menu<BannerAds>.IsLoaded)
                            {
                                Menu<BannerAds>.Loader.Start();
                            }
                        }, null);
                    }
                    else
                    {
                        if (!Manager.SaveUser.NoAds && !Menu<BannerAds>.IsLoaded)
                        {
                            Menu<BannerAds>.Loader.Start();
                        }
                    }
                });
            }
            taskQueue.Start();
        }

        #region States
        /// <summary>
        /// Fallback order: an empty saved name becomes the first list entry's name. A name that is
        /// not found, or that names a locked universe, gives way to the first unlocked entry in
        /// list order. Example: saved "", list [A locked, B unlocked] gives A, which is locked, so
        /// B is returned. With no unlocked entries the result is null.
        /// </summary>
        private Data SavedUniverseData()
        {
            string lastUniversePlayed = Manager.SaveUniverse.LastUniversePlayed;
            if (lastUniversePlayed == "")
            {
                lastUniversePlayed = universeList.List[0].name;
            }
            Data universeData = universeList.SearchByName(lastUniversePlayed);
            if (universeData == null || !universeData.Unlocked)
            {
                universeData = null;
                foreach (Data uData in universeList.List)
                {
                    if (uData.Unlocked)
                    {
                        universeData = uData;
                        break;
                    }
                }
            }
            return universeData;
        }
        public void LoadUniverseDefault(System.Action _callback = null, bool _loadMenus = true)
        {
            LoadUniverse(SavedUniverseData(), _callback, _loadMenus);
        }
        /// <summary>
        /// Forwards unchanged; LoadUniverseTutorial does exactly the same.
        /// </summary>
        public void LoadUniverseDefault(Data _universeData, System.Action _callback = null, bool _loadMenus = true)
        {
            LoadUniverse(_universeData, _callback, _loadMenus);
        }
        public void LoadUniverseRandom(System.Action _callback = null, bool _loadMenus = true)
        {
            // Picks uniformly from the unlocked universes only.
            LoadUniverse(universeList.ListUnlocked.RandomItem(), _callback, _loadMenus);
        }
        public void LoadUniverseTutorial(Data _universeData, System.Action _callback = null, bool _loadMenus = true)
        {
            LoadUniverse(_universeData, _callback, _loadMenus);
        }
        /// <summary>
        /// With no current universe nothing runs, and _callback is never invoked.
        /// </summary>
        public void UnloadCurrentUniverse(System.Action _callback = null)
        {
            if (currentUniverse != null)
            {
                currentUniverse.UniversData.Unload(_callback);
            }
        }
        private void LoadUniverse(Data _universeData, System.Action _callback = null, bool _loadMenus = true)
        {
            state = States.Load;

            TaskQueue queue = new TaskQueue();
            // Checked when LoadUniverse is called; the unload step itself reads currentUniverse
            // when the queue reaches it.
            if (currentUniverse != null)
            {
                queue.AddTaskCondition((_task) =>
                    {
                        currentUniverse.UniversData.Unload(_task.Condition());
                    }
                );
            }
            queue.AddTaskCondition((_task) =>
                {
                    _universeData.Load(_task.Condition());

                }
            );
            // After the load reports done, 0.2 seconds pass before the state turns Ready.
            queue.AddWait(0.2f);
            // State becomes Ready before the callback runs, so the callback already sees
            // OnStateReady.
            queue.Ended += () =>
            {
                state = States.Ready;
                _callback?.Invoke();
            };
            queue.Start();
        }
        public void UniverseLoaded(Universe _universe)
        {
            currentUniverse = _universe;
        }
        public void UniverseUnloaded()
        {
            currentUniverse = null;
        }

        /// <summary>
        /// game.StartGame runs before the state changes, so during that call OnStateGame is still
        /// false.
        /// </summary>
        public void StartGame()
        {
            game.StartGame();
            state = States.Game;
        }

        /// <summary>
        /// StopGame and StopMenu both return to Ready, whichever state came before.
        /// </summary>
        public void StopGame()
        {
            state = States.Ready;
        }

        public void StartMenu()
        {
            state = States.Menu;
        }
        public void StopMenu()
        {
            state = States.Ready;
        }
        #endregion
    }

}
