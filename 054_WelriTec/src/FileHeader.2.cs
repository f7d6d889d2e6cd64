/// <summary>
/// Holds a 16-byte header read as a 4-character signature, an Int32 version, a UInt32 offset and
/// UInt32 flags, in that order, and computes a checksum that sums the bytes as big-endian 32-bit
/// words with trailing bytes padded by zeros; for {1,2,3,4,5} the sum is 0x01020304 + 0x05000000 =
/// 0x06020304.
/// </summary>
internal class FileHeader
{
    public const int HeaderLength = 16;

    public int Version;

    public uint Flags;

    public uint Offset;

    public string Signature;

    public static FileHeader Read(BinaryStreamReader reader)
    {
        FileHeader header = new FileHeader();
        header.Signature = new string(reader.ReadChars(4));
        header.Version = reader.ReadInt32();
        header.Offset = reader.ReadUInt32();
        header.Flags = reader.ReadUInt32();
        return header;
    }

    public static int Checksum(byte[] data)
    {
        return ComputeChecksum(data, 0, data.Length);
    }

    public static int ComputeChecksum(byte[] data, int offset, int count)
    {
        int sum = 0;
        int pos = offset;
        int end = offset + count;
        // A remainder of one to three bytes is handled after the loop as one zero-padded word.
        int words = count / 4;
        for (int i = 0; i < words; i++)
        {
            int first = data[pos++];
            int second = data[pos++];
            int third = data[pos++];
            int fourth = data[pos++];
            sum += fourth | third << 8 | second << 16 | first << 24;
        }

        int lastFirst = pos < end ? data[pos++] : 0;
        int lastSecond = pos < end ? data[pos++] : 0;
        int lastThird = pos < end ? data[pos] : 0;
        sum += lastThird << 8 | lastSecond << 16 | lastFirst << 24;
        return sum;
    }
}
