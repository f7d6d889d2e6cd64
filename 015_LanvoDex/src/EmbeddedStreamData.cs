/*
 * Captures a block of bytes from a reader without parsing it. Read measures the block's size by
 * scanning a leading type code and its records, rewinds to the start, and copies that many bytes.
 * WriteTo later writes those bytes out.
 */
using System;

internal class EmbeddedStreamData
{
    private byte[] m_bytes;
    private EmbeddedStreamData() { }
    public int Length { get { return m_bytes.Length; } }
    /// <summary>
    /// The position must be restored because measuring consumes the data; the copied bytes
    /// therefore begin with the type code.
    /// </summary>
    public static EmbeddedStreamData Read(PdfDataReader reader, int count)
    {
        long pos = reader.BaseStream.Position;
        int size = MeasureSize(reader, count);
        reader.BaseStream.Position = pos;

        EmbeddedStreamData data = new EmbeddedStreamData();
        data.m_bytes = reader.ReadBytes(size);

        return data;
    }

    /// <summary>
    /// Type code 0 uses a fixed formula, while codes 1 and 2 walk records. Any other code throws
    /// InvalidOperationException.
    /// </summary>
    private static int MeasureSize(PdfDataReader reader, int offset)
    {
        short type = reader.ReadInt16();
        switch (type)
        {
            case 0:
                return MeasureSize(offset);
            case 1:
                return MeasureSize(reader, offset, true);
            case 2:
                return MeasureSize(reader, offset, false);
        }
        throw new InvalidOperationException("");
    }

    /// <summary>
    /// Example: offset 4 gives 1 + 2 * 3 = 7.
    /// </summary>
    private static int MeasureSize(int offset)
    {
        return 1 + 2 * (offset - 1);
    }

    /// <summary>
    /// Each record reads two 16-bit values, the second one signed when isUnknown is true. It then
    /// advances position by that length plus one and adds 3 to size when isUnknown is true, or 4
    /// otherwise. Example: offset 5, type 2, with record lengths 1 and 1, gives positions 2 then 4
    /// and a size of 1 + 4 + 4 = 9.
    /// </summary>
    private static int MeasureSize(PdfDataReader reader, int offset, bool isUnknown)
    {
        int size = 1;
        int position = 0;
        while (position < offset - 1)
        {
            reader.ReadUInt16();

            int length;
            if (isUnknown)
                length = reader.ReadInt16();
            else
                length = reader.ReadUInt16();
            position += length + 1;

            int add = 2;
            if (isUnknown)
                add = 1;

            size = size + (2 + add);
        }
        return size;
    }

    public void WriteTo(ByteWriter writer)
    {
        ByteWriter out_ = writer;
        out_.WriteBytes(m_bytes);
    }
}
