using System;

namespace SmartUnity.Tasks
{
    /// <summary>
    /// A queued task that ends when every callback handed out by Condition has been called, or when
    /// CheckCondition finds none pending. It never ends on its own if it handed out none.
    /// </summary>
    public class TaskCondition
    {
        private readonly Action ended;
        private int pending;
        private bool conditioned;
        private bool running;
        private bool done;

        internal TaskCondition(Action _ended)
        {
            ended = _ended;
        }

        internal void Run(Action<TaskCondition> _task)
        {
            // Callbacks called while the task body runs are only counted, so the task cannot end
            // before the body has handed out all of them.
            running = true;
            _task(this);
            running = false;
            if (conditioned)
            {
                CheckCondition();
            }
        }

        public Action Condition()
        {
            return Condition(null);
        }

        public Action Condition(Action _onReached)
        {
            conditioned = true;
            pending++;
            bool reached = false;
            return () =>
            {
                if (reached)
                {
                    return;
                }
                reached = true;
                pending--;
                _onReached?.Invoke();
                if (!running)
                {
                    CheckCondition();
                }
            };
        }

        public void CheckCondition()
        {
            if (done || pending > 0)
            {
                return;
            }
            done = true;
            ended();
        }
    }
}
