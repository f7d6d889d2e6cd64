/// <summary>
/// Static helpers for swapping byte order, setting and testing bit masks, counting set bits and
/// reversing the bits of a byte; the private constructor blocks instances, and the big-endian
/// reader and writer call its SwapBytes overloads.
/// </summary>
internal class BitUtilities
{
    private BitUtilities()
    {
    }

    public static long SwapBytes(long value)
    {
        // Each mask isolates one byte and the shift moves it to its mirror position, so
        // 0x0102030405060708 becomes 0x0807060504030201. The last term shifts before masking so
        // that sign-extension bits are discarded.
        return (value & 255L) << 56 | (value & 65280L) << 40 | (value & 16711680L) << 24 | (value & 4278190080L) << 8 | (value & 1095216660480L) >> 8 | (value & 280375465082880L) >> 24 | (value & 71776119061217280L) >> 40 | (value >> 56 & 255L);
    }

    public static int SwapBytes(int value)
    {
        // Routes through the uint overload so the right shifts are unsigned; 0x12345678 becomes
        // 0x78563412.
        return (int)BitUtilities.SwapBytes((uint)value);
    }

    public static uint SwapBytes(uint value)
    {
        return (value & 255u) << 24 | (value & 65280u) << 8 | (value & 16711680u) >> 8 | (value & 4278190080u) >> 24;
    }

    public static short SwapBytes(short value)
    {
        return (short)BitUtilities.SwapBytes((ushort)value);
    }

    public static ushort SwapBytes(ushort value)
    {
        return (ushort)((value & 255) << 8 | (value & 65280) >> 8);
    }

    public static int SetBits(int value, int bits, bool set)
    {
        bool flag = set;
        int result;
        if (flag)
        {
            // Setting ORs the mask in and clearing ANDs its complement: value 0b1010 with bits
            // 0b0110 gives 0b1110 when set, 0b1000 when cleared.
            result = (value | bits);
        }
        else
        {
            result = (value & ~bits);
        }
        return result;
    }

    public static bool AnyBitSet(int value, int bits)
    {
        return (value & bits) != 0;
    }

    public static bool AnyBitSet(uint value, uint bits)
    {
        return (value & bits) > 0u;
    }

    public static bool AnyBitSet(ushort value, ushort bits)
    {
        return (value & bits) != 0;
    }

    public static bool AnyBitSet(byte value, byte bits)
    {
        return (value & bits) > 0;
    }

    public static int ExclusiveOr(int left, int right)
    {
        return left ^ right;
    }

    public static int CountSetBits(int value)
    {
        // Parallel count: each step adds neighbouring fields of 1, 2, 4, 8 and 16 bits. For 11
        // (0b1011) the first step gives pair counts 1 and 2, and the second step sums them to 3.
        value = (value & 1431655765) + (value >> 1 & 1431655765);
        value = (value & 858993459) + (value >> 2 & 858993459);
        value = (value & 252645135) + (value >> 4 & 252645135);
        value = (value & 16711935) + (value >> 8 & 16711935);
        value = (value & 65535) + (value >> 16 & 65535);
        return value;
    }

    public static int CountSetBits(long value)
    {
        value = (value & 6148914691236517205L) + (value >> 1 & 6148914691236517205L);
        value = (value & 3689348814741910323L) + (value >> 2 & 3689348814741910323L);
        value = (value & 1085102592571150095L) + (value >> 4 & 1085102592571150095L);
        value = (value & 71777214294589695L) + (value >> 8 & 71777214294589695L);
        value = (value & 281470681808895L) + (value >> 16 & 281470681808895L);
        value = (value & 4294967295L) + (value >> 32 & 4294967295L);
        return (int)value;
    }

    public static byte ReverseBits(byte value)
    {
        // Uses 64-bit multiplies to spread copies of the byte, masks to keep the bits that land in
        // reversed order, then a final multiply and shift to gather them; 0x01 becomes 0x80.
        return (byte)((value * 2050uL & 139536uL | value * 32800uL & 558144uL) * 65793uL >> 16);
    }
}
