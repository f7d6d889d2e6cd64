/*
 * Reads a block of raw bytes whose size is not stored up front but found by scanning its content.
 * ReadBlock saves the stream position and calls MeasureLength, which reads the format byte and
 * either computes the size from the glyph count (format 0) or walks range records (formats 1 and
 * 2). ReadBlock then rewinds and reads exactly that many bytes into data, which WriteBlock writes
 * back unchanged.
 */
using System;
using LanvoDex.Actions;

/// <summary>
/// A block of raw bytes whose length depends on its format byte.
/// </summary>
internal class ByteBlock
{
    private byte[] data;

    private ByteBlock()
    {
    }

    public int GetByteLength()
    {
        return data.Length;
    }

    public static ByteBlock ReadBlock(BinaryReader2 reader, int glyphCount)
    {
        ByteBlock block = new ByteBlock();
        long position = reader.BaseStream.Position;
        int length = MeasureLength(reader, glyphCount);
        // The rewind is needed because MeasureLength has already consumed the format byte and
        // range records; without it the read would start after them and capture the wrong bytes.
        reader.BaseStream.Position = position;
        block.data = reader.ReadBytes(length);
        return block;
    }

    private static int MeasureLength(BinaryReader2 reader, int glyphCount)
    {
        short format = reader.ReadByte();
        switch (format)
        {
            case 0:
                return GetFormat0Length(glyphCount);
            case 1:
                return MeasureRanges(reader, glyphCount, true);
            case 2:
                return MeasureRanges(reader, glyphCount, false);
            default:
                // Any other format throws, and the stream is left part way into the block.
                throw new InvalidOperationException(PdfNamedAction.b("", 9));
        }
    }

    private static int GetFormat0Length(int glyphCount)
    {
        // One format byte plus two bytes for every glyph but the first; for example, glyphCount 5
        // gives 1 + 2 * 4 = 9.
        return 1 + 2 * (glyphCount - 1);
    }

    private static int MeasureRanges(BinaryReader2 reader, int glyphCount, bool byteCounts)
    {
        int length = 1;
        int covered = 0;
        // Each record covers left + 1 glyphs, and the walk stops once glyphCount - 1 are covered;
        // for example, format 1 with glyphCount 10 and counts 3 then 4 gives covered 4 then 9 and
        // length 1 + 3 + 3 = 7.
        while (covered < glyphCount - 1)
        {
            reader.ReadUInt16();
            int left;
            if (byteCounts)
            {
                left = reader.ReadByte();
            }
            else
            {
                left = reader.ReadUInt16();
            }

            covered += left + 1;
            // A record is a 2-byte value plus its count, so it takes 3 bytes with byte counts
            // (format 1) and 4 bytes with 16-bit counts (format 2).
            length = length + (2 + (byteCounts ? 1 : 2));
        }

        return length;
    }

    public void WriteBlock(BinaryWriter2 writer)
    {
        writer.WriteBytes(data);
    }
}
