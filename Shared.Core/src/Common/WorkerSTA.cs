/*
 * Runs queued work items on a single-threaded-apartment thread. StartAsync passes actions to
 * RunAsync with ApartmentState.STA; ProcessAsync drains the queue in a direct loop or, with
 * useRun, from a background loop that hands each item to this thread's Dispatcher while
 * Dispatcher.Run pumps it.
 */
#region using
using System;
using System.Threading;
using System.Windows.Threading;
#endregion

namespace Shared.Core.Common
{
    public class WorkerSTA : Worker
    {
        private readonly bool _bUseRun = false;

        /// <summary>
        /// Debug switch, off unless set: ProcessAsync then returns at once and queued items stay put.
        /// </summary>
        public static bool DebugSTA;

        public WorkerSTA(bool useRun=false, uint threadLimit = 1, bool keepOrder = true, uint threadThreshold = 10)
            : base(threadLimit, keepOrder, threadThreshold)
        {
            _bUseRun = useRun;
        }

        protected override void StartAsync(Action action)
        {
            this.RunAsync(action, null, ApartmentState.STA);
        }

        protected override void ProcessAsync(WorkerType workerType)
        {
            if (DebugSTA) return;

            bool run = true;

            if (_bUseRun)
            {
                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
                // Invoke blocks until the item finishes, so items run one at a time, at Background
                // priority, on the thread that called ProcessAsync.
                Action<Action> runItem = (item) => { dispatcher.Invoke(DispatcherPriority.Background, (Action)(()=> ExecuteAction(item))); };

                this.RunAsync(() => { while (run) ProcessItems(workerType, runItem); }, (Action<Exception>)null);
                Dispatcher.Run();
            }
            else
            {
                while (run)
                {
                    base.ProcessAsync(workerType);
                    // Waits up to 1000 ms for an enqueue signal; after a timeout the loop ends
                    // only if the list is empty, otherwise it drains again.
                    if (!_enqueueEvent.WaitOne(1000))
                    {
                        lock (_lstItems)
                        {
                            run = _lstItems.Count > 0;
                        }
                    }
                }
            }
        }
    }
}
