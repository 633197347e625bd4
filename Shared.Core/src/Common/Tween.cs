/*
 * Animates a struct value from a start value to an end value over a time span, following an easing
 * curve. Tween<T> holds the timing state (current time, duration, and Running, Paused or Stopped)
 * and the resolved easing delegate. Each recomputation passes start, end and a compute delegate to
 * the apply-progress callback given to the constructor, and that callback turns the numbers into a
 * T. An animation must be set before Start, and Update is then called with elapsed time until the
 * tween stops itself at Duration. Calculate and CalculateFromPrevious evaluate the curve at a
 * given time without touching that state, and DoubleTween supplies the callback for double.
 */
using System;
using System.IO;

namespace Shared.Core.Common
{
    public class Tween<T> : ITween<T>, ITween where T : struct
    {
        private readonly DTweenApplyProgress<T> _cbApplyProgress;
        /// <summary>
        /// Holds the chosen transition and equation pair together with the delegate
        /// Animation.Resolve returned for it, so both change with one reference write.
        /// </summary>
        private Pair<Pair<TweenTransition, TweenEquation?>, Animation.DAnimation> _curAnimation;

        public Tween(DTweenApplyProgress<T> cbApplyProgress)
        {
            this._cbApplyProgress = cbApplyProgress;
            if (this._cbApplyProgress == null)
            {
                throw new ArgumentNullException("cbApplyProgress");
            }
            // The default easing is Expo with EaseOut. Going through the Animation setter resolves
            // its delegate here, so Start can run without further setup.
            this.Animation = new Pair<TweenTransition, TweenEquation?>(TweenTransition.Expo, TweenEquation.EaseOut);
            this.State = TweenState.Stopped;
        }

        public TimeSpan CurrentTime
        {
            get;
            private set;
        }

        public TimeSpan Duration
        {
            get;
            private set;
        }

        public T StartValue
        {
            get;
            private set;
        }

        public T EndValue
        {
            get;
            private set;
        }

        public Pair<TweenTransition, TweenEquation?> Animation
        {
            get
            {
                if (this._curAnimation == null)
                {
                    return null;
                }
                return this._curAnimation.V1;
            }
            set
            {
                // A pair that cannot be resolved leaves the previous animation in place instead of
                // throwing, so Animation can read back a different value than was just assigned.
                Animation.DAnimation dAnimation = Shared.Core.Common.Animation.Resolve(value);
                if (dAnimation == null)
                {
                    return;
                }
                this._curAnimation = new Pair<Pair<TweenTransition, TweenEquation?>, Animation.DAnimation>(value, dAnimation);
            }
        }

        private Animation.DAnimation AnimationMethod
        {
            get
            {
                // Copied to a local so the null check and the read of V2 use the same pair.
                Pair<Pair<TweenTransition, TweenEquation?>, Animation.DAnimation> curAnimation = this._curAnimation;
                if (curAnimation == null)
                {
                    return null;
                }
                return curAnimation.V2;
            }
        }

        public TweenState State
        {
            get;
            private set;
        }

        public T CurrentValue
        {
            get;
            private set;
        }

        public void Start(T start, T end, TimeSpan duration)
        {
            if (this.AnimationMethod == null)
            {
                throw new InvalidDataException("Method must be set before");
            }
            // Restarting resets the time to zero but keeps the animation, and the first
            // UpdateValue sets CurrentValue to the curve at time zero.
            this.CurrentTime = TimeSpan.Zero;
            this.Duration = duration;
            this.State = TweenState.Running;

            this.StartValue = start;
            this.EndValue = end;

            this.UpdateValue();
        }

        public void Pause()
        {
            // Pause and Resume only move between Running and Paused; on a stopped tween they do
            // nothing.
            if (this.State == TweenState.Running)
            {
                this.State = TweenState.Paused;
            }
        }

        public void Resume()
        {
            if (this.State == TweenState.Paused)
            {
                this.State = TweenState.Running;
            }
        }

        public void Stop(StopBehavior stopBehavior)
        {
            this.State = TweenState.Stopped;
            // Any other behavior leaves CurrentValue wherever the last update put it.
            if (stopBehavior == StopBehavior.ForceComplete)
            {
                this.CurrentTime = this.Duration;
                this.UpdateValue();
            }
        }

        public void Update(TimeSpan elapsedTime)
        {
            if (this.State != TweenState.Running)
            {
                return;
            }
            // Example: with a 100 ms duration, a current time of 90 ms and 20 ms elapsed, the sum
            // of 110 ms is clamped to 100, the tween stops, and the final value is computed at the
            // end of the curve.
            this.CurrentTime += elapsedTime;
            if (this.CurrentTime >= this.Duration)
            {
                this.CurrentTime = this.Duration;
                this.State = TweenState.Stopped;
            }
            this.UpdateValue();
        }

        private void UpdateValue()
        {
            Animation.DAnimation anim = AnimationMethod;
            if (anim == null)
            {
                throw new InvalidDataException("not initialized");
            }
            // The easing delegate receives the current time, the start, the change (end minus
            // start) and the duration, with both times in milliseconds.
            double fCur = CurrentTime.TotalMilliseconds;
            double fDur = Duration.TotalMilliseconds;
            this.CurrentValue = this._cbApplyProgress(this.StartValue, this.EndValue, (fStart, fEnd) => anim(fCur, fStart, fEnd - fStart, fDur));
        }

        public T Calculate(TimeSpan tsCurrent)
        {
            // Uses the values Start stored. Before Start, the duration is zero and start and end
            // are default(T).
            return this.Calculate(tsCurrent, this.Duration, this.StartValue, this.EndValue, AnimationMethod);
        }

        public T Calculate(TimeSpan tsCurrent, TimeSpan tsDuration, T start, T end, Animation.DAnimation cbAnimation)
        {
            Animation.DAnimation anim = cbAnimation;
            if (anim == null)
            {
                throw new InvalidDataException("not initialized");
            }
            // Time is clamped to the range 0 to tsDuration. For example, -5 ms becomes 0, and 150
            // ms with a 100 ms duration becomes 100.
            if (tsCurrent < TimeSpan.Zero)
            {
                tsCurrent = TimeSpan.Zero;
            }
            else if (tsCurrent > tsDuration)
            {
                tsCurrent = tsDuration;
            }

            double fCur = tsCurrent.TotalMilliseconds;
            double fDur = tsDuration.TotalMilliseconds;

            return this._cbApplyProgress(start, end, (fStart, fEnd) => anim(fCur, fStart, fEnd - fStart, fDur));
        }

        /// <summary>
        /// Continues from a value already reached (prev) rather than from the original start. If
        /// the curve reaches 1 at tsDuration, the result lands on end when tsTo reaches tsDuration.
        /// </summary>
        public T CalculateFromPrevious(TimeSpan tsFrom, TimeSpan tsTo, TimeSpan tsDuration, T prev, T end, Animation.DAnimation cbAnimation)
        {
            Animation.DAnimation anim = cbAnimation;
            if (anim == null)
            {
                throw new InvalidDataException("not initialized");
            }
            if (tsFrom < TimeSpan.Zero)
            {
                tsFrom = TimeSpan.Zero;
            }
            else if (tsFrom > tsDuration)
            {
                tsFrom = tsDuration;
            }

            if (tsTo < TimeSpan.Zero)
            {
                tsTo = TimeSpan.Zero;
            }
            else if (tsTo > tsDuration)
            {
                tsTo = tsDuration;
            }

            double fFromMs = tsFrom.TotalMilliseconds;
            double fToMs = tsTo.TotalMilliseconds;
            double fDur = tsDuration.TotalMilliseconds;

            return this._cbApplyProgress(prev, end, (fStart, fEnd) =>
            {
                // Both progress values come from the curve normalized to 0 through 1, so they do
                // not depend on fStart or fEnd.
                double fStart0 = anim(fFromMs, 0, 1, fDur);
                double fEnd0 = anim(fToMs, 0, 1, fDur);

                // Remaining distance divided by the progress still left at tsFrom, times the
                // progress gained from tsFrom to tsTo. Example: prev 50, end 100, progress 0.5 at
                // tsFrom and 0.75 at tsTo gives 50 / 0.5 * 0.25 + 50 = 75. If tsFrom has reached
                // the end of the curve, the divisor is zero.
                return (fEnd - fStart) / (1 - fStart0) * (fEnd0 - fStart0) + fStart;
            });
        }
    }

    public class DoubleTween : Tween<double>
    {
        private static readonly DTweenApplyProgress<double> LerpFunc = LerpFloat;

        /// <summary>
        /// Instance is a single tween, so everything that uses it shares its timing state and
        /// values.
        /// </summary>
        public static readonly DoubleTween Instance = new DoubleTween();

        public DoubleTween() : base(LerpFunc)
        {
        }

        /// <summary>
        /// For double, the compute delegate already yields the eased value, so start and end are
        /// passed through unchanged.
        /// </summary>
        private static double LerpFloat(double start, double end, DTweenCompute cbTweenCompute)
        {
            return cbTweenCompute(start, end);
        }
    }
}
