/*
 * Runs a job over and over, first after an initial delay and then about one period apart, by
 * taking each run's duration off the next wait. Each wait is a fresh one-shot Timer, or an
 * immediate CoreTools.RunAsync when the wait is zero or less. The lock and idle event keep at most
 * one run pending or running.
 */
using System;
using System.Threading;

namespace Shared.Core.Common
{
    public class PeriodicTimer : IDisposable
    {
        bool _bDisposed = false;
        readonly Action _cbAction;
        Timer _timer;
        readonly TimeSpan _spanDelay;
        readonly TimeSpan _spanPeriod;
        readonly TimeSpan _spanInfinite;
        readonly object _lckSync;
        readonly ManualResetEvent _evIdle;

        public PeriodicTimer(Action cbAction, TimeSpan spanDelay, TimeSpan spanPeriod)
        {
            _cbAction = cbAction;
            _spanDelay = spanDelay;
            _spanPeriod = spanPeriod;

            _spanInfinite = Timeout.InfiniteTimeSpan;

            _lckSync = new Object();
            _evIdle = new ManualResetEvent(true);

            Start(_spanDelay);
        }

        void Start(TimeSpan delay)
        {
            lock (_lckSync)
            {
                if (_bDisposed || !_evIdle.WaitOne(0))
                    return;

                _evIdle.Reset();

                if (delay.TotalMilliseconds > 0)
                {
                    _timer = new Timer(TimerElapsed, null, delay, _spanInfinite);
                }
                else
                {
                    CoreTools.RunAsync(this,
                        () =>
                        {
                            TimerElapsed(null);
                        }, null);
                }
            }
        }

        void TimerElapsed(Object state)
        {
            TimeSpan tsExecute;

            try
            {
                DateTime dtStart = DateTime.Now;

                // A run still pending at Dispose does not call the job.
                if (!_bDisposed)
                    CoreTools.Fire(_cbAction);

                tsExecute = DateTime.Now - dtStart;
            }
            finally
            {
                _evIdle.Set();

                CoreTools.SaveDispose(ref _timer, ErrorHandling.Log);
            }

            // A 10 s period with a 3 s job waits 7 s; a 12 s job gives -2 s, so Start runs at
            // once. If the try block throws, this line is never reached and no next run is
            // scheduled.
            TimeSpan tsDelay = _spanPeriod - tsExecute;

            Start(tsDelay);
        }

        public void Dispose()
        {
            _bDisposed = true;

            lock (_lckSync)
            {
                // A run still pending is brought forward, so it skips the job and ends at once.
                try { _timer?.Change(TimeSpan.Zero, _spanInfinite); }
                catch (ObjectDisposedException) { }
                // The lock is still held here, so a run ending during this wait blocks in Start
                // until Dispose returns and then sees the flag; the wait gives up after 500 ms
                // even if the job is still running.
                _evIdle.WaitOne(TimeSpan.FromMilliseconds(500));
            }
        }
    }
}
