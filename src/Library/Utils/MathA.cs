/*
 * Rounding, clamping and random helpers over long values.
 */
using System;

namespace Branovia.PotatoBaron.Library.Utils
{
    public static class MathA
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// Rounds up: 30.1 gives 31. A float is first taken at its own precision, so a product such
        /// as 90 * 4.3f (387.00003) gives 387.
        /// </summary>
        public static long Ceil(float value)
        {
            return Ceil((decimal) value);
        }

        public static long Ceil(double value)
        {
            return (long) Math.Ceiling(value);
        }

        public static long Ceil(decimal value)
        {
            return (long) Math.Ceiling(value);
        }

        public static long Round(double value)
        {
            return (long) Math.Round(value);
        }

        /// <summary>
        /// A value from min up to but not including max; min when both are equal.
        /// </summary>
        public static long Random(long min, long max)
        {
            return _random.NextInt64(min, max);
        }

        public static long Clamp(long value, long min, long max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }
}
