using System;

namespace Shared.Core.Common
{
    /// <summary>
    /// Chooses what Stop does with the current value of a running tween.
    /// </summary>
    public enum StopBehavior
    {
        AsIs,
        /// <summary>
        /// Jumps the tween to its end value instead of leaving it where it stopped.
        /// </summary>
        ForceComplete
    }

    public enum TweenState
    {
        Running,
        Paused,
        Stopped
    }

    /// <summary>
    /// Shape of the easing curve; combined with a TweenEquation to form the Animation pair.
    /// </summary>
    public enum TweenTransition
    {
        Linear,
        Sine,
        Quintic,
        Quartic,
        Quad,
        Expo,
        Elastic,
        Cubic,
        Circular,
        Bounce,
        Back
    }

    /// <summary>
    /// Direction the curve is applied in; Animation holds this as nullable, so it may be absent.
    /// </summary>
    public enum TweenEquation
    {
        EaseIn,
        EaseOut,
        /// <summary>
        /// Eases at both ends, accelerating into the midpoint and decelerating out of it.
        /// </summary>
        EaseInOut,
        /// <summary>
        /// The reverse of EaseInOut: fast at both ends and slow around the midpoint.
        /// </summary>
        EaseOutIn
    }

    /// <summary>
    /// Interface for a value type animation.
    /// </summary>
    public interface ITween
    {
        /// <summary>
        /// Gets the animation parameters controlling the animation parameters.
        /// </summary>
        Pair<TweenTransition, TweenEquation?> Animation { get; set; }

        /// <summary>
        /// Gets the tween state.
        /// </summary>
        TweenState State { get; }

        /// <summary>
        /// Pauses the tween.
        /// </summary>
        void Pause();

        /// <summary>
        /// Resumes the tween.
        /// </summary>
        void Resume();

        /// <summary>
        /// Stops the tween.
        /// </summary>
        /// <param name="stopBehavior">Defines the behavior of the stop operation.</param>
        void Stop(StopBehavior stopBehavior);

        /// <summary>
        /// Updates the internal animation state.
        /// </summary>
        /// <param name="elapsedTime">The elapsed time since last call to this method.</param>
        void Update(TimeSpan elapsedTime);
    }

    /// <summary>
    /// Interface for a typesafe animation.
    /// </summary>
    public interface ITween<T> : ITween
        where T : struct
    {
        /// <summary>
        /// Gets the current animation value.
        /// </summary>
        T CurrentValue { get; }
        
        /// <summary>
        /// Starts the animation.
        /// </summary>
        /// <param name="start">The animation start value.</param>
        /// <param name="end">The animation end value.</param>
        /// <param name="duration">The animation duration.</param>
        void Start(T start, T end, TimeSpan duration);
    }
}
