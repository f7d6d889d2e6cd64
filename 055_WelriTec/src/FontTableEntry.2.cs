/// <summary>
/// Reads a table directory entry header as a four-character signature followed by count, size and
/// offset, and computes a checksum over a byte range. The checksum adds up the range as big-endian
/// 32-bit words. One to three trailing bytes are padded with zeros at the low end into one last
/// word. For bytes 01 02 03 04 05 the sum is 0x01020304 plus 0x05000000, giving 0x06020304.
/// </summary>
internal class FontTableEntry
{
    public const int HeaderSize = 16;

    public int count;

    public uint offset;

    public uint size;

    public string signature;

    public static FontTableEntry ReadHeader(ByteReader reader)
    {
        FontTableEntry result = new FontTableEntry();
        result.signature = new string(reader.ReadChars(4));
        result.count = reader.ReadInt32();
        result.size = reader.ReadUInt32();
        result.offset = reader.ReadUInt32();
        return result;
    }

    public static int ComputeChecksum(byte[] data)
    {
        return ComputeChecksum(data, 0, data.Length);
    }

    public static int ComputeChecksum(byte[] data, int offset, int length)
    {
        int sum = 0;
        int position = offset;
        int wordCount = length / 4;
        int index = 0;
        while (index < wordCount)
        {
            int byte0 = data[position++];
            int byte1 = data[position++];
            int byte2 = data[position++];
            int byte3 = data[position++];
            int word = byte3 | byte2 << 8 | byte1 << 16 | byte0 << 24;
            sum += word;
            index++;
        }
        int end = offset + length;
        int rest0 = (position < end) ? data[position++] : 0;
        int rest1 = (position < end) ? data[position++] : 0;
        int rest2 = (position < end) ? data[position] : 0;
        int rest3 = 0;
        sum += rest3 | rest2 << 8 | rest1 << 16 | rest0 << 24;
        return sum;
    }
}
