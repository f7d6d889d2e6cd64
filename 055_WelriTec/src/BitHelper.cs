/// <summary>
/// Static helpers for reversing byte order, testing and setting flags, counting set bits and
/// reversing the bits of a byte, all done with masks, shifts and multiplication. The signed
/// ReverseBytes overloads cast to the unsigned type first, so the shifts do not carry the sign bit
/// in.
/// </summary>
internal class BitHelper
{
    private BitHelper()
    {
    }

    public static long ReverseBytes(long value)
    {
        // Each masked byte moves to its mirrored position. The top byte is shifted down and then
        // masked with 0xFF to drop sign-extended bits. For example, 0x0102030405060708 becomes
        // 0x0807060504030201.
        return (value & 0xFF) << 56 | (value & 0xFF00) << 40 | (value & 0xFF0000) << 24 | ((value & 0xFF000000) << 8) | ((value & 0xFF00000000) >> 8) | ((value & 0xFF0000000000) >> 24) | ((value & 0xFF000000000000) >> 40) | value >> 56 & 0xFF;
    }

    public static int ReverseBytes(int value)
    {
        return (int)ReverseBytes((uint)value);
    }

    public static uint ReverseBytes(uint value)
    {
        return (value & 0xFF) << 24 | (value & 0xFF00) << 8 | (value & 0xFF0000) >> 8 | (value & 0xFF000000) >> 24;
    }

    public static short ReverseBytes(short value)
    {
        return (short)ReverseBytes((ushort)value);
    }

    public static ushort ReverseBytes(ushort value)
    {
        return (ushort)((value & 0xFF) << 8 | (value & 0xFF00) >> 8);
    }

    /// <summary>
    /// For example, SetFlag(0b0101, 0b0100, false) returns 0b0001, and with set true it returns
    /// 0b0101.
    /// </summary>
    public static int SetFlag(int value, int flag, bool set)
    {
        if (set)
        {
            return value | flag;
        }
        return value & ~flag;
    }

    public static bool HasFlag(int value, int flag)
    {
        return (value & flag) != 0;
    }

    public static bool HasFlag(uint value, uint flag)
    {
        return (value & flag) != 0;
    }

    public static bool HasFlag(ushort value, ushort flag)
    {
        return (value & flag) != 0;
    }

    public static bool HasFlag(byte value, byte flag)
    {
        return (value & flag) != 0;
    }

    public static int Xor(int left, int right)
    {
        return left ^ right;
    }

    public static int BitCount(int value)
    {
        // This adds bit pairs, then nibbles, bytes and halves in parallel. For 0b1011 the first
        // step gives 0b0110 (pair counts 1 and 2) and the second gives 0b0011, which is 3.
        value = (value & 0x55555555) + (value >> 1 & 0x55555555);
        value = (value & 0x33333333) + (value >> 2 & 0x33333333);
        value = (value & 0xF0F0F0F) + (value >> 4 & 0xF0F0F0F);
        value = (value & 0xFF00FF) + (value >> 8 & 0xFF00FF);
        value = (value & 0xFFFF) + (value >> 16 & 0xFFFF);
        return value;
    }

    public static int BitCount(long value)
    {
        value = (value & 0x5555555555555555) + (value >> 1 & 0x5555555555555555);
        value = (value & 0x3333333333333333) + (value >> 2 & 0x3333333333333333);
        value = (value & 0xF0F0F0F0F0F0F0F) + (value >> 4 & 0xF0F0F0F0F0F0F0F);
        value = (value & 0xFF00FF00FF00FF) + (value >> 8 & 0xFF00FF00FF00FF);
        value = (value & 0xFFFF0000FFFF) + (value >> 16 & 0xFFFF0000FFFF);
        value = (value & 0xFFFFFFFFL) + (value >> 32 & 0xFFFFFFFFL);
        return (int)value;
    }

    public static byte ReverseBits(byte value)
    {
        // The bit order is reversed by multiplying and masking, so 0x01 yields 0x80.
        return (byte)(((value * 2050ul & 139536ul) | (value * 32800ul & 558144ul)) * 65793ul >> 16);
    }
}
