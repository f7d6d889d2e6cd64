/// <summary>
/// Reverses the byte order of a 32-bit value and stores the result; ToUInt32 returns that reversed
/// value, and ToBytes writes it most significant byte first, so 0x11223344 yields bytes 44 33 22
/// 11.
/// </summary>
internal struct BigEndianUInt32
{
    private uint swapped;

    public static BigEndianUInt32 FromBigEndian(uint source)
    {
        return new BigEndianUInt32
        {
            swapped = (((source & 255) << 24) | ((source & 65280) << 8) | ((source & 16711680) >> 8) | (source >> 24))
        };
    }

    public static uint ToUInt32(BigEndianUInt32 value)
    {
        return value.swapped;
    }

    public static byte[] ToBytes(BigEndianUInt32 value)
    {
        byte[] array = new byte[4];
        long num = value.swapped;
        array[3] = (byte)((num & 255) >> 0);
        array[2] = (byte)((num & 65280) >> 8);
        array[1] = (byte)((num & 16711680) >> 16);
        array[0] = (byte)((num & 4278190080u) >> 24);
        return array;
    }
}
