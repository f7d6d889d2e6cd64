/// <summary>
/// Describes one entry of a font table directory, made of a tag, checksum, offset and length, which
/// is read from a BinaryInput and written through a BigEndianWriter2. It also computes table
/// checksums as the sum of big-endian 32-bit words.
/// </summary>
internal class TableRecord
{
    public const int MaxTagLength = 16;

    public int CheckSum;

    public uint Length;

    public uint Offset;

    public string Tag;

    public static TableRecord ReadFrom(BinaryInput reader)
    {
        return new TableRecord
        {
            Tag = new string(reader.abrp(4)),
            CheckSum = reader.abrn(),
            Offset = reader.abrp(),
            Length = reader.abrp()
        };
    }

    public void WriteTo(BigEndianWriter2 writer)
    {
        // Each tag character is written as one byte, so only characters below 256 survive, and a
        // four-character tag yields four bytes.
        for (int i = 0; i < Tag.Length; i++)
        {
            writer.abrh((byte)Tag[i]);
        }
        writer.abri(CheckSum);
        writer.abrh(Offset);
        writer.abrh(Length);
    }

    public static int ComputeChecksum(byte[] data)
    {
        return ComputeChecksumRange(data, 0, data.Length);
    }

    public static int ComputeChecksumRange(byte[] data, int offset, int length)
    {
        int num = 0;
        int num2 = offset;
        int num3 = length / 4;
        for (int i = 0; i < num3; i++)
        {
            int num4 = data[num2++];
            int num5 = data[num2++];
            int num6 = data[num2++];
            int num7 = data[num2++];
            // Bytes are combined most significant first, so 00 00 01 02 gives 258. The int sum
            // wraps on overflow in an unchecked context.
            int num8 = num7 | (num6 << 8) | (num5 << 16) | (num4 << 24);
            num += num8;
        }
        // A tail of 1 to 3 bytes is padded with zeros to a full word, so a single trailing AB adds
        // 0xAB000000. When length is a multiple of 4, all three bytes stay 0 and nothing is added.
        int end = offset + length;
        int num9;
        int num10;
        int num11;
        if (num2 < end)
        {
            num9 = data[num2++];
        }
        else
        {
            num9 = 0;
        }
        if (num2 < end)
        {
            num10 = data[num2++];
        }
        else
        {
            num10 = 0;
        }
        if (num2 < end)
        {
            num11 = data[num2];
        }
        else
        {
            num11 = 0;
        }
        int num12 = 0 | (num11 << 8) | (num10 << 16) | (num9 << 24);
        num += num12;
        return num;
    }
}
