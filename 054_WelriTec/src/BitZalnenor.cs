/// <summary>
/// Static helpers on fixed-width integers: byte-order reversal, masked set, clear, test and toggle,
/// bit counting, and bit reversal within a byte. The methods are pure and independent of each
/// other, and the signed 16- and 32-bit byte reversals go through their unsigned overloads so their
/// shifts never copy the sign bit.
/// </summary>
internal class BitZalnenor
{
    private BitZalnenor()
    {
    }

    public static long ReverseBytes(long value)
    {
        // Each mask picks one byte and its shift moves it to the mirrored position, so
        // 0x0102030405060708 becomes 0x0807060504030201. The top byte is masked after shifting
        // because >> on a long copies the sign bit.
        return (value & 255L) << 56 | (value & 65280L) << 40 | (value & 16711680L) << 24 | (value & 4278190080L) << 8 | (value & 1095216660480L) >> 8 | (value & 280375465082880L) >> 24 | (value & 71776119061217280L) >> 40 | value >> 56 & 255L;
    }

    public static int ReverseBytes(int value)
    {
        return (int)ReverseBytes((uint)value);
    }

    public static uint ReverseBytes(uint value)
    {
        return (value & 255u) << 24 | (value & 65280u) << 8 | (value & 16711680u) >> 8 | (value & 4278190080u) >> 24;
    }

    public static short ReverseBytes(short value)
    {
        return (short)ReverseBytes((ushort)value);
    }

    public static ushort ReverseBytes(ushort value)
    {
        return (ushort)((value & 255) << 8 | (value & 65280) >> 8);
    }

    public static int SetBits(int value, int mask, bool set)
    {
        if (set)
        {
            return value | mask;
        }
        return value & ~mask;
    }

    public static bool HasAnyBit(int value, int mask)
    {
        return (value & mask) != 0;
    }

    public static bool HasAnyBit(uint value, uint mask)
    {
        return (value & mask) != 0u;
    }

    public static bool HasAnyBit(ushort value, ushort mask)
    {
        return (value & mask) != 0;
    }

    public static bool HasAnyBit(byte value, byte mask)
    {
        return (value & mask) != 0;
    }

    public static int ToggleBits(int value, int mask)
    {
        return value ^ mask;
    }

    public static int CountBits(int value)
    {
        // Adds neighbouring bit fields of width 1, 2, 4, 8 and 16 in turn, which leaves the count
        // of set bits; for 7 the first step gives 6 (pair counts 2 and 1) and the second gives 3.
        value = (value & 1431655765) + (value >> 1 & 1431655765);
        value = (value & 858993459) + (value >> 2 & 858993459);
        value = (value & 252645135) + (value >> 4 & 252645135);
        value = (value & 16711935) + (value >> 8 & 16711935);
        value = (value & 65535) + (value >> 16 & 65535);
        return value;
    }

    public static int CountBits(long value)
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
        // The multiplications spread copies of the bits, the masks keep each bit at its mirrored
        // place, and the last multiply and shift gather them into the low byte, so 1 becomes 128.
        return (byte)((value * 2050ul & 139536ul | value * 32800ul & 558144ul) * 65793ul >> 16);
    }
}
