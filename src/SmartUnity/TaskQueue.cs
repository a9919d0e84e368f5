using System;
using System.Collections.Generic;
using SmartUnity.Tasks;

namespace SmartUnity
{
    /// <summary>
    /// Runs its tasks one after another once started, then raises Ended.
    /// </summary>
    public class TaskQueue
    {
        private readonly List<Action<Action>> tasks = new List<Action<Action>>();
        private int current;
        private bool destroyed;
        private CoroutineHandle waitHandle;

        public event Action Ended;

        public void AddTask(Action _task)
        {
            tasks.Add(_next =>
            {
                _task();
                _next();
            });
        }

        /// <summary>
        /// The task ends once every callback its condition handed out has been called.
        /// </summary>
        public void AddTaskCondition(Action<TaskCondition> _task)
        {
            tasks.Add(_next => new TaskCondition(_next).Run(_task));
        }

        public void AddWait(float _seconds)
        {
            tasks.Add(_next => waitHandle = Coroutine.WaitAndRun(_seconds, _next));
        }

        public void Start()
        {
            Next();
        }

        /// <summary>
        /// Stops the given queue: no further task runs and Ended is never raised.
        /// </summary>
        public void Destroy(TaskQueue _queue)
        {
            _queue.destroyed = true;
            Coroutine.KillCoroutines(_queue.waitHandle);
        }

        private void Next()
        {
            if (destroyed)
            {
                return;
            }

            if (current < tasks.Count)
            {
                bool done = false;
                tasks[current++](() =>
                {
                    // Each task moves the queue on once, however often its end is reported.
                    if (!done)
                    {
                        done = true;
                        Next();
                    }
                });
            }
            else
            {
                Ended?.Invoke();
            }
        }
    }
}
