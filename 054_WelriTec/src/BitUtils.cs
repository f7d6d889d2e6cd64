/// <summary>
/// Static helpers for swapping byte order, setting, clearing and testing bit masks, counting set
/// bits and mirroring the bits of one byte. The private constructor keeps the class from being
/// instantiated.
/// </summary>
internal class BitUtils
{
    private BitUtils()
    {
    }

    public static long ReverseBytes(long A_0)
    {
        // Each byte is masked and shifted to its mirrored slot. The top byte is shifted first and
        // masked afterwards, because >> on a long copies the sign bit into the upper bytes.
        return ((((((((A_0 & 0xffL) << 0x38) | ((A_0 & 0xff00L) << 40)) | ((A_0 & 0xff0000L) << 0x18)) | ((A_0 & 0xff000000L) << 8)) | ((A_0 & 0xff00000000L) >> 8)) | ((A_0 & 0xff0000000000L) >> 0x18)) | ((A_0 & 0xff000000000000L) >> 40)) | ((A_0 >> 0x38) & 0xffL);
    }

    public static int ReverseBytes(int A_0)
    {
        // Going through uint reuses the unsigned swap, so 0x01020304 becomes 0x04030201.
        return (int) ReverseBytes((uint) A_0);
    }

    public static uint ReverseBytes(uint A_0)
    {
        return (((((A_0 & 0xff) << 0x18) | ((A_0 & 0xff00) << 8)) | ((A_0 & 0xff0000) >> 8)) | ((A_0 & 0xff000000) >> 0x18));
    }

    public static short ReverseBytes(short A_0)
    {
        return (short) ReverseBytes((ushort) A_0);
    }

    public static ushort ReverseBytes(ushort A_0)
    {
        return (ushort) (((A_0 & 0xff) << 8) | ((A_0 & 0xff00) >> 8));
    }

    /// <summary>
    /// With A_2 true the bits of A_1 are set, and with false they are cleared: 0b1010 and 0b0011
    /// give 0b1011 or 0b1000.
    /// </summary>
    public static int SetBits(int A_0, int A_1, bool A_2)
    {
        if (A_2)
        {
            return A_0 | A_1;
        }
        return (A_0 & ~A_1);
    }

    public static bool HasAnyBits(int A_0, int A_1)
    {
        return ((A_0 & A_1) != 0);
    }

    public static bool HasAnyBits(uint A_0, uint A_1)
    {
        return ((A_0 & A_1) != 0);
    }

    public static bool HasAnyBits(ushort A_0, ushort A_1)
    {
        return ((A_0 & A_1) != 0);
    }

    public static bool HasAnyBits(byte A_0, byte A_1)
    {
        return ((A_0 & A_1) != 0);
    }

    public static int XorBits(int A_0, int A_1)
    {
        return (A_0 ^ A_1);
    }

    /// <summary>
    /// Adds neighbouring counts in ever wider fields: 0xF0 becomes 0xA0, then 0x40, then 4. The
    /// masks have a clear top bit, so sign-extended ones from &gt;&gt; drop out.
    /// </summary>
    public static int CountSetBits(int A_0)
    {
        A_0 = (A_0 & 0x55555555) + ((A_0 >> 1) & 0x55555555);
        A_0 = (A_0 & 0x33333333) + ((A_0 >> 2) & 0x33333333);
        A_0 = (A_0 & 0xf0f0f0f) + ((A_0 >> 4) & 0xf0f0f0f);
        A_0 = (A_0 & 0xff00ff) + ((A_0 >> 8) & 0xff00ff);
        A_0 = (A_0 & 0xffff) + ((A_0 >> 0x10) & 0xffff);
        return A_0;
    }

    public static int CountSetBits(long A_0)
    {
        A_0 = (A_0 & 0x5555555555555555L) + ((A_0 >> 1) & 0x5555555555555555L);
        A_0 = (A_0 & 0x3333333333333333L) + ((A_0 >> 2) & 0x3333333333333333L);
        A_0 = (A_0 & 0xf0f0f0f0f0f0f0fL) + ((A_0 >> 4) & 0xf0f0f0f0f0f0f0fL);
        A_0 = (A_0 & 0xff00ff00ff00ffL) + ((A_0 >> 8) & 0xff00ff00ff00ffL);
        A_0 = (A_0 & 0xffff0000ffffL) + ((A_0 >> 0x10) & 0xffff0000ffffL);
        A_0 = (A_0 & 0xffffffffL) + ((A_0 >> 0x20) & 0xffffffffL);
        return (int) A_0;
    }

    /// <summary>
    /// The multiplies and masks move each bit to its mirrored slot, and &gt;&gt; 16 collects them,
    /// so 0x01 becomes 0x80.
    /// </summary>
    public static byte ReverseBits(byte A_0)
    {
        return (byte) ((((A_0 * 0x802UL) & 0x22110UL) | ((A_0 * 0x8020UL) & 0x88440UL)) * 0x10101UL >> 16);
    }
}
