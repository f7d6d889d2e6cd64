/// <summary>
/// Byte-order and bit-twiddling helpers. ReverseBytes swaps the byte order of 16- and 32-bit
/// values, and the signed overloads cast through their unsigned forms so the shifts stay logical.
/// SetBits and HasAnyBit apply a mask, and CountSetBits returns a population count.
/// </summary>
internal class BitZalnenor
{
    /// <summary>
    /// The private constructor prevents instances, so every member is used statically.
    /// </summary>
    private BitZalnenor()
    {
    }

    public static int ReverseBytes(int value)
    {
        return (int)ReverseBytes((uint)value);
    }

    public static uint ReverseBytes(uint value)
    {
        // Each byte is masked and shifted to its mirrored position; for example, 0x11223344
        // becomes 0x44332211.
        return ((value & 0xFF) << 24) | ((value & 0xFF00) << 8) | ((value & 0xFF0000) >> 8) | ((value & 0xFF000000u) >> 24);
    }

    public static short ReverseBytes(short value)
    {
        return (short)ReverseBytes((ushort)value);
    }

    public static ushort ReverseBytes(ushort value)
    {
        return (ushort)(((value & 0xFF) << 8) | ((value & 0xFF00) >> 8));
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

    public static int CountSetBits(int value)
    {
        // Neighbouring bit counts are summed in fields that double in width at each step. For
        // 0b1011 this step gives 0b0110 (pair counts 1 and 2), and the next step gives 3.
        value = (value & 0x55555555) + ((value >> 1) & 0x55555555);
        value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
        value = (value & 0x0F0F0F0F) + ((value >> 4) & 0x0F0F0F0F);
        value = (value & 0x00FF00FF) + ((value >> 8) & 0x00FF00FF);
        value = (value & 0x0000FFFF) + ((value >> 16) & 0x0000FFFF);

        return value;
    }

    public static int CountSetBits(long value)
    {
        value = (value & 0x5555555555555555L) + ((value >> 1) & 0x5555555555555555L);
        value = (value & 0x3333333333333333L) + ((value >> 2) & 0x3333333333333333L);
        value = (value & 0x0F0F0F0F0F0F0F0FL) + ((value >> 4) & 0x0F0F0F0F0F0F0F0FL);
        value = (value & 0x00FF00FF00FF00FFL) + ((value >> 8) & 0x00FF00FF00FF00FFL);
        value = (value & 0x0000FFFF0000FFFFL) + ((value >> 16) & 0x0000FFFF0000FFFFL);
        value = (value & 0x00000000FFFFFFFFL) + ((value >> 32) & 0x00000000FFFFFFFFL);

        // The count is at most 64, so narrowing it to int loses nothing.
        return (int)value;
    }
}
