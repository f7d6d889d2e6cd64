/// <summary>
/// Static helpers for byte-order reversal, bit masking, population counts and bit reversal on
/// fixed-width integers; each method is independent and shares no state.
/// </summary>
internal class BitUtility
{
    private BitUtility()
    {
    }

    public static long ReverseBytes(long A_0)
    {
        // Each byte is masked into place and shifted; the top byte is shifted first and masked
        // after, because >> on a signed long copies the sign bit and would otherwise fill the
        // upper bits with ones.
        return (A_0 & 255L) << 56 | (A_0 & 65280L) << 40 | (A_0 & 16711680L) << 24 | (A_0 & 4278190080L) << 8 | (A_0 & 1095216660480L) >> 8 | (A_0 & 280375465082880L) >> 24 | (A_0 & 71776119061217280L) >> 40 | (A_0 >> 56 & 255L);
    }

    public static int ReverseBytes(int A_0)
    {
        // The cast to uint selects the unsigned overload and keeps the bit pattern, so 0x01020304
        // becomes 0x04030201 and negative inputs work too.
        return (int)ReverseBytes((uint)A_0);
    }

    public static uint ReverseBytes(uint A_0)
    {
        return (A_0 & (uint)255) << 24 | (A_0 & (uint)65280) << 8 | (A_0 & (uint)16711680) >> 8 | (A_0 & (uint)4278190080) >> 24;
    }

    public static short ReverseBytes(short A_0)
    {
        return (short)ReverseBytes((ushort)A_0);
    }

    public static ushort ReverseBytes(ushort A_0)
    {
        return (ushort)((A_0 & (ushort)255) << 8 | (A_0 & (ushort)65280) >> 8);
    }

    /// <summary>
    /// With A_2 true the bits of A_1 are set, otherwise cleared: A_0 = 0b1010 and A_1 = 0b0011 give
    /// 0b1011 or 0b1000.
    /// </summary>
    public static int ApplyMask(int A_0, int A_1, bool A_2)
    {
        if (A_2)
        {
            return A_0 | A_1;
        }
        return A_0 & ~A_1;
    }

    public static bool HasAnyBits(int A_0, int A_1)
    {
        return (A_0 & A_1) != 0;
    }

    public static bool HasAnyBits(uint A_0, uint A_1)
    {
        return (A_0 & A_1) != 0;
    }

    public static bool HasAnyBits(ushort A_0, ushort A_1)
    {
        return (A_0 & A_1) != 0;
    }

    public static bool HasAnyBits(byte A_0, byte A_1)
    {
        return (A_0 & A_1) != 0;
    }

    public static int ExclusiveOr(int A_0, int A_1)
    {
        return A_0 ^ A_1;
    }

    /// <summary>
    /// Adds neighbouring bit fields of width 1, 2, 4, 8 and 16; every shifted term is masked, so
    /// sign extension is dropped and -1 returns 32.
    /// </summary>
    public static int PopCount(int A_0)
    {
        A_0 = (A_0 & 1431655765) + (A_0 >> 1 & 1431655765);
        A_0 = (A_0 & 858993459) + (A_0 >> 2 & 858993459);
        A_0 = (A_0 & 252645135) + (A_0 >> 4 & 252645135);
        A_0 = (A_0 & 16711935) + (A_0 >> 8 & 16711935);
        A_0 = (A_0 & 65535) + (A_0 >> 16 & 65535);
        return A_0;
    }

    public static int PopCount(long A_0)
    {
        A_0 = (A_0 & (long)6148914691236517205) + (A_0 >> 1 & (long)6148914691236517205);
        A_0 = (A_0 & (long)3689348814741910323) + (A_0 >> 2 & (long)3689348814741910323);
        A_0 = (A_0 & (long)1085102592571150095) + (A_0 >> 4 & (long)1085102592571150095);
        A_0 = (A_0 & (long)71777214294589695) + (A_0 >> 8 & (long)71777214294589695);
        A_0 = (A_0 & (long)281470681808895) + (A_0 >> 16 & (long)281470681808895);
        A_0 = (A_0 & (long)4294967295) + (A_0 >> 32 & (long)4294967295);
        return (int)A_0;
    }

    public static byte ReverseBits(byte A_0)
    {
        // Multiplying spreads copies of the byte, the masks keep one copy of each bit, and the
        // final multiply and shift gather them in mirrored order, so 6 (00000110) becomes 96
        // (01100000).
        return (byte)((A_0 * 2050UL & 139536UL | A_0 * 32800UL & 558144UL) * 65793UL >> 16);
    }
}
