/*
 * Shows a power's help video and name in a menu, and closes the menu from a button. SetData is
 * static and fills the live instance, so it only has an effect once that instance exists.
 * ButtonClose runs through the shared click lock and releases it only when the queue's unload step
 * reports its end.
 */
using SmartUnity;
using SmartUnity.MenuManagers;
using TMPro;
using UnityEngine;
using UnityEngine.Video;

namespace Menus
{
    #region Power Help
    public class PowerHelp : Menu<PowerHelp>
    {
        [SerializeField] private TMP_Text nameText = null;
        [SerializeField] private VideoPlayer videoPlayer = null;
    
        public static void SetData(Universes.Data _data)
        {
            // Without a loaded instance the data is dropped, not kept for later.
            if (PowerHelp.instanceTyped == null)
                return;

            instanceTyped.videoPlayer.clip = _data.PowerHelpVideo;
            // The name is shown upper-cased, so "dash" appears as "DASH".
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
