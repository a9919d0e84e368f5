namespace Menus
{
    using Cores;
    using SmartUnity; 
    using SmartUnity.MenuManagers;
    using SmartUnity.Tasks;
    using Sirenix.OdinInspector;
    using System;
    using System.Collections.Generic;
    using Menus.Creditss;
    using UnityEngine;

    /// <summary> <see cref="Menu{T}"/> <see cref="Credits"/> showing each <see cref="PanelCredit"/> in turn, then going back. </summary>
    public class Credits : Menu<Credits>
    {
        #region Fields
        /// <summary> <see cref="GameObject"/> <see cref="panelContainer"/> of all <see cref="PanelCredit"/>. </summary>
        [SerializeField]
        private GameObject panelContainer;
        /// <summary> <see cref="Canvas"/> <see cref="canvas"/> of the credits. </summary>
        [SerializeField]
        private Canvas canvas;
        /// <summary>
        /// Filled in Start, including inactive panels.
        /// </summary>
        private List<PanelCredit> panelCredits;
        /// <summary>
        /// Starts at -1 so the first NextPanel shows panel 0.
        /// </summary>
        private int panelNumber = -1;
        #endregion Fields

        #region Methods
        /// <summary> <see cref="Menu{T}"/> <see cref="Credits"/> <see cref="NextPanel"/> shows the next <see cref="PanelCredit"/>, or goes back after the last one. </summary>
        public void NextPanel()
        {
            // With no panels, the first call goes straight back.
            panelNumber++;
            if (panelNumber >= panelCredits.Count)
            {
                ButtonBack();
            }
            else
            {
                panelCredits[panelNumber].Show();
            }
        }
        #endregion Methods

        #region Event Methods
        /// <summary> <see unitydoc="MonoBehaviour-Start"/> moves the camera to credit mode, initializes every <see cref="PanelCredit"/> and calls <see cref="NextPanel"/> after half a second. </summary>
        public void Start()
        {
            // Camera and first panel both use 0.5 s.
            Cores.Cameras.Manager.GoToMode(Cores.Cameras.Manager.Modes.Credit, 0.5f);
            panelCredits = new List<PanelCredit>(panelContainer.GetComponentsInChildren<PanelCredit>(true));
            foreach (PanelCredit _panelCredit in panelCredits)
            {
                _panelCredit.Init(this);
            }

            TaskQueue _main = new TaskQueue();
            _main.AddWait(0.5f);
            _main.AddTask(NextPanel);
            _main.Start();
        }
        /// <summary>
        /// The platform back button acts like the back button.
        /// </summary>
        public void Update()
        {
            if (Controllers.Controller.ButtonBack()) ButtonBack();
        }
        #endregion Methods

        #region Button
        /// <summary> <see cref="Menu{T}"/> <see cref="Credits"/> <see cref="ButtonBack"/> unloads the credits, moves the camera back and loads <see cref="Settings"/>. </summary>
        public void ButtonBack()
        {
            EventSystemManager.Click(delegate (Action _callback)
            {
                TaskQueue _queue = new TaskQueue();
                // Each step waits for the previous: unload, camera back to game, then load
                // Settings.
                _queue.AddTaskCondition(delegate (TaskCondition _task) { Unloader.AtEnd(_task.Condition()).Start(); });
                _queue.AddTask(delegate { Cores.Cameras.Manager.GoToMode(Cores.Cameras.Manager.Modes.Game, 0.5f); });
                _queue.AddTaskCondition(delegate (TaskCondition _task) { Settings.Loader.AtEnd(_task.Condition()).Start(); });
                _queue.Ended += _callback;
                _queue.Start();
            }, clickDelay: 0.2f);
        }
        /// <summary> <see cref="Menu{T}"/> <see cref="Credits"/> <see cref="ButtonLinkNicolasTwitter"/> link. </summary>
        public void ButtonLinkNicolasTwitter()
        {
            Application.OpenURL("https://twitter.com/example-dev");
        }
        /// <summary> <see cref="Menu{T}"/> <see cref="Credits"/> <see cref="ButtonLinkNicolasFacebook"/> link. </summary>
        public void ButtonLinkNicolasFacebook()
        {
            Application.OpenURL("https://www.facebook.com/example-dev");
        }
        /// <summary> <see cref="Menu{T}"/> <see cref="Credits"/> <see cref="ButtonLinkNicolasInstagram"/> link. </summary>
        public void ButtonLinkNicolasInstagram()
        {
            Application.OpenURL("https://www.instagram.com/example-dev");
        }
        /// <summary> <see cref="Menu{T}"/> <see cref="Credits"/> <see cref="ButtonLinkKevinSoundcloud"/> link. </summary>
        public void ButtonLinkKevinSoundcloud()
        {
            Application.OpenURL("https://soundcloud.com/example-composer");
        }
        /// <summary> <see cref="Menu{T}"/> <see cref="Credits"/> <see cref="ButtonLinkKevinBandcamp"/> link. </summary>
        public void ButtonLinkKevinBandcamp()
        {
            Application.OpenURL("https://example-composer.example");
        }
        #endregion Button
    }
}
