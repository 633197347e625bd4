/*
 * Controls pausing and cancelling of a running job through one TaskState value. The State setter
 * saves the state a pause interrupts and later restores it. It also opens or closes a wait gate,
 * and cancels the CancellationTokenSource on a failing or aborting state. Worker code calls Check
 * at safe points: Check returns while running, waits while paused, and throws once the job has
 * failed or is aborting. Cancelling the token from outside reaches OnCancelled, which moves the
 * state to Aborting.
 */
using Shared.Core.Interfaces;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
namespace Shared.Core.Common
{
    public class TaskControl : ITaskControlListener
    {
        /// <summary>
        /// Set once in the constructor to a TaskControlListener that wraps only this instance.
        /// </summary>
        TaskControlListener _listener;
        public bool IsPaused
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _stateBeforePause.HasValue; }
        }
        TaskState _state;
        /// <summary>
        /// Holds the state a pause interrupted; it is non-null exactly while paused, which is what
        /// IsPaused reads.
        /// </summary>
        TaskState? _stateBeforePause;
        public TaskState State
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // When a callback is given, every read asks it for the state and stores the answer
                // through the setter. That way its pause and cancel effects run before the value
                // is returned.
                if (_updateStateOnCheck != null)
                    State = _updateStateOnCheck.Invoke();
                return _state;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Entering a pause saves the interrupted state once; a repeated Paused keeps the
                // first saved value.
                if (value == TaskState.Paused && !_stateBeforePause.HasValue)
                    _stateBeforePause = _state;
                if (IsPaused)
                    switch (value)
                    {
                        case TaskState.Processing:
                        case TaskState.Completed:
                            // Leaving a pause with Processing or Completed brings back the saved
                            // state rather than the given one: Waiting, then Paused, then
                            // Processing leaves Waiting.
                            _state = _stateBeforePause ?? value;
                            _stateBeforePause = null;
                            break;

                        case TaskState.Pending:
                        case TaskState.Initializing:
                        case TaskState.Waiting:
                            _state = value;
                            _stateBeforePause = null;
                            break;

                        case TaskState.Paused:
                        case TaskState.Resume:
                            _state = value;
                            break;

                        case TaskState.Failed:
                        case TaskState.Aborted:
                        case TaskState.Aborting:
                            _state = value;
                            _stateBeforePause = null;
                            break;

                        default:
                            throw new ArgumentOutOfRangeException(Translate.Key469, value, null);
                    }
                else
                {
                    // Outside a pause _stateBeforePause is null here, so this stores value.
                    _state = _stateBeforePause ?? value;
                    _stateBeforePause = null;
                }
                switch (value)
                {
                    case TaskState.Pending:
                    case TaskState.Initializing:
                    case TaskState.Waiting:
                    case TaskState.Processing:
                    case TaskState.Completed:
                        // Opens the gate, so any Check blocked in a paused state wakes up.
                        _eventRunning.Set();
                        break;

                    case TaskState.Paused:
                    case TaskState.Resume:
                        // Closes the gate, so Check waits on it.
                        _eventRunning.Reset();
                        break;

                    case TaskState.Failed:
                    case TaskState.Aborted:
                    case TaskState.Aborting:
                        _eventRunning.Set();
                        // Cancel runs OnCancelled, which keeps this state; the guard stops a second
                        // Cancel.
                        if (!_cancelTokenSource.IsCancellationRequested)
                            _cancelTokenSource.Cancel();
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(Translate.Key469, value, null);
                }
            }
        }
        /// <summary>
        /// Optional; when null, State only returns the stored value.
        /// </summary>
        readonly Func<TaskState> _updateStateOnCheck;
        /// <summary>
        /// Signalled whenever the state is not a paused one; Check blocks on it.
        /// </summary>
        readonly ManualResetEventSlim _eventRunning;
        readonly CancellationTokenSource _cancelTokenSource;
        public TaskControlListener Listener
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _listener; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _listener = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TaskControl(CancellationTokenSource cancelTokenSource, TaskState state = TaskState.Pending, Func<TaskState> updateStateOnCheck = null)
        {
            Listener = new TaskControlListener(new[] { this });
            _eventRunning = new ManualResetEventSlim(false);
            _updateStateOnCheck = updateStateOnCheck;
            if (cancelTokenSource is null)
                cancelTokenSource = new CancellationTokenSource();
            // Stored before State is first set, because a Failed, Aborted or Aborting initial
            // state cancels this source inside the setter.
            _cancelTokenSource = cancelTokenSource;
            State = state;
            CancellationToken token = cancelTokenSource.Token;
            // Cancelling the token from outside reaches OnCancelled, which turns the state to
            // Aborting.
            token.Register(OnCancelled);
            if (token.IsCancellationRequested)
                OnCancelled();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Check()
        {
            while (true)
            {
                switch (State)
                {
                    case TaskState.Pending:
                    case TaskState.Initializing:
                    case TaskState.Waiting:
                    case TaskState.Processing:
                    case TaskState.Completed:
                        return;
                    case TaskState.Paused:
                    case TaskState.Resume:
                        // Waits at most one second before reading State again, so a state supplied
                        // by the callback is still read at least once a second.
                        _eventRunning.Wait(TimeSpan.FromSeconds(1.0));
                        break;
                    case TaskState.Failed:
                    case TaskState.Aborted:
                    case TaskState.Aborting:
                        // Failed, Aborted and Aborting all stop the job by throwing, so worker
                        // code unwinds through its cancellation path.
                        throw new OperationCanceledException();
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnCancelled()
        {
            // A state that already ends the job stays.
            if (_state != TaskState.Failed && _state != TaskState.Aborted)
                State = TaskState.Aborting;
        }
    }
}
