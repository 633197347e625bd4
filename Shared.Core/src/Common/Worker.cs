/*
 * Runs queued actions on a bounded number of background workers. Enqueue puts an action in a
 * capacity-limited queue and calls StartWorker, which starts another worker under m_threadLock
 * only while fewer than the limit are running and enough items are waiting. Each worker drains the
 * queue through NextItem and ProcessItems, then lowers the counters and calls StartWorker again.
 * _allThreadsFinishedEvent is signaled when no worker is running, and WaitForAllWorkersFinished
 * and Dispose rely on it. Subclasses can change how workers start, fetch items and run them
 * through the protected virtual members.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Shared.Core.Common
{
    public class Worker : IDisposable
    {
        /// <summary>
        /// First2Last workers take items from the front of the queue, and Last2First workers take
        /// them from the back.
        /// </summary>
        protected enum WorkerType
        {
            First2Last = 0,
            Last2First = 1,
        }

        public event Action ThreadFinished;
        public event Action AllThreadsFinished;

        protected readonly LimittedQueue<Action> _lstItems;
        protected readonly object m_threadLock;
        /// <summary>
        /// Counts running workers per direction and is only updated under m_threadLock.
        /// </summary>
        private readonly Dictionary<WorkerType, int> _dictActiveWorkers;
        /// <summary>
        /// Number of running workers. It is raised in StartWorker and lowered when a worker ends,
        /// both under m_threadLock.
        /// </summary>
        private volatile uint i_threadCount;
        private readonly uint i_threadLimit;
        private readonly uint i_threadThreshold;
        private readonly bool _bKeepOrder;
        protected readonly AutoResetEvent _enqueueEvent;
        private readonly ManualResetEvent _allThreadsFinishedEvent;

        public uint MaxWorker
        {
            get { return i_threadLimit; }
        }

        public Worker(uint threadLimit = 1, bool keepOrder = true, uint threadThreshold = 1, int capacity = 100)
        {
            this._bKeepOrder = keepOrder;
            this._lstItems = new LimittedQueue<Action>(capacity);
            this._dictActiveWorkers = new Dictionary<WorkerType, int>();
            this._enqueueEvent = new AutoResetEvent(false);
            // Starts signaled because no worker is running yet, so an early wait returns at once.
            this._allThreadsFinishedEvent = new ManualResetEvent(true);
            this.m_threadLock = new object();
            this.i_threadCount = 0;
            this.i_threadLimit = threadLimit;
            this.i_threadThreshold = threadThreshold;

            // A limit of zero would never start a worker, so it is rejected. The check runs after
            // the fields are assigned.
            if (threadLimit < 1)
            {
                throw new InvalidDataException();
            }

            // Each direction gets a zero entry so that StartWorker's dictionary lookups always
            // find their key.
            foreach (WorkerType workerType in Enum.GetValues(typeof(WorkerType)).OfType<WorkerType>())
            {
                this._dictActiveWorkers[workerType] = 0;
            }
        }

        #region Enqueue

        public void Enqueue(Action action)
        {
            // Once Dispose has begun, new work is refused; with a debugger attached, execution
            // breaks first.
            if (this._pDisposed)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                throw new ObjectDisposedException(GetType().Name);
            }

            this._lstItems.Enqueue(action);
            this._enqueueEvent.Set();

            StartWorker();
        }

        public void Enqueue<T>(T item, Action<T> action)
        {
            this.Enqueue(() => action(item));
        }

        public void ClearAndEnqueue(Action action)
        {
            // Drops the pending items in favor of this one, while running workers keep the action
            // they already hold.
            this._lstItems.ClearAndEnqueue(action);
            this._enqueueEvent.Set();

            StartWorker();
        }

        public void ClearAndEnqueue<T>(T item, Action<T> action)
        {
            this.ClearAndEnqueue(() => action(item));
        }

        #endregion Enqueue

        #region Worker

        private void StartWorker()
        {
            lock (this.m_threadLock)
            {
                // This early return skips the finally block, so the all-finished signal stays as
                // it was.
                if (this.i_threadCount >= this.i_threadLimit)
                {
                    return;
                }
                try
                {
                    int iCount = this._lstItems.Count;
                    // A new worker starts only when the queued count exceeds running workers times
                    // the threshold. Example: with a limit of 4, a threshold of 2 and 2 workers
                    // running, 5 queued items start a third worker, but 4 do not.
                    if (this.i_threadCount < this.i_threadLimit && iCount > this.i_threadCount * i_threadThreshold)
                    {
                        WorkerType workerType = WorkerType.First2Last;
                        int iLastActiveCount = this._dictActiveWorkers[workerType];

                        // With keepOrder, every worker uses First2Last, so items start in queue
                        // order. Otherwise the direction with the fewest running workers wins, and
                        // ties go to First2Last because the comparison is strict.
                        if (!this._bKeepOrder)
                        {
                            foreach (WorkerType workerT in Enum.GetValues(typeof(WorkerType)).OfType<WorkerType>())
                            {
                                if (this._dictActiveWorkers[workerT] < iLastActiveCount) // find the least active worker
                                {
                                    iLastActiveCount = this._dictActiveWorkers[workerT];
                                    workerType = workerT;
                                }
                            }
                        }

                        // The counters rise before the worker actually starts, so later calls
                        // already count it as running.
                        this.i_threadCount++;
                        this._dictActiveWorkers[workerType] = iLastActiveCount + 1;

                        this.Process(workerType);
                    }
                }
                finally
                {
                    // Runs after each attempt. When no worker is running and none was started,
                    // waiters are released and AllThreadsFinished is raised, which can happen
                    // repeatedly while idle.
                    if (this.i_threadCount == 0)
                    {
                        this._allThreadsFinishedEvent.Set();
                        this.AllThreadsFinished.Fire();
                    }
                    else
                    {
                        this._allThreadsFinishedEvent.Reset();
                    }
                }
            }
        }

        public void WaitForAllWorkersFinished()
        {
            while (true)
            {
                // Loops because an item enqueued after the signal can start a new worker.
                // StartWorker is called inside the lock, which the same thread re-enters, so the
                // count check sees its outcome.
                this._allThreadsFinishedEvent.WaitOne();
                lock (this.m_threadLock)
                {
                    this.StartWorker();
                    if (this.i_threadCount == 0)
                    {
                        break;
                    }
                }
            }
        }

        protected virtual void StartAsync(Action action)
        {
            CoreTools.RunAsync(this, action);
        }

        protected virtual void ProcessAsync(WorkerType workerType)
        {
            this.ProcessItems(workerType, ExecuteAction);
        }

        private void Process(WorkerType workerType)
        {
            // The counters are lowered in finally, so a worker that ends with an exception still
            // frees its slot. The following StartWorker picks up items queued meanwhile or signals
            // that all workers are done.
            StartAsync(() =>
            {
                try
                {
                    this.ProcessAsync(workerType);
                }
                finally
                {
                    lock (this.m_threadLock)
                    {
                        this.i_threadCount--;
                        this._dictActiveWorkers[workerType] = this._dictActiveWorkers[workerType] - 1;
                    }

                    this.ThreadFinished.Fire();
                    StartWorker();
                }
            });
        }

        #endregion Worker

        protected virtual bool NextItem(WorkerType workerType, out Action item)
        {
            switch (workerType)
            {
                case WorkerType.First2Last:
                    return this._lstItems.TryDequeue(out item);
                case WorkerType.Last2First:
                    return this._lstItems.TryGetLast(out item);
                default:
                    // An unknown value breaks into an attached debugger and then falls back to
                    // taking from the front.
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                    return this._lstItems.TryDequeue(out item);
            }
        }

        protected virtual void ProcessItems(WorkerType workerType, Action<Action> executeAction)
        {
            Action item;
            while (this.NextItem(workerType, out item))
            {
                // OperationCanceledException only skips that item; any other exception ends this
                // worker's loop and leaves through Process's finally.
                try
                {
                    executeAction(item);
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

        protected virtual void ExecuteAction(Action item)
        {
            item();
        }

        #region Misc

        /// <summary>
        /// Only removes pending items; actions a worker has already taken still run.
        /// </summary>
        public void Clear()
        {
            this._lstItems.Clear();
        }

        #region Dispose

        protected bool _pDisposed;

        public virtual void Dispose(ErrorHandling errorHandling = ErrorHandling.Log | ErrorHandling.Ui)
        {
            // Marking the worker disposed first stops Enqueue, then the wait lets running workers
            // drain what is left before the queue is disposed.
            this._pDisposed = true;
            this.WaitForAllWorkersFinished();
            this._lstItems.DisposeSafely(errorHandling);
        }

        void IDisposable.Dispose()
        {
            // Calls the overload with its default Log and Ui error handling.
            this.Dispose();
        }

        #endregion Dispose

        #endregion Misc
    }
}
