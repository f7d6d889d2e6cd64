/// <summary>
/// Reads one 16-byte directory record, made of a 4-character tag, a checksum, an offset and a
/// length, from a big-endian reader. It also computes the 32-bit sum of big-endian words used to
/// check table data.
/// </summary>
internal class TableEntry
{
    public const int EntrySize = 16;
    public int Checksum;
    public uint Length;
    public uint Offset;
    public string Tag;

    public static TableEntry Read(BigEndianReader reader)
    {
        TableEntry
        entry = new TableEntry();
        entry.Tag = new string(reader.ᜀ(4));
        entry.Checksum = reader.ᜁ();
        entry.Offset = reader.ᜄ();
        entry.Length = reader.ᜄ();
        return entry;
    }

    public static int ComputeChecksum(byte[] data)
    {
        return ComputeChecksumRange(data, 0, data.Length);
    }

    public static int ComputeChecksumRange(byte[] data, int offset, int length)
    {
        int sum = 0;
        int position = offset;
        int end = offset + length;
        int wordCount = length / 4;
        for (int i = 0; i < wordCount; i++)
        {
            int first = data[position++];
            int second = data[position++];
            int third = data[position++];
            int fourth = data[position++];
            // Each group of four bytes is added as one big-endian word, with the sum wrapping on
            // overflow. For example, bytes 00 00 01 02 add 258.
            sum += fourth | third << 8 | second << 16 | first << 24;
        }
        // A tail of one to three bytes counts as a word padded with zeros at its low end, so a
        // single trailing byte 0x01 adds 0x01000000.
        int lastFirst = position < end ? data[position++] : 0;
        int lastSecond = position < end ? data[position++] : 0;
        int lastThird = position < end ? data[position] : 0;
        sum += lastThird << 8 | lastSecond << 16 | lastFirst << 24;
        return sum;
    }

    public TableEntry()
    {
    }
}
