/// <summary>
/// Static helpers for fixed-width bit work: byte-order reversal for 16, 32 and 64-bit values, mask
/// tests and updates, population counts and 8-bit bit reversal. The methods are pure functions of
/// their arguments and share no state, and the private constructor keeps the class from being
/// instantiated. The signed reversal variants go through unsigned casts so that right shifts fill
/// with zeros instead of copying the sign bit.
/// </summary>
internal class BitOperations
{
    private BitOperations()
    {
    }

    public static long ReverseBytes64(long value)
    {
        // Each mask isolates one byte before it moves to its mirrored position. The top byte is
        // shifted first and masked afterwards because >> on a long copies the sign bit. Example:
        // 0x0102030405060708 becomes 0x0807060504030201.
        return (value & 0xFFL) << 56
            | (value & 0xFF00L) << 40
            | (value & 0xFF0000L) << 24
            | (value & 0xFF000000L) << 8
            | (value & 0xFF00000000L) >> 8
            | (value & 0xFF0000000000L) >> 24
            | (value & 0xFF000000000000L) >> 40
            | (value >> 56) & 0xFFL;
    }

    public static int ReverseBytes32(int value)
    {
        // The uint cast makes the shifts logical, so int 0x80000000 reverses to 0x00000080 with no
        // spread sign bits.
        return (int) ReverseBytes32Unsigned((uint) value);
    }

    public static uint ReverseBytes32Unsigned(uint value)
    {
        return (value & 0xFFu) << 24
            | (value & 0xFF00u) << 8
            | (value & 0xFF0000u) >> 8
            | (value & 0xFF000000u) >> 24;
    }

    public static short ReverseBytes16Signed(short value)
    {
        return (short) ReverseBytes16((ushort) value);
    }

    public static ushort ReverseBytes16(ushort value)
    {
        return (ushort) ((value & 0xFF) << 8 | (value & 0xFF00) >> 8);
    }

    public static int SetBits(int value, int mask, bool set)
    {
        // Example: value 0b1010 with mask 0b0011 gives 0b1011 when set is true and 0b1000 when it
        // is false.
        if (set)
        {
            return value | mask;
        }
        return value & ~mask;
    }

    public static bool HasAnyBit(int value, int mask)
    {
        // True when at least one mask bit is set, not necessarily all of them; a zero mask gives
        // false.
        return (value & mask) != 0;
    }

    public static bool HasAnyBitUnsigned(uint value, uint mask)
    {
        return (value & mask) != 0u;
    }

    public static bool HasAnyBit16(ushort value, ushort mask)
    {
        return (value & mask) != 0;
    }

    public static bool HasAnyBit8(byte value, byte mask)
    {
        return (value & mask) != 0;
    }

    public static int FlipBits(int value, int mask)
    {
        return value ^ mask;
    }

    public static int PopCount32(int value)
    {
        // Adds neighbouring counts in ever wider fields: pairs, nibbles, bytes, then halves. The
        // masks also drop the sign bits that >> copies in. Example: 0xF0 becomes 0xA0, then 0x40,
        // then 4.
        value = (value & 0x55555555) + (value >> 1 & 0x55555555);
        value = (value & 0x33333333) + (value >> 2 & 0x33333333);
        value = (value & 0x0F0F0F0F) + (value >> 4 & 0x0F0F0F0F);
        value = (value & 0x00FF00FF) + (value >> 8 & 0x00FF00FF);
        value = (value & 0xFFFF) + (value >> 16 & 0xFFFF);
        return value;
    }

    public static int PopCount64(long value)
    {
        value = (value & 0x5555555555555555L) + (value >> 1 & 0x5555555555555555L);
        value = (value & 0x3333333333333333L) + (value >> 2 & 0x3333333333333333L);
        value = (value & 0x0F0F0F0F0F0F0F0FL) + (value >> 4 & 0x0F0F0F0F0F0F0F0FL);
        value = (value & 0x00FF00FF00FF00FFL) + (value >> 8 & 0x00FF00FF00FF00FFL);
        value = (value & 0x0000FFFF0000FFFFL) + (value >> 16 & 0x0000FFFF0000FFFFL);
        value = (value & 0xFFFFFFFFL) + (value >> 32 & 0xFFFFFFFFL);
        return (int) value;
    }

    public static byte ReverseBits8(byte value)
    {
        // The multiplies and masks move each bit to its mirrored place within the low byte of the
        // result; for example, 0x01 yields 0x80.
        return (byte) ((value * 0x802ul & 0x22110ul | value * 0x8020ul & 0x88440ul) * 0x10101ul >> 16);
    }
}
