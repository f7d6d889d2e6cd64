    internal partial class FixedPointMath
    {
        /// <summary>
        /// Multiplies two 16.16 fixed-point values. It works on magnitudes with the sign tracked
        /// apart, so rounding is symmetric. The product is 64-bit, plus half (32768), shifted right
        /// 16. Example: 1.5 (98304) × 2.0 (131072) = 12884901888, giving 196608 (3.0).
        /// </summary>
        internal static int Multiply(int left, int right)
        {
            int sign = 1;
            if (left < 0)
            {
                left = -left;
                sign = -1;
            }
            if (right < 0)
            {
                right = -right;
                sign = -sign;
            }
            int result = (int)((long)left * (long)right + 32768L >> 16);
            if (sign > 0)
            {
                return result;
            }
            return -result;
        }

        internal static int Divide(int dividend, int divisor)
        {
            int sign = 1;
            if (dividend < 0)
            {
                dividend = -dividend;
                sign = -1;
            }
            if (divisor < 0)
            {
                divisor = -divisor;
                sign = -sign;
            }
            uint result;
            if (divisor != 0)
            {
                // The dividend is pre-shifted by 16 so the quotient stays 16.16, and half the
                // divisor is added to round. Example: 1.0/3.0 gives (4294967296 + 98304) / 196608
                // = 21845.
                result = (uint)((((long)dividend << 16) + (divisor >> 1)) / divisor);
            }
            else
            {
                // A zero divisor saturates to int.MaxValue, negated when the dividend was
                // negative.
                result = 2147483647u;
            }
            if (sign < 0)
            {
                return -(int)result;
            }
            return (int)result;
        }

        /// <summary>
        /// Clears the low six bits, rounding toward negative infinity: 100 gives 64, -1 gives -64.
        /// </summary>
        internal static int RoundDownTo64(int value)
        {
            return value & -64;
        }

        internal static int RoundToNearest64(int value)
        {
            // Adding 32 first rounds to the nearest multiple of 64: 95 gives 64, 96 gives 128.
            return value + 32 & -64;
        }

        internal static int RoundUpTo64(int value)
        {
            // Adding 63 first rounds up: 65 gives 128, and 64 stays 64.
            return value + 63 & -64;
        }
    }
