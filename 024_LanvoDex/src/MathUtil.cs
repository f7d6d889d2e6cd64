/// <summary>
/// Integer helpers that align values to power-of-two boundaries and multiply or divide 16.16
/// fixed-point numbers with rounding, handling sign separately.
/// </summary>
internal class MathUtil
{
  public static uint AlignDown(uint value, uint alignment)
  {
    // Works only for power-of-two alignments: AlignDown(13, 8) is 8 and AlignUp(13, 8) is 16.
    return value & ~(alignment - 1U);
  }

  public static uint AlignUp(uint value, uint alignment)
  {
    return MathUtil.AlignDown(value + (alignment - 1U), alignment);
  }

  public static long AlignDown64(long value)
  {
    // Rounds toward negative infinity: -10 gives -64.
    return value & -64L;
  }

  public static long RoundToNearest64(long value)
  {
    return MathUtil.AlignDown64(value + 32L);
  }

  public static long AlignUp64(long value)
  {
    return MathUtil.AlignDown64(value + 63L);
  }

  public static long MultiplyFixed(long left, long right)
  {
    int sign = 1;
    if (left < 0L)
    {
      left = -left;
      sign = -1;
    }
    if (right < 0L)
    {
      right = -right;
      sign = -sign;
    }
    // Adding 32768 rounds to nearest: 1.5 (98304) times 2.0 (131072) gives 196608, which is 3.0.
    long result = left * right + 32768L >> 16;
    if (sign > 0)
      return result;
    return -result;
  }

  public static long DivideFixed(long dividend, long divisor)
  {
    int sign = 1;
    if (dividend < 0L)
    {
      dividend = -dividend;
      sign = -1;
    }
    if (divisor < 0L)
    {
      divisor = -divisor;
      sign = -sign;
    }
    long result;
    if (divisor != 0L)
      result = ((dividend << 16) + (divisor >> 1)) / divisor;
    else
      result = 2147483647L;
    if (sign < 0)
      return -result;
    return result;
  }
}
