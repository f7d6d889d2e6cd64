internal class BitUtil
{
    private BitUtil()
    {
    }

    public static long ReverseBytes64(long v)
    {
        return ((v & 0xff) << 56) |
                            ((v & 0xff00) << 40) |
                            ((v & 0xff0000) << 24) |
                            ((v & 0xff000000) << 8) |
                            ((v & 0xff00000000L) >> 8) |
                            ((v & 0xff0000000000L) >> 24) |
                            ((v & 0xff000000000000L) >> 40) |
                            ((v >> 56) & 0xff);
    }
    public static int ReverseBytes32(int v)
    {
        return (int)ReverseUIntBytes((uint)v);
    }
    public static uint ReverseUIntBytes(uint v)
    {
        return ((v & 0xff) << 24) |
                            ((v & 0xff00) << 8) |
                            ((v & 0xff0000) >> 8) |
                            ((v >> 24) & 0xff);
    }
    public static short ReverseShortBytes(short v)
    {
        return (short)ReverseUShortBytes((ushort)v);
    }
    public static ushort ReverseUShortBytes(ushort v)
    {
        return (ushort)(((v & 0xff) << 8) | ((v & 0xff00) >> 8));
    }
    /// <summary>
    /// To update the specific bit of the integer
    /// </summary>
    /// <param name="packed">The source integer</param>
    /// <param name="mask">The specific bit, which is to update</param>
    /// <param name="set">To update as 1 or 0</param>
    /// <returns>The updated integer</returns>
    public static int SetBits(int packed, int mask, bool set)
    {
        if (set)
            return packed | mask;
        else
            return packed & ~mask;
    }
    /// <summary>
    /// To verify whether the bit is set
    /// </summary>
    /// <param name="packed">The source integer</param>
    /// <param name="mask">The specific bit, which is to verify</param>
    /// <returns>is the bit set or not</returns>
    public static bool HasAnyBits(int packed, int mask)
    {
        return ((packed & mask) != 0);
    }
    /// <summary>
    /// To verify whether the bit is set
    /// </summary>
    /// <param name="packed">The source integer</param>
    /// <param name="mask">The specific bit, which is to verify</param>
    /// <returns>is the bit set or not</returns>
    public static bool HasAnyUIntBits(uint packed, uint mask)
    {
        return ((packed & mask) != 0);
    }
    public static bool HasAnyUShortBits(ushort packed, ushort mask)
    {
        return ((packed & mask) != 0);
    }
    /// <summary>
    /// To verify whether the bit is set
    /// </summary>
    /// <param name="packed">The source integer</param>
    /// <param name="mask">The specific bit, which is to verify</param>
    /// <returns>is the bit set or not</returns>
    public static bool HasAnyByteBits(byte packed, byte mask)
    {
        return ((packed & mask) != 0);
    }
    /// <summary>
    /// To xor the 2 integer
    /// </summary>
    /// <param name="left">The first integer</param>
    /// <param name="right">The second integer</param>
    /// <returns>The result</returns>
    public static int ToggleBits(int left, int right)
    {
        return left ^ right;
    }
    /// <summary>
    /// To count the integer
    /// </summary>
    /// <param name="i">The specific integer</param>
    /// <returns>The count of 1 in the specific integer</returns>
    public static int CountSetBits32(int i)
    {
        i = (i & 0x55555555) + ((i >> 1) & 0x55555555);
        i = (i & 0x33333333) + ((i >> 2) & 0x33333333);
        i = (i & 0x0F0F0F0F) + ((i >> 4) & 0x0F0F0F0F);
        i = (i & 0x00FF00FF) + ((i >> 8) & 0x00FF00FF);
        i = (i & 0x0000FFFF) + ((i >> 16) & 0x0000FFFF);
        return i;
    }
    /// <summary>
    /// To Count The Long Bits
    /// </summary>
    public static int CountSetBits64(long i)
    {
        i = (i & 0x5555555555555555L) + ((i >> 1) & 0x5555555555555555L);
        i = (i & 0x3333333333333333L) + ((i >> 2) & 0x3333333333333333L);
        i = (i & 0x0F0F0F0F0F0F0F0FL) + ((i >> 4) & 0x0F0F0F0F0F0F0F0FL);
        i = (i & 0x00FF00FF00FF00FFL) + ((i >> 8) & 0x00FF00FF00FF00FFL);
        i = (i & 0x0000FFFF0000FFFFL) + ((i >> 16) & 0x0000FFFF0000FFFFL);
        i = (i & 0x00000000FFFFFFFFL) + ((i >> 32) & 0x00000000FFFFFFFFL);
        return (int)i;
    }
    public static byte ReverseBits8(byte i)
    {
        return (byte)((((i * 0x802UL) & 0x22110UL) | ((i * 0x8020UL) & 0x88440UL)) * 0x10101UL >> 16);
    }
}
