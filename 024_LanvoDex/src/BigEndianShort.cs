/*
 * Holds a 16-bit value with its two bytes swapped; FromHostOrder does the swap, so 0x1234 is
 * stored as 0x3412.
 */
using System.Runtime;

internal struct BigEndianShort
{
    private ushort swappedValue;

    [System.Runtime.CompilerServices.SpecialName]
    public static BigEndianShort FromHostOrder(ushort value)
    {
        return new BigEndianShort() { swappedValue = (ushort)(((value & 0xff) << 8) | (value >> 8)) };
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ushort ToHostOrder(BigEndianShort value)
    {
        return value.swappedValue;
    }
}
