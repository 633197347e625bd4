/*
 * Tracks a shared list of AbstractTask objects and runs them through two dataflow blocks, using a
 * strategy to limit which tasks run at once. Enqueue adds a task and posts it to the init block,
 * where InitializeAsync runs and then StartTasks is called. StartTasks scans all tasks and
 * collects the types that count as running. It then posts the waiting tasks that the strategy
 * allows to the work block, which calls WorkAsync. A finished task, or any change to Options,
 * starts another scheduling pass. The _tasks list is the lock that guards both _tasks and
 * _postedTasks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;


namespace Shared.Core.Common
{
    public class TaskManager
    {
        #region "Types"

        /// <summary>
        /// Checked in StartTask: OnePerType lets one task of each concrete type run at a time, and
        /// Single lets one task run in all.
        /// </summary>
        public enum ETaskStrategy
        {
            OnePerType,
            Single,
        }

        /// <summary>
        /// Each setter raises PropertyChanged on every assignment, even when the value is the same;
        /// TaskManager reacts to any change by scheduling again.
        /// </summary>
        public class TaskLauncherOptions : INotifyPropertyChanged
        {
            private ETaskStrategy _strategy;
            public ETaskStrategy Strategy
            {
                get
                {
                    return _strategy;
                }
                set
                {
                    _strategy = value;
                    OnPropertyChanged("Strategy");
                }
            }

            private bool _bSkipPausedTasks;
            public bool SkipPausedTasks
            {
                get
                {
                    return _bSkipPausedTasks;
                }
                set
                {
                    _bSkipPausedTasks = value;
                    OnPropertyChanged("SkipPausedTasks");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            protected virtual void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            /// <summary>
            /// Raises a Strategy change without altering the value, so listeners run another
            /// scheduling pass.
            /// </summary>
            public void TriggerStart()
            {
                OnPropertyChanged("Strategy");
            }
        }

        #endregion

        #region "Delegates"

        public event Action<AbstractTask[]> TasksStarted;

        #endregion

        #region "Attributes"

        /// <summary>
        /// _initTasks runs InitializeAsync and then schedules; _workTasks runs WorkAsync.
        /// </summary>
        private readonly ActionBlock<AbstractTask>  _initTasks;
        private readonly ActionBlock<AbstractTask>  _workTasks;
        private readonly List<AbstractTask>         _tasks;
        /// <summary>
        /// Tasks posted to _workTasks whose TaskFinished has not yet fired; StartTasks uses this
        /// set to count a task as running before its state leaves Waiting.
        /// </summary>
        private readonly HashSet<AbstractTask>      _postedTasks;

        private readonly TaskLauncherOptions _taskLauncherOptions;

        #endregion

        #region "Properties"

        /// <summary>
        /// Takes a copy under the lock, so callers can iterate it while tasks are added or removed.
        /// </summary>
        public IList<AbstractTask> Tasks
        {
            get
            {
                lock (_tasks)
                {
                    return _tasks.ToList();
                }
            }
        }

        public TaskLauncherOptions Options
        {
            get
            {
                return _taskLauncherOptions;
            }
        }
        #endregion

        #region "Constructor"

        public TaskManager()
        {
            _tasks = new List<AbstractTask>();
            _postedTasks = new HashSet<AbstractTask>();

            // After initialization, the new task is one of the waiting candidates, so a scheduling
            // pass runs right away.
            Func<AbstractTask, Task>            actionInit  = async t =>
            {
                await t.InitializeAsync().ConfigureAwait(false);
                StartTasks();
            };

            // Parallelism is unbounded here, so the limit on running tasks comes only from what
            // StartTasks chooses to post.
            _initTasks      = new ActionBlock<AbstractTask>(actionInit, 
                new ExecutionDataflowBlockOptions { MaxDegreeOfParallelism = DataflowBlockOptions.Unbounded, EnsureOrdered = true });

            Func<AbstractTask, Task>            actionWork  = async t =>
            {
                await t.WorkAsync().ConfigureAwait(false);
            };

            _workTasks      = new ActionBlock<AbstractTask>(actionWork,
                new ExecutionDataflowBlockOptions { MaxDegreeOfParallelism = DataflowBlockOptions.Unbounded, EnsureOrdered = true });

            // These values are set before the handler is attached at the next step, so they do not
            // start a scheduling pass.
            _taskLauncherOptions = new TaskLauncherOptions
            {
                Strategy            = ETaskStrategy.Single,
                SkipPausedTasks     = true,
            };
            _taskLauncherOptions.PropertyChanged += OnTaskLauncherOptionsChanged;
        }

        private void OnTaskLauncherOptionsChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any option change, whichever property it is, hands StartTasks to CoreTools.RunAsync.
            CoreTools.RunAsync(this, StartTasks);
        }

        /// <summary>
        /// Returns true if a task should be started, when one task of a certain type is already running
        /// </summary>
        protected virtual bool StartTask(ICollection<Type> running, ETaskStrategy strategy, AbstractTask task)
        {
            // Example: running = {A} and the task is of type B: OnePerType returns true and Single
            // returns false; if running is empty, both return true.
            switch (strategy)
            {
                case ETaskStrategy.OnePerType:
                    return !running.Contains(task.GetType());
                case ETaskStrategy.Single:
                    return running.IsEmpty();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Posts straight to the work block without consulting the strategy. The Contains check
        /// attaches the finish handler only the first time a task is added.
        /// </summary>
        public void Start(AbstractTask task)
        {
            lock (_tasks)
            {
                if(!_tasks.Contains(task))
                {
                    task.TaskFinished           += TaskOnTaskFinished;
                    _tasks.Add(task);
                }
                _workTasks.Post(task);
                _postedTasks.Add(task);
            }
            // Raised after the lock is released, so handlers run without holding it.
            TasksStarted.Fire(new[] { task });
        }

        public void StartTasks()
        {
            // Filled under the lock, and TasksStarted is raised for the whole batch only after the
            // lock is released.
            List<AbstractTask>  started             = new List<AbstractTask>();
            lock (_tasks)
            {
                HashSet<Type>       running             = new HashSet<Type>();
                List<AbstractTask>  waitingTasks        = new List<AbstractTask>();
                var         strategy            = _taskLauncherOptions.Strategy;

                // determine already running tasks
                foreach(var task in _tasks)
                {
                    // A posted job reads Waiting until its work begins; it counts as running, so
                    // it is not posted again and blocks what the strategy forbids.
                    bool bPosted = _postedTasks.Contains(task) && task.TaskControl.State == TaskState.Waiting;
                    // A waiting task that has not been posted yet is a candidate to start.
                    if (task.IsWaiting && !bPosted)
                    {
                        waitingTasks.Add(task);
                        continue;
                    }
                    // A task that has not started, or has finished, does not count as running
                    // unless it is still marked as posted.
                    if (!bPosted && (!task.HasStarted || task.IsFinished))
                        continue;
                    // With SkipPausedTasks, a paused task does not block others under the
                    // strategy.
                    if (_taskLauncherOptions.SkipPausedTasks && task.IsPaused) 
                        continue;
                    running.Add(task.GetType());
                }

                // check which of the waiting tasks we are going to start
                foreach (var task in waitingTasks)
                {
                    // running grows after each post, so the order of the list decides. Example
                    // under Single with nothing running: the first waiting task passes, and the
                    // second then sees a non-empty set and is skipped.
                    if (!StartTask(running, strategy, task))
                        continue;

                    _workTasks.Post(task);
                    _postedTasks.Add(task);
                    running.Add(task.GetType());
                    started.Add(task);
                }
            }
            if(!started.IsEmpty())
                TasksStarted.Fire(started.ToArray());
        }

        /// <summary>
        /// Detaches the handler and clears the posted mark under the lock, then schedules again
        /// outside the lock.
        /// </summary>
        private void TaskOnTaskFinished(AbstractTask task)
        {
            lock (_tasks)
            {
                task.TaskFinished -= TaskOnTaskFinished;
                _postedTasks.Remove(task);
            }
            StartTasks();
        }

        /// <summary>
        /// The task is not posted for work here; once InitializeAsync finishes, StartTasks decides
        /// when it runs.
        /// </summary>
        public void Enqueue(AbstractTask task)
        {
            lock (_tasks)
            {
                task.TaskFinished           += TaskOnTaskFinished;
                _tasks.Add(task);
            }
            _initTasks.Post(task);
        }

        /// <summary>
        /// Remove finished tasks
        /// </summary>
        public void Cleanup()
        {
            lock (_tasks)
            {
                // The index advances only when nothing is removed, because RemoveAt shifts later
                // items down into position c.
                for (int c = 0; c < _tasks.Count; )
                {
                    if (_tasks[c].IsFinished)
                        _tasks.RemoveAt(c);
                    else ++c;
                }
            }
        }

#endregion
    }
}
