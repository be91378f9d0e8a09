/*
 * Rounding and clamping helpers; rounding goes half away from zero instead of Math.Round's default
 * to-even rule.
 */
using System;

namespace PELNEZA
{
    public static class MathUtils
    {
        /// <summary>
        /// Rounds half away from zero, so 2.5 gives 3 and -2.5 gives -3.
        /// </summary>
        public static double Round(double value)
        {
            return Math.Round(value, MidpointRounding.AwayFromZero);
        }

        public static int RoundToInt(double value)
        {
            // Rounding before the cast makes 2.5 give 3, where a bare cast would truncate to 2.
            return (int)Round(value);
        }

        public static long ClampLong(long value, long min, long max)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }
            return value;
        }
    }
}
