using log4net;
using log4net.Core;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Shared.Core.Common
{
    /// <summary>
    /// Abstract base class for all tasks
    /// </summary>
    public abstract class AbstractTask : IDisposable
    {
        /// <summary>
        /// Event triggered when StartTask finished (e.g. for cleanup purposes)
        /// </summary>
        public event Action<AbstractTask> TaskFinished;

        /// <summary>
        /// Reference to the running background thread
        /// </summary>
        private Task _task;

        /// <summary>
        /// For cancelling the background worker task
        /// </summary>
        protected readonly CancellationTokenSource _cancelTask;

        /// <summary>
        /// Class that holds the current task state
        /// </summary>
        protected readonly TaskControl _taskControl;

        /// <summary>
        /// Status message for any status except the statuses in _callStatusStr
        /// </summary>
        private string _strStatusMessage;

        /// <summary>
        /// Lock object that has to be held when accessing any data within this instance
        /// </summary>
        private readonly object _lckAccess;

        /// <summary>
        /// <see cref="Id"/>
        /// </summary>
        private readonly int _iId;

        /// <summary>
        /// Unique sequential id
        /// </summary>
        public int Id => _iId;

        /// <summary>
        /// name for the task
        /// </summary>
        public virtual string Name => GetType().Name;

        /// <summary>
        /// Get/Set if the task has started its execution
        /// Gets true if it finished already
        /// </summary>
        public bool HasStarted => IsFinished || _task != null;

        /// <summary>
        /// Gets true if the task has been aborted
        /// </summary>
        public bool IsAborted
        {
            get
            {
                // Read the state once so both comparisons test the same value even if another
                // thread changes it in between.
                TaskState state = _taskControl.State;
                return state == TaskState.Aborted || state == TaskState.Aborting;
            }
        }

        /// <summary>
        /// Gets true if the task is in waiting mode
        /// </summary>
        public bool IsWaiting
        {
            get
            {
                return _taskControl.State == TaskState.Waiting || _taskControl.State == TaskState.Resume;
            }
        }

        /// <summary>
        /// Gets true if the task is paused
        /// </summary>
        public bool IsPaused
        {
            get
            {
                return _taskControl.State == TaskState.Paused;
            }
        }

        /// <summary>
        /// Gets true if the task has been finished
        /// </summary>
        public bool IsFinished
        {
            get
            {
                // Aborting still counts as unfinished. A state not listed here throws, so a new
                // TaskState member must be added to this switch.
                switch (_taskControl.State)
                {
                    case TaskState.Completed:
                    case TaskState.Failed:
                    case TaskState.Aborted:
                        return true;
                    case TaskState.Pending:
                    case TaskState.Initializing:
                    case TaskState.Waiting:
                    case TaskState.Processing:
                    case TaskState.Paused:
                    case TaskState.Resume:
                    case TaskState.Aborting:
                        return false;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Get a description of the task input
        /// </summary>
        public virtual string Input => "";

        /// <summary>
        /// Get a description of the task output
        /// </summary>
        public virtual string Output => "";

        /// <summary>
        /// Get the task control instance allowing to abort, pause and resume the task
        /// </summary>
        public TaskControl TaskControl => _taskControl;

        /// <summary>
        /// Default ctor
        /// </summary>
        protected AbstractTask()
        {
            _lckAccess = new object();
            // The static counter is shared by all subclasses and incremented atomically, so ids
            // stay unique under concurrent construction. The first task gets 1.
            _iId = Interlocked.Increment(ref _iTasksStarted);
            _cancelTask = new CancellationTokenSource();
            _taskControl = new TaskControl(_cancelTask, TaskState.Pending, null);
        }

        /// <summary>
        /// Abort the task and wait for it to be finished
        /// This method may only be called once
        /// </summary>
        /// <returns></returns>
        public async Task AbortAsync()
        {
            // Cancellation is requested before WorkAsync runs, so the token-based checks in that
            // run already see it.
            _cancelTask.Cancel();
            // A run in flight is awaited itself, since WorkAsync returns at once for it.
            Task task;
            lock (_lckAccess)
                task = _task;
            await (task ?? WorkAsync()).ConfigureAwait(false);
        }

        /// <summary>
        /// Update the task state
        /// </summary>
        private void UpdateStatus(TaskState status, string strStatusMessage)
        {
            // update state
            _taskControl.State = status;
            _strStatusMessage = strStatusMessage;
        }

        /// <summary>
        /// Get the status of the handler
        /// </summary>
        /// <returns></returns>
        public Pair<TaskState, string> GetStatus()
        {
            // get asynchronous at first in case operation finished in the meantime
            TaskState state = _taskControl.State;

            // States listed here ask the subclass for a live string. Pending, Waiting, Resume,
            // Failed and Aborted return the stored message instead, e.g. the exception text after
            // a failure.
            string strStatusMessage;
            switch (state)
            {
                case TaskState.Initializing:
                case TaskState.Processing:
                case TaskState.Paused:
                case TaskState.Completed:
                case TaskState.Aborting:
                    strStatusMessage = GetStatusString();
                    break;
                default:
                    strStatusMessage = _strStatusMessage;
                    break;
            }

            return new Pair<TaskState, string>(state, strStatusMessage);
        }

        /// <summary>
        /// Initialize and start the task
        /// </summary>
        /// <returns></returns>
        public async Task InitializeAsync()
        {
            try
            {
                _taskControl.Check();

                // The check and the switch to Initializing happen under one lock, so only one
                // caller initializes. Any later call, or a call in a state other than Pending,
                // returns at once.
                lock (_lckAccess)
                {
                    if (_taskControl.State != TaskState.Pending)
                    {
                        return;
                    }

                    // reset status and startTask to non-cancelled for this task
                    UpdateStatus(TaskState.Initializing, "");
                }

                // do actual work
                await DoInitializeAsync().ConfigureAwait(false);

                // Checking again after DoInitializeAsync stops a cancellation made during
                // initialization from reaching Waiting.
                _taskControl.Check();
                UpdateStatus(TaskState.Waiting, "Ready for execution");
            }
            catch (OperationCanceledException)
            {
                _taskControl.State = TaskState.Aborted;
                await WorkAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // The message stored here is what GetStatus reports for Failed.
                e.Handle(this, ErrorHandling.Log | ErrorHandling.Ui);
                UpdateStatus(TaskState.Failed, e.Message);
                await WorkAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Do the actual work
        /// </summary>
        /// <returns></returns>
        protected abstract Task DoWorkAsync();

        /// <summary>
        /// Do-nothing implementation by default.
        /// </summary>
        /// <returns></returns>
        protected virtual Task DoInitializeAsync()
        {
            // Task.Delay(0) returns an already completed task.
            return Task.Delay(0);
        }

        /// <summary>
        /// Get a string representing the state of this task
        /// </summary>
        /// <returns></returns>
        protected abstract string GetStatusString();

        /// <summary>
        /// Get a string representing the state of this task
        /// </summary>
        /// <returns></returns>
        protected virtual string GetStatusString(ITimeRemainingInfo tre, string msg)
        {
            string strPrg = tre?.GetProgressString();
            // Example: progress "50%" and msg "copying" give "50%: copying". With msg null the
            // result is "50%", and with no progress it is "copying".
            string strStatus = msg == null ? strPrg : strPrg == null ? msg : strPrg + ": " + msg;
            if (string.IsNullOrWhiteSpace(strStatus))
            {
                // A finished task with no text reports an empty string. An unfinished one reports
                // "No Status".
                return IsFinished ? "" : "No Status";
            }
            return strStatus;
        }

        /// <summary>
        /// Dispose, overriding default dispose result
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Run the actual task and wait for it to be finished
        /// </summary>
        /// <returns></returns>
        public async Task WorkAsync()
        {
            Task task;

            // set initial state
            lock (_lckAccess)
            {
                // Resume is turned into Processing before initialization is attempted.
                if (_taskControl.State == TaskState.Resume)
                {
                    _taskControl.State = TaskState.Processing;
                }
            }

            if (!IsFinished)
            {
                await InitializeAsync().ConfigureAwait(false);
            }

            // set up background worker
            lock (_lckAccess)
            {
                // This is true while a run is in flight or after the task finished. Such callers
                // return without awaiting the running task.
                if (HasStarted)
                {
                    if (_task != null && (_taskControl.State == TaskState.Paused || _taskControl.State == TaskState.Resume))
                    {
                        _taskControl.State = TaskState.Processing;
                    }
                    return;
                }

                // Task.Run is given the token, so a cancellation made before the delegate starts
                // makes the await below throw OperationCanceledException.
                CancellationToken token = _cancelTask.Token;
                // _task is assigned under the lock so a concurrent caller sees HasStarted as true.
                _task = task = Task.Run(ExecuteAsync, token);
            }

            // wait for task to be finished
            try
            {
                await task.ConfigureAwait(false);
            }
            finally
            {
                lock (_lckAccess)
                {
                    // Once cleared, HasStarted depends only on IsFinished.
                    _task = null;
                }
            }
        }

        private async Task ExecuteAsync()
        {
            try
            {
                // Returning here still runs the finally block, so TaskFinished fires and Dispose
                // is called.
                if (IsFinished) return;

                _taskControl.Check();
                lock (_lckAccess)
                {
                    // A pending abort is completed here. Only Waiting may go on to Processing.
                    if (_taskControl.State == TaskState.Aborting)
                    {
                        _taskControl.State = TaskState.Aborted;
                    }
                    if (_taskControl.State == TaskState.Aborted) return;
                    if (_taskControl.State != TaskState.Waiting)
                    {
                        // The exception is caught below and leaves the task in Failed.
                        CoreTools.DebuggerBreak();
                        throw new InvalidDataException("Task was started from invalid state " + _taskControl.State);
                    }
                    _taskControl.State = TaskState.Processing;
                }

                _taskControl.Check();
                await DoWorkAsync().ConfigureAwait(false);
                // Checking after the work keeps a cancellation during DoWorkAsync from ending as
                // Completed.
                _taskControl.Check();
                _taskControl.State = TaskState.Completed;
            }
            catch (OperationCanceledException)
            {
                _taskControl.State = TaskState.Aborted;
            }
            catch (Exception e)
            {
                e.Handle(this, ErrorHandling.Log | ErrorHandling.Ui);
                UpdateStatus(TaskState.Failed, e.Message);
            }
            finally
            {
                try
                {
                    // Handlers run before Dispose, and the inner finally makes Dispose run even if
                    // a handler throws.
                    TaskFinished.Fire(this);
                    if (_taskControl.State == TaskState.Aborted)
                    {
                        // This clears the stored message, which GetStatus returns for Aborted.
                        UpdateStatus(TaskState.Aborted, null);
                    }
                }
                finally
                {
                    Dispose();
                }
            }
        }

        /// <summary>
        /// Unique start id
        /// </summary>
        private static int _iTasksStarted;
    }
}
