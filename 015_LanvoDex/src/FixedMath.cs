/// <summary>
/// Static helpers for power-of-two alignment, for rounding to multiples of 64, and for 16.16
/// fixed-point multiply and divide that round to nearest.
/// </summary>
internal class FixedMath
{
    public FixedMath()
    {
    }
    
    public static uint AlignDown(uint value, uint alignment)
    {
        return (value & (~(alignment - 1)));
    }
    
    public static uint AlignUp(uint value, uint alignment)
    {
        // Adding alignment - 1 before rounding down lifts any remainder to the next boundary, so
        // 13 becomes 16 and 12 stays 12.
        return AlignDown((value + (alignment - 1)), alignment);
    }
    
    public static long FloorTo64(long value)
    {
        // Clears the low six bits, rounding toward negative infinity: 95 gives 64 and -1 gives
        // -64.
        return (value & -0x40L);
    }
    
    public static long RoundTo64(long value)
    {
        // Adding half of 64 first gives nearest rounding: 95 becomes 64 and 96 becomes 128.
        return FloorTo64((value + 0x20L));
    }
    
    public static long CeilingTo64(long value)
    {
        return FloorTo64((value + 0x3FL));
    }
    
    public static long MultiplyFixed(long left, long right)
    {
        // Operands are made non-negative and the sign is reapplied at the end, so rounding behaves
        // the same on both sides of zero.
        int sign = 1;
        if ((left < 0))
        {
            left = -left;
            sign = -sign;
        }
        if ((right < 0))
        {
            right = -right;
            sign = -sign;
        }
        // Adding 0x8000 before the 16-bit shift rounds to nearest: 1.5 (0x18000) times 2.0
        // (0x20000) gives 0x30000, which is 3.0.
        long result = (((left * right) 
                    + 0x8000L) 
                    >> 16);
        if ((sign > 0))
        {
            return result;
        }
        return -result;
    }
    
    public static long DivideFixed(long dividend, long divisor)
    {
        int sign = 1;
        if ((dividend < 0))
        {
            dividend = -dividend;
            sign = -sign;
        }
        long result;
        if ((divisor < 0))
        {
            divisor = -divisor;
            sign = -sign;
        }
        // A zero divisor yields 0x7FFFFFFF with the combined sign instead of an exception.
        if ((divisor == 0))
        {
            result = 0x7FFFFFFF;
        }
        else
        {
            // The dividend is scaled by 65536 and half the divisor is added for rounding, so
            // 0x30000 / 0x20000 gives 0x18000, which is 1.5.
            result = (((dividend << 16) 
                        + (divisor >> 1)) 
                        / divisor);
        }
        if ((sign > 0))
        {
            return result;
        }
        return -result;
    }
}
