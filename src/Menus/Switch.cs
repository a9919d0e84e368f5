using TMPro;
using System;
using System.Collections.Generic;
using UnityEngine;
using Cores.Analytics;
using static Cores.Saves.Manager;
using Menus.Switchs;
using UnityEngine.UI;
using Controllers;
using Cores;
using Ambiants;
using SmartUnity;
using SmartUnity.MenuManagers;
using SmartUnity.Tasks;

namespace Menus
{
    /// <summary>
    /// Management of the Switch menu
    /// </summary>
    public class Switch : Menu<Switch>
    {
        #region Fields and Properties

        // Item selected
        public static Item ItemSelected
        {
            get
            {
                // If instance not exist, nothink
                if (!instanceTyped)
                    return null;

                // Null when the scroll view has nothing selected, as well as when no Switch menu
                // is loaded.
                return instanceTyped.scrollView.ItemSelected;
            }
        }

        // Core
        private Core core;

        // Canvas objects
        [SerializeField] private ScrollView scrollView;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Item itemToInstanciate;
        [SerializeField] private TMP_Text playButtonText;
        [SerializeField] private TMP_Text infoUnlockText;
        [SerializeField] private GameObject infoPowerGroup;
        [SerializeField] private TMP_Text infoPowerText;
        [SerializeField] private Button helpPowerButton;
        [SerializeField] private TMP_Text nameText;
        [SerializeField] private TMP_Text highscoreText;
        [SerializeField] private GameObject highscoreGroup;
        [SerializeField] private float switchColorTime = 1;

        // Coroutines
        private CoroutineHandle coroutineHandleChangeColor;

        #endregion

        #region Start and End

        /// Awake this instance.
        new public void Awake()
        {
            base.Awake();

            // Cached here so Start, which runs after Awake, can read the universe list and the
            // last played universe number.
            core = Core.Instance;
        }

        /// Start this instance.
        public void Start()
        {
            // Create List instance
            var itemList = new List<Item>();

            // Go trought each universe
            foreach (var data in core.UniverseList.List)
            {
                // Create an item
                var item = Instantiate(itemToInstanciate);

                // Initialize the item
                item.InitializeUniverse(data);

                // Add item to list
                itemList.Add(item);
            }

            // Populate
            scrollView.Populate(itemList);

            // Select item in scrollview
            scrollView.SelectItemInstant(core.LastUniverseNumberOnList);

            // Subscribe change item selected event
            scrollView.itemSelectedChanged += ItemSelectedChanged;

            // Update number of universes
            UpdateNumberOfUniverses();

            // Sign in
            if (SaveUser.SocialConnected ||
                SaveUser.NumberSession >= 4 * Mathf.Pow(SaveUser.AskToConnect, 2))
            {
                // Count the ask to connect
                if (!SaveUser.SocialConnected)
                    SaveUser.IncrementAskToConnect();

                // Runs every session once connected; otherwise the prompt is spaced out
                // quadratically, e.g. with AskToConnect at 2 the player needs 16 sessions before
                // being asked again.
                Cores.Socials.Manager.SignIn(true, false, null);
            }
        }

        #endregion

        /// <summary>
        /// Selects index 1 instantly, then animates to index 0, so the carousel visibly scrolls
        /// back to the first world and raises a selection change even when index 0 was already
        /// selected.
        /// </summary>
        public static void ResetItemSelected()
        {
            // If instance not exist, nothink
            if (!instanceTyped)
                return;

            // Jumping to another item first makes the following SelectItem(0) an actual change.
            instanceTyped.scrollView.SelectItemInstant(1);
            instanceTyped.scrollView.SelectItem(0);
        }

        /// <summary>
        /// Select on item on the switch list world
        /// </summary>
        /// <param name="_index"></param>
        public static void SelectItem(int _index)
        {
            // If instance not exist, nothink
            if (!instanceTyped)
                return;

            instanceTyped.scrollView.SelectItem(_index);
        }

        /// <summary>
        /// Glow the button on shop for a short period of time
        /// </summary>
        public static void GlowButtonPlay()
        {
            // If instance not exist, nothink
            if (!instanceTyped)
                return;

            // No-op when the menu is not loaded, so callers need no guard of their own.
            instanceTyped.animator.SetTrigger("GlowButtonPlay");
        }

        #region Update

        /// Update this instance.
        public void Update()
        {
            // If scroll to go forward pressed
            if (Controller.ScrollSelectionNext())
            {
                // Select item forward
                scrollView.SelectNextItem();
            }

            // If scroll to go backward pressed
            if (Controller.ScrollSelectionPrev())
            {
                // Select item backward
                scrollView.SelectPrevItem();
            }

            // Update number of universes unlocked
            UpdateNumberOfUniverses();
        }

        /// <summary>
        /// Update the number of universe unlocked
        /// </summary>
        public void UpdateNumberOfUniverses()
        {

        }
        #endregion

        #region Item selection

        /// <summary>
        /// Called on every carousel selection change, so rapid scrolling must not pile up colour
        /// changes.
        /// </summary>
        public void ItemSelectedChanged(Item _itemSelected)
        {
            // Change the color after delay
            if (coroutineHandleChangeColor != null)
                SmartUnity.Coroutine.KillCoroutines(coroutineHandleChangeColor);

            // Only the latest selection gets its colour applied; the previous pending change is
            // killed just above.
            coroutineHandleChangeColor = SmartUnity.Coroutine.RunCoroutine(ChangeColorDelay(switchColorTime, _itemSelected));

            // Button and texts refresh at once; only the colour waits.
            UpdateButtonItemSelected(_itemSelected.Data);
        }

        /// Change Color Delay.
        IEnumerator<float> ChangeColorDelay(float _delay, Item _itemSelected)
        {
            yield return SmartUnity.Coroutine.WaitForSeconds(_delay);

            _itemSelected.Data.SetColor();
        }

        /// <summary>
        /// Update button selection
        /// </summary>
        public static void UpdateButtonItemSelected(Universes.Data _universeData, bool _unlockUpdate = false)
        {
            // If instance not exist, nothink
            if (!instanceTyped)
                return;

            // Returns while nothing is selected, so the texts and animator keep showing the
            // previous world.
            if (!instanceTyped.scrollView.ItemSelected)
                return;

            // Name
            instanceTyped.nameText.text = _universeData.Title.ToUpper();

            // If highscore exist and universe unlock
            var highscore = SaveUniverse.GetUniverseSave(_universeData.ID).BestScore;

            // Highscore shows only for an unlocked world that has been scored; a best score of
            // zero counts as none.
            if (_universeData.Unlocked && highscore > 0)
            {
                instanceTyped.highscoreText.text = highscore.ToString();
                instanceTyped.animator.SetBool("ShowHighscore", true);
            }
            else
            {
                instanceTyped.animator.SetBool("ShowHighscore", false);
            }

            // An unlock refresh passes true to keep the play container mode unchanged and update
            // only the name, highscore and power info.
            if (!_unlockUpdate)
            {
                // Play container is displayed
                if (_universeData.Unlocked || _universeData.UnlockType == Universes.Data.UnlockTypes.Unlocked)
                {
                    // Mode 0 is play, 1 is buy with coins, 2 is unlock by another world's
                    // highscore; the trigger makes the animator re-enter the mode it is given.
                    instanceTyped.animator.SetTrigger("PlayContainerModeSwitch");
                    instanceTyped.animator.SetInteger("PlayContainerMode", 0);
                }
                else
                {
                    // If need unlock with coins
                    if (_universeData.UnlockType == Universes.Data.UnlockTypes.Coin)
                    {
                        instanceTyped.animator.SetTrigger("PlayContainerModeSwitch");
                        instanceTyped.animator.SetInteger("PlayContainerMode", 1);

                        instanceTyped.playButtonText.text = _universeData.CoinToUnlockFormated;
                    }
                    // If need to unlock with other universe highscore
                    else
                    {
                        instanceTyped.animator.SetTrigger("PlayContainerModeSwitch");
                        instanceTyped.animator.SetInteger("PlayContainerMode", 2);

                        instanceTyped.infoUnlockText.text = _universeData.HighscoreFormated;
                    }
                }
            }

            // If has power, display power help button
            if (_universeData.HasPower)
            {
                // The dash and its spacing are part of the visible label next to the help button.
                instanceTyped.infoPowerText.text = _universeData.PowerHelpText.ToUpper() + "    -";
                instanceTyped.animator.SetBool("ShowPowerInfo", true);
                instanceTyped.helpPowerButton.interactable = true;
            }
            else
            {
                instanceTyped.animator.SetBool("ShowPowerInfo", false);
                instanceTyped.helpPowerButton.interactable = false;
            }
        }

        /// <summary>
        /// Quit the menu by clicking the selected item
        /// </summary>
        public static void SelectCurrentItem()
        {
            if (!instanceTyped)
                return;

            // Same path as pressing the play button, including the coin purchase for a locked
            // world.
            instanceTyped.ButtonSelect();
        }

        /// <summary>
        /// On selecting item
        /// </summary>
        public void ButtonSelect()
        {
            // The whole action goes through the event system click with a 0.2 second delay; every
            // branch must call _callback, or the click is never released.
            EventSystemManager.Click((_callback) =>
            {
                // Select the item
                if (scrollView.ItemSelected.Data.Unlocked)
                {
                    var taskQueue = new TaskQueue();

                    // Stop ambient on shop
                    Ambient.GameStop(0.5f);

                    // Load universe
                    Universes.Data dataToLoad = scrollView.ItemSelected.Data;

                    // Save last universe
                    SaveUniverse.SetLastUniversePlayed(dataToLoad.Title);
                    // Saved before loading starts, so the last played world is stored even if
                    // loading is cut short.
                    SaveUniverse.Save();

                    // Stops the carousel from being dragged while the world loads.
                    scrollRect.enabled = false;

                    // Part one
                    taskQueue.AddTaskCondition((_task) =>
                        {
                            // Load and unload scenes
                            core.LoadUniverseDefault(dataToLoad, _task.Condition(), true);

                            // Unload menu
                            animator.SetTrigger("SelectItem");

                            // Unload wallet
                            Menu<Wallet>.Unloader.Start();
                        });

                    // Part two
                    taskQueue.AddTaskCondition((_task) =>
                        {
                            // Runs only once the universe load from part one has reached its
                            // condition.
                            Cores.Game.Instance.IdleGame();

                            // On end unload
                            Unloader.AtEnd(_task.Condition()).Start();
                        });

                    // On end
                    taskQueue.Ended += () =>
                    {
                        // The click is released only after the menu has fully unloaded.
                        _callback();
                    };

                    taskQueue.Start();
                }
                // Buy a world
                else
                {
                    // A price equal to the balance is allowed, leaving zero coins.
                    if (SaveUser.Coin >= scrollView.ItemSelected.Data.CoinToUnlock)
                    {
                        if (scrollView.ItemSelected)
                        {
                            // Spend the coins
                            SaveUser.IncrementCoin(-scrollView.ItemSelected.Data.CoinToUnlock);

                            // Unlock world
                            scrollView.ItemSelected.Data.Unlock();

                            // Analytics
                            Cores.Analytics.Manager.EventWorldUnlocked(scrollView.ItemSelected.Data.name, scrollView.ItemSelected.Data.CoinToUnlock);

                            // Wallet
                            if (Menu<Wallet>.IsLoaded)
                                Wallet.SetCoin(SaveUser.Coin, true);

                            // Only after the data unlock and the coin debit; then calling
                            // ButtonSelect again goes through the unlocked branch and starts the
                            // world.
                            scrollView.ItemSelected.Unlock();
                            _callback();
                            ButtonSelect();
                        }
                    }
                    else
                    {
                        // Not enough coins: the click is released and nothing else happens.
                        _callback();
                    }
                }
            }, 0.2f);
        }

        #endregion

        #region Power

        /// <summary>
        /// Display the power for details
        /// </summary>
        public void ButtonPowerHelp()
        {
            EventSystemManager.Click((_callback) =>
            {
                // Change menu
                var taskQueue = new TaskQueue();

                taskQueue.AddTaskCondition((_task) =>
                {
                    Menu<PowerHelp>.Loader.AtInit(() =>
                    {
                        // Runs when the PowerHelp menu initialises, so its data is set before it
                        // is shown.
                        PowerHelp.SetData(scrollView.ItemSelected.Data);
                    }).AtEnd(_task.Condition()).Start();
                });

                // On end
                taskQueue.Ended += () =>
                {
                    _callback();
                };

                taskQueue.Start();
            }, 0.2f);
        }

        #endregion

        #region Setting

        /// <summary>
        /// Quit the menu by clicking on setting
        /// </summary>
        public void ButtonSetting()
        {
            EventSystemManager.Click((_callback) =>
            {
                // Change menu
                var taskQueue = new TaskQueue();

                taskQueue.AddTaskCondition((_task) =>
               {
                   // The queue ends, and the click is released, only once the settings menu has
                   // finished loading.
                   Menu<Settings>.Loader.AtEnd(_task.Condition()).Start();
               });

                // On end
                taskQueue.Ended += () =>
                {
                    _callback();
                };

                taskQueue.Start();
            }, 0.2f);
        }

        #endregion
    }
}
