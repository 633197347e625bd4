using System;

namespace Shared.Core.Common
{
    /// <summary>
    /// Easing functions for Tween: each takes (time, begin, change, duration) and returns the value
    /// at that time. Every curve is built from its ease-in shape on a 0 to 1 scale.
    /// </summary>
    public static class Animation
    {
        public delegate double DAnimation(double t, double b, double c, double d);

        private const double BackOvershoot = 1.70158;
        private const double ElasticPeriod = 0.3;

        /// <summary>
        /// The easing function for the pair, Linear without an equation; null for a pair that
        /// cannot be mapped.
        /// </summary>
        public static DAnimation Resolve(Pair<TweenTransition, TweenEquation?> animation)
        {
            if (animation == null)
                return null;
            if (animation.V1 == TweenTransition.Linear)
                return (t, b, c, d) => c * t / d + b;
            Func<double, double> easeIn = EaseIn(animation.V1);
            if (easeIn == null || !animation.V2.HasValue)
                return null;
            switch (animation.V2.Value)
            {
                case TweenEquation.EaseIn:
                    return (t, b, c, d) => c * easeIn(t / d) + b;
                case TweenEquation.EaseOut:
                    return (t, b, c, d) => c * (1 - easeIn(1 - t / d)) + b;
                case TweenEquation.EaseInOut:
                    return (t, b, c, d) => t / d < 0.5
                        ? c / 2 * easeIn(2 * t / d) + b
                        : c / 2 * (2 - easeIn(2 - 2 * t / d)) + b;
                case TweenEquation.EaseOutIn:
                    return (t, b, c, d) => t / d < 0.5
                        ? c / 2 * (1 - easeIn(1 - 2 * t / d)) + b
                        : c / 2 * (1 + easeIn(2 * t / d - 1)) + b;
                default:
                    return null;
            }
        }

        private static Func<double, double> EaseIn(TweenTransition transition)
        {
            switch (transition)
            {
                case TweenTransition.Sine: return p => 1 - Math.Cos(p * Math.PI / 2);
                case TweenTransition.Quad: return p => p * p;
                case TweenTransition.Cubic: return p => p * p * p;
                case TweenTransition.Quartic: return p => p * p * p * p;
                case TweenTransition.Quintic: return p => p * p * p * p * p;
                case TweenTransition.Expo: return p => p <= 0 ? 0 : Math.Pow(2, 10 * (p - 1));
                case TweenTransition.Circular: return p => 1 - Math.Sqrt(1 - p * p);
                case TweenTransition.Back: return p => p * p * ((BackOvershoot + 1) * p - BackOvershoot);
                case TweenTransition.Bounce: return p => 1 - BounceOut(1 - p);
                case TweenTransition.Elastic:
                    return p => p <= 0 || p >= 1
                        ? p
                        : -Math.Pow(2, 10 * (p - 1)) * Math.Sin((p - 1 - ElasticPeriod / 4) * 2 * Math.PI / ElasticPeriod);
                default: return null;
            }
        }

        private static double BounceOut(double p)
        {
            if (p < 1 / 2.75)
                return 7.5625 * p * p;
            if (p < 2 / 2.75)
                return 7.5625 * (p -= 1.5 / 2.75) * p + 0.75;
            if (p < 2.5 / 2.75)
                return 7.5625 * (p -= 2.25 / 2.75) * p + 0.9375;
            return 7.5625 * (p -= 2.625 / 2.75) * p + 0.984375;
        }
    }
}
