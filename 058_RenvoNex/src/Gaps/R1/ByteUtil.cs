// Byte helpers the .msg and .pst code calls: joining arrays and the CRC-32 those formats use for
// named-property stream ids and block checks (reflected polynomial 0xEDB88320, started at 0 and
// not inverted at the end, as the .msg and .pst formats compute it).
internal static class ByteUtil
{
    private static readonly uint[] CrcTable = BuildCrcTable();

    private static uint[] BuildCrcTable()
    {
        uint[] table = new uint[256];
        for (uint n = 0; n < 256; n++)
        {
            uint c = n;
            for (int k = 0; k < 8; k++)
                c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            table[n] = c;
        }
        return table;
    }

    public static byte[] Concat(byte[] first, byte[] second)
    {
        if (first == null)
            first = new byte[0];
        if (second == null)
            second = new byte[0];
        byte[] result = new byte[first.Length + second.Length];
        System.Buffer.BlockCopy(first, 0, result, 0, first.Length);
        System.Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
        return result;
    }

    public static uint ComputeCrc(byte[] data)
    {
        uint crc = 0;
        foreach (byte b in data)
            crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
        return crc;
    }

    public static uint ComputeCrc32(byte[] data)
    {
        return ComputeCrc(data);
    }

    public static uint Crc32(byte[] data)
    {
        return ComputeCrc(data);
    }
}
