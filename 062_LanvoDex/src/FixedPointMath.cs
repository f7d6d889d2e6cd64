/// <summary>
/// Static helpers for bit-mask alignment and for signed 16.16 fixed-point arithmetic. Multiply and
/// Divide work on absolute values, round to nearest, and then put the combined sign back.
/// </summary>
internal class FixedPointMath
{
    public static uint AlignDown(uint value, uint alignment)
    {
        // The mask works only for power-of-two alignments.
        return value & ~(alignment - 1);
    }

    public static uint AlignUp(uint value, uint alignment)
    {
        // AlignUp(13, 8) adds 7 to get 20, which aligns down to 16.
        return AlignDown(value + (alignment - 1), alignment);
    }

    public static long AlignDownTo64(long value)
    {
        return value & ~(64L - 1L);
    }

    public static long RoundToNearest64(long value)
    {
        // Adding half of 64 rounds to the nearest multiple: 100 becomes 132, which aligns down to
        // 128.
        return AlignDownTo64(value + 32L);
    }

    public static long AlignUpTo64(long value)
    {
        return AlignDownTo64(value + 64 - 1);
    }

    public static long Multiply(long left, long right)
    {
        int sign;
        long result;
        sign = 1;
        if (left < 0)
        {
            left = -left;
            sign = -sign;
        }
        if (right < 0)
        {
            right = -right;
            sign = -sign;
        }

        // Adding 0x8000 before the shift rounds half up, so 1.5 (0x18000) times 2.0 (0x20000)
        // gives 3.0 (0x30000).
        result = (left * right + 0x8000L) >> 16;
        if (sign > 0)
            return result;

        return -result;
    }

    public static long Divide(long dividend, long divisor)
    {
        int sign;
        long result;

        sign = 1;
        if (dividend < 0)
        {
            dividend = -dividend;
            sign = -sign;
        }
        if (divisor < 0)
        {
            divisor = -divisor;
            sign = -sign;
        }

        if (divisor == 0)
            result = System.Int32.MaxValue;
        else
            result = ((dividend << 16) + (divisor >> 1)) / divisor;
        if (sign < 0)
            return -result;

        return result;
    }
}
