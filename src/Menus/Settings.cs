using System;
using System.Collections.Generic;
using SmartUnity.MenuManagers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SmartLanguages;
using SmartUnity;
using SmartUnity.Tasks;
using Sirenix.OdinInspector;
using Ambiants;
using static Universes.Data;
using Controllers;

namespace Menus
{
    public class Settings : Menu<Settings>
    {
        private enum Modes
        {
            Settings,
            Dev
        }

        private Modes mode;

        [SerializeField, FoldoutGroup("Menu Settings")] private Text versionNumberText = null;

        [SerializeField, FoldoutGroup("Menu Settings")] private Toggle vibratorToggle = null;
        [SerializeField, FoldoutGroup("Menu Settings")] private Toggle soundToggle = null;
        [SerializeField, FoldoutGroup("Menu Settings")] private Toggle musicToggle = null;
        [SerializeField, FoldoutGroup("Menu Settings")] private Dropdown languageDropdown = null;

        [SerializeField, FoldoutGroup("Menu Settings")]
        private List<GameObject> achievementObjects = null;

        [SerializeField, FoldoutGroup("Menu Settings")]
        private Button loginOutPlayGamesButton = null;

        [SerializeField, FoldoutGroup("Menu Settings")]
        private Button restorePurchaseButton = null;

        [SerializeField, FoldoutGroup("Menu Settings")]
        private Button noAdsButton = null;

        [SerializeField, FoldoutGroup("Menu Settings")]
        private GameObject noAdsRestoreSpace = null;

        [SerializeField, FoldoutGroup("Advance Settings")]
        private List<GameObject> advancedSettingsToDeactivates = null;

        [SerializeField, FoldoutGroup("Advance Settings")]
        private List<GameObject> advancedSettingsToActivates = null;

        [SerializeField, FoldoutGroup("Menu Dev")]
        private Text deviceInformation = null;

        [SerializeField, FoldoutGroup("Menu Dev")]
        private Dropdown extraMarginDropdown = null;

        [SerializeField, FoldoutGroup("Menu Dev")]
        private Dropdown backgroundColorDropdown = null;

        [SerializeField, FoldoutGroup("Menu Dev")]
        private Dropdown sphereColorDropdown = null;
        
        [SerializeField, FoldoutGroup("Switch Settings to Dev")] 
        private float switchMenuButtonClickBuffer = 1;
        
        [SerializeField, FoldoutGroup("Switch Settings to Dev")] 
        private int switchMenuButtonClickNeed = 42;

        [SerializeField, FoldoutGroup("Switch Settings to Dev")]
        private GameObject scrollViewSettings = null;

        [SerializeField, FoldoutGroup("Switch Settings to Dev")]
        private GameObject scrollViewDev = null;

        private int switchMenuButtonClick;
        private float switchMenuButtonLastClick;

        private RectTransform buttonRestorePurchaseRectTransform;
        private float buttonRestoreHeightAtStart;
        private float buttonRestoreMarginAtStart;
        private CanvasGroup buttonRestoreCanvasGroup;
        private LayoutElement buttonRestoreLayoutElement;
        private VerticalLayoutGroup buttonRestoreVerticalLayout;

        private float spaceHeightAtStart;
        private LayoutElement spaceLayoutElement;

        
        
        

        public void Awake()
        {
            base.Awake();

            ActivateMode(Modes.Settings);
        }

        public void Start()
        {
            // VERSION
            versionNumberText.text = Application.version;

            // VIBRATOR
            vibratorToggle.isOn = Cores.Saves.Manager.SaveSetting.VibratorEnabled;
            vibratorToggle.onValueChanged.AddListener(VibratorOnValueChanged);

            // SOUND
            soundToggle.isOn = Cores.Saves.Manager.SaveSetting.SoundEnabled;
            soundToggle.onValueChanged.AddListener(SoundOnValueChanged);

            // MUSIC
            musicToggle.isOn = Cores.Saves.Manager.SaveSetting.MusicEnabled;
            musicToggle.onValueChanged.AddListener(MusicOnValueChanged);

            // LANGUAGE
            languageDropdown.options = LanguageList.DropdownList;
            LanguageDropdownSelect(Cores.Saves.Manager.SaveSetting.Language);
            languageDropdown.onValueChanged.AddListener(LanguageOnValueChanged);

            // EXTRA MARGIN
            extraMarginDropdown.options = Cores.Settings.DevCapture.ExtraMarginDropdownList;
            ExtraMarginDropdownSelect(Cores.Settings.DevCapture.ExtraMarginType);
            extraMarginDropdown.onValueChanged.AddListener(ExtraMarginOnValueChanged);

            // BACKGROUND COLOR
            backgroundColorDropdown.options = Cores.Settings.DevCapture.CaptureColorDropdownList;
            BackgroundColorDropdownSelect(Cores.Settings.DevCapture.BackgroundColorType);
            backgroundColorDropdown.onValueChanged.AddListener(BackgroundColorOnValueChanged);

            // SPHERE COLOR
            sphereColorDropdown.options = Cores.Settings.DevCapture.CaptureColorDropdownList;
            SphereColorDropdownSelect(Cores.Settings.DevCapture.SphereColorType);
            sphereColorDropdown.onValueChanged.AddListener(SphereColorOnValueChanged);

            // RESTORE
            restorePurchaseButton.gameObject.SetActive(false);

            // NO ADS RESOTRE AND NO ADS SPACE
            if (Cores.Saves.Manager.SaveUser.NoAds)
            {
                noAdsButton.gameObject.SetActive(false);
            }

            if (noAdsButton.gameObject.activeSelf == false &&
                restorePurchaseButton.gameObject.activeSelf == false)
            {
                noAdsRestoreSpace.SetActive(false);
            }

            if (Cores.Socials.Manager.IsSignedIn == false)
            {
                foreach (GameObject achievementObject in achievementObjects)
                {
                    achievementObject.SetActive(false);
                }
            }

            // DEVICE INFORMATIONS
            deviceInformation.text =
                $"DEVICE: {(Cores.Settings.Device.Phone ? "Phone" : "Tablet")}" +
                $"\n\nGRAPHICS QUALITY: {Cores.Settings.Device.Quality.Name}" +
                $" \n\nCPU COUNT: {SystemInfo.processorCount}" +
                $" \nCPU FREQUENCY: {SystemInfo.processorFrequency}" +
                $" \n\nRAM: {SystemInfo.systemMemorySize}" +
                $" \n\nGPU MEMORY: {SystemInfo.graphicsMemorySize}" +
                $" \nTEXTURE SIZE MAX: {SystemInfo.maxTextureSize}" +
                $" \n";
        }

        public void Update()
        {
            if (Controller.ButtonBack())
            {
                ButtonBack();
            }
        }

        private void OnDestroy()
        {
            Cores.Saves.Manager.SaveSetting.Save();
        }

        // VIBRATOR
        private void VibratorOnValueChanged(bool _value)
        {
            Cores.Saves.Manager.SaveSetting.SetVibratorEnabled(_value);
        }

        // SOUND
        private void SoundOnValueChanged(bool _value)
        {
            Cores.Saves.Manager.SaveSetting.SetSoundEnabled(_value);
        }

        // MUSIC
        private void MusicOnValueChanged(bool _value)
        {
            Cores.Saves.Manager.SaveSetting.SetMusicEnabled(_value);
            Ambient.Activate(_value);
        }

        private void DecorOnValueChanged(bool _value)
        {
        }

        // LANGUAGE
        private void LanguageDropdownSelect(SmartLanguages.Language _language)
        {
            int _count = 0;
            foreach (Dropdown.OptionData option in languageDropdown.options)
            {
                if (option.text == _language.Name)
                {
                    break;
                }

                _count++;
            }

            languageDropdown.value = _count;
        }

        private void LanguageOnValueChanged(int _value)
        {
            if (LanguageList.NumberOfLanguage > _value)
            {
                Cores.Saves.Manager.SaveSetting.SetLanguage(LanguageList.List[_value]);
            }
            else
            {
#if UNITY_EDITOR
                Debug.LogError("_value is above languageList.Count");
#endif
            }

            SmartLanguage.UpdateLanguages();
        }

        // EXTRA MARGIN
        private void ExtraMarginDropdownSelect(Cores.Settings.DevCapture.ExtraMarginTypes _value)
        {
            extraMarginDropdown.value = (int)_value;
        }

        private void ExtraMarginOnValueChanged(int _value)
        {
            Cores.Settings.DevCapture.SetExtraMargin(_value);
        }

        // BACKGROUND COLOR
        private void BackgroundColorDropdownSelect(Cores.Settings.DevCapture.CaptureColorTypes _value)
        {
            backgroundColorDropdown.value = (int)_value;
        }

        private void BackgroundColorOnValueChanged(int _value)
        {
            Cores.Settings.DevCapture.SetBackgroundType(_value);
        }


        // SPHERE COLOR
        private void SphereColorDropdownSelect(Cores.Settings.DevCapture.CaptureColorTypes _value)
        {
            sphereColorDropdown.value = (int)_value;
        }

        private void SphereColorOnValueChanged(int _value)
        {
            Cores.Settings.DevCapture.SetSphereType(_value);
        }


        private void SwitchMode()
        {
            switch (mode)
            {
                case Modes.Settings:
                    ActivateMode(Modes.Dev);
                    break;

                case Modes.Dev:
                    ActivateMode(Modes.Settings);
                    break;
            }
        }

        private void ActivateMode(Modes _mode)
        {
            mode = _mode;

            switch (_mode)
            {
                case Modes.Settings:
                    scrollViewSettings.SetActive(true);
                    scrollViewDev.SetActive(false);
                    break;

                case Modes.Dev:
                    scrollViewSettings.SetActive(false);
                    scrollViewDev.SetActive(true);
                    break;
            }
        }

        public void ButtonBack()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                // PROTECT
                TaskQueue _taskQueue = new TaskQueue();

                _taskQueue.AddTaskCondition(delegate(TaskCondition _task)
                {
                    SmartUnity.MenuManagers.Menu<Settings>.Unloader.AtEnd(_task.Condition()).Start();
                });

                _taskQueue.Ended += () => _callback.Invoke();

                _taskQueue.Start();
            }, .2f);
        }

        public void ButtonAchievements()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                Cores.Socials.Manager.ShowAchievements();

                _callback.Invoke();
            }, 0.2f);
        }

        public void ButtonLoginOutPlayGames()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                TaskQueue _taskQueue = new TaskQueue();

                if (Cores.Socials.Manager.IsSignedIn == false)
                {
                    Cores.Socials.Manager.SignIn(false, true,
                        _success =>
                        {
                            if (Cores.Socials.Manager.IsSignedIn)
                            {
                                animator.SetTrigger("PlayGamesLogin");
                                animator.SetBool("Achievements", true);
                            }
                            else
                            {
                                animator.SetTrigger("PlayGamesLoginError");
                            }
                        });
                }
                else
                {
                    Cores.Socials.Manager.SignOut(_success =>
                    {
                        animator.SetTrigger("PlayGamesLogout");
                        animator.SetBool("Achievements", false);
                    });
                }

                _taskQueue.AddWait(0.5f);

                _taskQueue.Ended += _callback;

                _taskQueue.Start();
            }, 0.2f);
        }

        public static void HideNoAdsButton()
        {
            if (instanceTyped == null)
                return;

            instanceTyped.noAdsButton.gameObject.SetActive(false);

            if (instanceTyped.restorePurchaseButton.gameObject.activeSelf == false)
            {
                instanceTyped.noAdsRestoreSpace.SetActive(false);
            }
        }

        public void ButtonNoAds()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                Cores.Purchases.Manager.BuyNoAds();

                _callback.Invoke();
            }, 0.2f);
        }
        
        public void ButtonYesAds()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                Cores.Saves.Manager.SaveUser.SetNoAds(false);
                Cores.Saves.Manager.SaveUser.Save();
                // ACTIVATE BANNER
                if (BannerAds.IsLoaded == false)
                {
                    BannerAds.Loader.Start();
                }

                _callback.Invoke();
            }, 0.2f);
        }

        public void ButtonResetRatingAndEgg()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                Cores.Saves.Manager.SaveUser.SetAppRated(false);
                Cores.Saves.Manager.SaveUser.SetAskToRateApp(0);
                Cores.Saves.Manager.SaveUser.SetLastEgg(-5);
                Cores.Saves.Manager.SaveUser.Save();

                _callback.Invoke();
            }, 0.2f);
        }

        public void ButtonRestorePurchase()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                TaskQueue _taskQueue = new TaskQueue();

                Cores.Purchases.Manager.RestorePurchases();

                buttonRestorePurchaseRectTransform = restorePurchaseButton.transform as RectTransform;
                buttonRestoreHeightAtStart = buttonRestorePurchaseRectTransform.sizeDelta.y;

                buttonRestoreCanvasGroup = restorePurchaseButton.GetComponent<CanvasGroup>();
                buttonRestoreLayoutElement = restorePurchaseButton.GetComponent<LayoutElement>();
                buttonRestoreVerticalLayout = restorePurchaseButton.GetComponent<VerticalLayoutGroup>();
                buttonRestoreMarginAtStart = buttonRestoreVerticalLayout.padding.top;
                buttonRestoreLayoutElement.preferredHeight = buttonRestoreHeightAtStart;

                spaceLayoutElement = noAdsRestoreSpace.GetComponent<LayoutElement>();
                spaceHeightAtStart = spaceLayoutElement.preferredHeight;

                iTween.ValueTo(gameObject,
                    iTween.Hash("from", 1f,
                        "to", 0f,
                        "time", 1f,
                        "easetype", iTween.EaseType.easeOutCubic,
                        "onupdate", "RestorePurchaseOnUpdate",
                        "oncomplete", "RestorePurchaseOnComplete"));

                _taskQueue.AddWait(2.5f);

                _taskQueue.Ended += _callback;

                _taskQueue.Start();
            }, 0.2f);
        }

        void RestorePurchaseOnUpdate(float _percent)
        {
            buttonRestoreLayoutElement.preferredHeight = buttonRestoreHeightAtStart * _percent;
            buttonRestoreVerticalLayout.padding.top = Mathf.RoundToInt(buttonRestoreMarginAtStart * _percent);
            buttonRestoreVerticalLayout.padding.bottom = Mathf.RoundToInt(buttonRestoreMarginAtStart * _percent);
            buttonRestoreCanvasGroup.alpha = _percent;

            if (!noAdsButton.gameObject.activeSelf)
            {
                spaceLayoutElement.preferredHeight = spaceHeightAtStart * _percent;
            }
        }

        void RestorePurchaseOnComplete()
        {
            restorePurchaseButton.gameObject.SetActive(false);

            if (noAdsButton.gameObject.activeSelf == false)
            {
                noAdsRestoreSpace.SetActive(false);
            }
        }

        public void ButtonCredits()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                TaskQueue _taskQueue = new TaskQueue();
                _taskQueue.AddTaskCondition(delegate(TaskCondition _task)
                {
                    SmartUnity.MenuManagers.Menu<Settings>.Unloader.AtEnd(_task.Condition()).Start();
                    SmartUnity.MenuManagers.Menu<Credits>.Loader.AtEnd(_task.Condition()).Start();
                });

                _taskQueue.Ended += _callback;

                _taskQueue.Start();
            }, 0.2f);
        }

        public void ButtonAdvancedSettings()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                TaskQueue _taskQueue = new TaskQueue();

                _taskQueue.AddTask(delegate()
                {
                    foreach (GameObject toDeactivate in advancedSettingsToDeactivates)
                    {
                        toDeactivate.SetActive(false);
                    }

                    foreach (GameObject toActivate in advancedSettingsToActivates)
                    {
                        toActivate.SetActive(true);
                    }
                });
                _taskQueue.AddWait(0.25f);

                _taskQueue.Ended += _callback;

                _taskQueue.Start();
            }, 0.2f);
        }

        public void ButtonSwitchMenu()
        {
        }

        public void ButtonSwitchGraphy()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                TaskQueue _taskQueue = new TaskQueue();

                _taskQueue.AddTaskCondition(delegate(TaskCondition _task)
                {
                    if (SmartUnity.MenuManagers.Menu<Graphy>.IsLoaded)
                    {
                        SmartUnity.MenuManagers.Menu<Graphy>.Unloader.AtEnd(_task.Condition()).Start();
                    }
                    else
                    {
                        SmartUnity.MenuManagers.Menu<Graphy>.Loader.AtEnd(_task.Condition()).Start();
                    }
                });

                _taskQueue.Ended += _callback;

                _taskQueue.Start();
            }, 0.2f);
        }

        public void ButtonDeleteSave()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                TaskQueue _taskQueue = new TaskQueue();

                _taskQueue.AddTask(delegate()
                {
                    PlayerPrefs.DeleteAll();
                    Cores.Saves.Manager.ResetSave();
                });

                _taskQueue.Ended += _callback;

                _taskQueue.Start();
            }, 0.2f);
        }

        public void ButtonUnlockAll()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                TaskQueue _taskQueue = new TaskQueue();
                _taskQueue.AddTask(delegate()
                {
                    Cores.Core.Instance.UniverseList.Initialize(Force.Unlock);
                });
                _taskQueue.Ended += _callback;

                _taskQueue.Start();
            }, 0.2f);
        }

        public void ButtonLockAll()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                TaskQueue _taskQueue = new TaskQueue();
                _taskQueue.AddTask(delegate()
                {
                    Cores.Core.Instance.UniverseList.Initialize(Force.Lock);
                });
                _taskQueue.Ended += _callback;

                _taskQueue.Start();
            }, 0.2f);
        }

        public void ButtonGive1000Points()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                TaskQueue _taskQueue = new TaskQueue();

                _taskQueue.AddTask(delegate()
                {
                    Cores.Saves.Manager.SaveUser.IncrementCoin(1000);
                    Wallet.SetCoin(Cores.Saves.Manager.SaveUser.Coin, false);
                });

                _taskQueue.Ended += _callback;

                _taskQueue.Start();
            }, 0.2f);
        }

        public void ButtonGive100000Points()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                TaskQueue _taskQueue = new TaskQueue();

                _taskQueue.AddTask(delegate()
                {
                    Cores.Saves.Manager.SaveUser.IncrementCoin(100000);
                    Wallet.SetCoin(Cores.Saves.Manager.SaveUser.Coin, false);
                });

                _taskQueue.Ended += _callback;
                _taskQueue.Start();
            }, 0.2f);
        }

        public void ButtonRemove100Points()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                TaskQueue _taskQueue = new TaskQueue();

                _taskQueue.AddTask(delegate()
                {
                    Cores.Saves.Manager.SaveUser.IncrementCoin(-100);
                    Wallet.SetCoin(Cores.Saves.Manager.SaveUser.Coin, false);
                });

                _taskQueue.Ended += _callback;

                _taskQueue.Start();
            }, 0.2f);
        }

        public void Button999Points()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                TaskQueue _taskQueue = new TaskQueue();

                _taskQueue.AddTask(delegate()
                {
                    Cores.Saves.Manager.SaveUser.IncrementCoin(999);
                    Wallet.SetCoin(Cores.Saves.Manager.SaveUser.Coin, false);
                });

                _taskQueue.Ended += _callback;

                _taskQueue.Start();
            }, 0.2f);
        }

        public void ButtonCloudManage()
        {
            EventSystemManager.Click(delegate(Action _callback)
            {
                TaskQueue _taskQueue = new TaskQueue();

                _taskQueue.AddTask(delegate()
                {
                    Cores.Saves.Clouds.Manager.Instance.ManageSaves();
                });

                _taskQueue.Ended += _callback;

                _taskQueue.Start();
            }, 0.2f);
        }
    }
}
