/*
 * Estimates the time left for a progress value that runs from 0 to 1, and formats it as a
 * percentage string. Each GetProgress call reads the subclass's GetProgressValue and measures the
 * time and progress change since the last recorded sample. From that it projects how long a full
 * run would take. Up to ten recent projections are blended, with newer ones weighted more, and
 * then scaled by the fraction still left. Subclasses supply the value either directly or as a
 * count against a total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Shared.Core.Common
{
    public abstract class TimeRemainingInfo : ITimeRemainingInfo
    {
        class IntervalInfo
        {
            public TimeSpan Interval { get; private set; }
            public double Progress { get; private set; }
            public long Ticks100Percent { get; private set; }

            public IntervalInfo(TimeSpan interval, double progress)
            {
                Interval = interval;
                Progress = progress;
                // Projects the duration of a whole run at this interval's rate, e.g. 2 seconds for
                // a 0.05 gain gives 40 seconds.
                Ticks100Percent = (long)(interval.Ticks / progress);
            }
        }

        /// <summary>
        /// Holds the projections newest first, at most ten, and serves as the lock for all sample
        /// state.
        /// </summary>
        private readonly List<IntervalInfo> _lstIntervals;
        private DateTime _dtLast;
        private double _fLastProgress;

        protected TimeRemainingInfo()
        {
            _lstIntervals = new List<IntervalInfo>();
            _fLastProgress = 0;
        }

        public abstract double GetProgressValue();

        public virtual (double, string) GetProgress()
        {
            double fProgress = GetProgressValue();

            DateTime dtNow = DateTime.Now;

            // Estimate how long it will take to get to 100%
            long llTicksTo100 = -1;

            lock (_lstIntervals)
            {
                // Note when we started and our initial progress
                bool bAdd = true;
                // The first call only records the starting time and progress.
                if (_dtLast != default)
                {
                    var info = new IntervalInfo(dtNow - _dtLast, fProgress - _fLastProgress);
                    // Gains of 0.0001 or less do not move the last sample, so a slow stretch
                    // builds up into one longer interval.
                    bAdd = Math.Abs(info.Progress) > 0.0001;

                    if (bAdd)
                    {
                        // Data gap (resumed the abort/pause state), so clear all previous progress indicators
                        if (!CoreTools.IsEmpty(_lstIntervals) && info.Ticks100Percent > _lstIntervals.First().Ticks100Percent * 10)
                        {
                            // A projection more than ten times the newest one is treated as a
                            // pause, so the history is dropped and this interval is not stored
                            // either.
                            _lstIntervals.Clear();
                        }
                        else
                        {
                            _lstIntervals.Insert(0, info);
                            if (_lstIntervals.Count > 10)
                            {
                                // Drops the oldest entry to keep the cap of ten.
                                _lstIntervals.RemoveAt(_lstIntervals.Count - 1);
                            }
                        }
                    }
                }

                if (bAdd)
                {
                    _dtLast = dtNow;
                    _fLastProgress = fProgress;
                }

                // The blend runs from oldest to newest, seeded with the oldest projection, and
                // each step keeps two thirds of the running value plus one third of the next. For
                // example, 30s followed by 60s gives 40s.
                if (_lstIntervals.Count >= 1)
                {
                    // Compute average percentage-based progress intervals over the last parts to provide a better estimate for progress
                    llTicksTo100 = _lstIntervals
                        .AsEnumerable()
                        .Reverse()
                        .Skip(1)
                        .Aggregate(_lstIntervals.Last().Ticks100Percent /*seed*/, (iPrev, info) => iPrev * 2 / 3 + info.Ticks100Percent / 3);
                }
            }

            string strProgress = null;
            if (llTicksTo100 > 0)
            {
                // For example, a 40s projection at 0.75 progress leaves 10s.
                TimeSpan tsProgress = TimeSpan.FromTicks((long)(llTicksTo100 * (1 - fProgress)));
                strProgress = " (" + CoreTools.MakeNiceTimeSpan(tsProgress, false) + ")";
            }

            return (fProgress, $"{fProgress * 100:0.00}%" + (string.IsNullOrWhiteSpace(strProgress) ? "" : strProgress));
        }

        public virtual string GetProgressString()
        {
            return GetProgress().Item2;
        }
    }

    public class TimeRemainingInfoPercent : TimeRemainingInfo
    {
        private double _dPercent;

        public override double GetProgressValue()
        {
            return _dPercent;
        }

        public void SetProgress(double dProgress)
        {
            _dPercent = dProgress;
        }
    }

    public class TimeRemainingInfoTotal : TimeRemainingInfo
    {
        private long _iCurrent;
        private readonly long _iTotal;

        public TimeRemainingInfoTotal(long iTotal)
        {
            _iCurrent = 0;
            _iTotal = iTotal;
        }

        public TimeRemainingInfoTotal(long iTotal, long iCurrent)
        {
            _iCurrent = iCurrent;
            _iTotal = iTotal;
        }

        /// <summary>
        /// The interlocked increment lets several threads count without losing updates.
        /// </summary>
        public long Increment()
        {
            // Increment current count by 1, and return the new value
            return Interlocked.Increment(ref _iCurrent);
        }

        public override double GetProgressValue()
        {
            // A zero total reports no progress instead of dividing by zero.
            if (_iTotal == 0)
            {
                return 0;
            }

            return _iCurrent / (double)_iTotal;
        }
    }
}
