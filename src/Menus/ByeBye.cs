/*
 * Quits the application a set delay after this menu starts: Start queues a wait of byeByeEndedTime
 * seconds, then ByeByeEnded, which calls Application.Quit.
 */
namespace Menus
{
    using SmartUnity;
    using SmartUnity.MenuManagers;
    using UnityEngine;

    /// <summary> <see cref="Menu{T}"/> <see cref="ByeBye"/> for quit software <see cref="Application.Quit"/>. </summary>
    public class ByeBye : Menu<ByeBye>
    {
        #region Fields
        /// <summary>
        /// Seconds to wait before quitting, editable in the inspector.
        /// </summary>
        [SerializeField]
        private float byeByeEndedTime = 1f;
        #endregion Fields

        #region EventMethod
        public void Start()
        {
            TaskQueue _main = new TaskQueue();
            _main.AddWait(byeByeEndedTime);
            _main.AddTask(ByeByeEnded);
            _main.Start();
        }
        #endregion Methods

        #region 
        private void ByeByeEnded()
        {
            Application.Quit();
        }
        #endregion Methods
    }
}
