/// <summary>
/// Reads one CFF INDEX from the shared stream into an OffsetTable2. The layout is a 16-bit count, a
/// flag byte that is passed as the width to ReadBigEndianInt, count+1 offsets, and then the data
/// block. The offsets must start at 1 or more and must never decrease before any data bytes are
/// copied. Start and End record the stream positions the index covers.
/// </summary>
internal class CffIndexReader
{
    private SubStreamReader reader;

    public CffIndexReader(SubStreamReader streamReader)
    {
        reader = streamReader;
    }

    internal void ReadIndex(OffsetTable2 index)
    {
        index.Start = reader.Position;
        index.Count = (int)reader.ReadUInt16Strict();

        // An empty index is just the two count bytes, with no flag, offsets or data after them, so
        // End becomes Start + 1.
        if (index.Count > 0)
        {
            index.Flag = reader.ReadByteChecked();
            // There is one more offset than there are items: item i spans Offsets[i] up to
            // Offsets[i+1]-1, so the last offset marks the end of the data.
            index.Offsets = new int[index.Count + 1];

            for (int i = 0; i <= index.Count; i++)
            {
                index.Offsets[i] = reader.ReadBigEndianInt((int)index.Flag);
            }

            if (index.Offsets[0] < 1)
            {
                throw new System.IO.InvalidDataException("Invalid CFF index offset.");
            }

            for (int i = 1; i < index.Offsets.Length; i++)
            {
                if (index.Offsets[i] < index.Offsets[i - 1])
                {
                    throw new System.IO.InvalidDataException("Invalid CFF index offset.");
                }
            }

            int lastOffset = index.Offsets[index.Offsets.Length - 1];
            System.IO.MemoryStream buffer = new System.IO.MemoryStream();

            // The data length is lastOffset - 1. For example, offsets {1, 4, 9} copy 8 bytes,
            // which hold two items of 3 and 5 bytes.
            for (int i = 0; i < lastOffset - 1; i++)
            {
                buffer.WriteByte(reader.ReadByte());
            }

            index.Data = buffer.ToArray();
        }

        // End is inclusive: it is the position of the last byte consumed, not the one after it.
        index.End = reader.Position - 1L;
    }
}
