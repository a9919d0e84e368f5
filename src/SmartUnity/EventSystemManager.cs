using System;

namespace SmartUnity
{
    /// <summary>
    /// The click lock of the UI: a click runs only while clicks are enabled and no other click is
    /// still running, and holds the lock until it calls its release callback.
    /// </summary>
    public static class EventSystemManager
    {
        private static bool clickEnabled = true;
        private static int clickRunning;
        private static int clickLast;
        private static int clickFrame = -1;

        /// <summary>
        /// Runs _onClick after clickDelay seconds, giving it the callback that releases the click.
        /// </summary>
        public static void Click(Action<Action> _onClick, float clickDelay = 0.2f)
        {
            if (!clickEnabled || clickRunning != 0)
            {
                return;
            }

            int click = ++clickLast;
            clickRunning = click;
            clickFrame = UnityEngine.Time.frameCount;

            // Only the running click can release the lock, and only once.
            Action release = () =>
            {
                if (clickRunning == click)
                {
                    clickRunning = 0;
                }
            };

            if (clickDelay > 0f)
            {
                Coroutine.WaitAndRun(clickDelay, () => _onClick(release));
            }
            else
            {
                _onClick(release);
            }
        }

        public static void DisableClick()
        {
            clickEnabled = false;
        }

        public static void EnableClick()
        {
            clickEnabled = true;
        }

        /// <summary>
        /// Whether a click is accepted now, counting the click taken in this very frame as accepted.
        /// </summary>
        public static bool ClickEnabledBuffer()
        {
            return clickEnabled && (clickRunning == 0 || clickFrame == UnityEngine.Time.frameCount);
        }
    }
}
