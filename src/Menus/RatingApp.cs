/*
 * Asks the player to rate the app, then goes on to the death menu whichever answer is given. Both
 * buttons take the shared click lock and run a two-step TaskQueue: the Unloader step first, then
 * the death menu load, with the lock released when the queue ends. A yes answer also opens
 * googlePlayUrl and records the app as rated.
 */
using SmartUnity;
using SmartUnity.MenuManagers;
using UnityEngine;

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
                    // The URL opens and the rated flag is set before the unload starts, so both
                    // happen even though the queue waits on the unload.
                    DisplayRatingPopup();
                    Cores.Saves.Manager.SaveUser.SetAppRated(true);

                    Unloader.AtEnd(_task.Condition()).Start();
                });

                taskQueue.AddTaskCondition(_task =>
                {
                    Cores.Game.Instance.LoadDeathMenu(_task.Condition());
                });

                // Passing _callback straight to Ended releases the click lock only after the death
                // menu load reports its end.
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
