/*
 * Copies a CFF charset block verbatim from a font stream and writes it back out. ReadFrom notes
 * the stream position, has ComputeSize parse the format and walk the ranges to learn the block
 * length, then rewinds and reads that many bytes. WriteTo later emits those bytes unchanged.
 */
using System;

internal class CffCharset
{
    private byte[] data;

    private CffCharset()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Length()
    {
        return data.Length;
    }

    public static CffCharset ReadFrom(TableReader reader, int glyphCount)
    {
        CffCharset stream = new CffCharset();
        long position = reader.BaseStream().Position;
        int size = CffCharset.ComputeSize(reader, glyphCount);
        // Rejects sizes that would run past the stream end, measured from the block's start rather
        // than from where the size parse stopped.
        if (size < 0 || size > reader.BaseStream().Length - position)
        {
            throw new InvalidOperationException("Charset size exceeds the available font data.");
        }
        // The size parse advanced the reader, so rewinding is needed to capture the block from its
        // first byte.
        reader.BaseStream().Position = position;
        stream.data = reader.ReadBytes(size);
        return stream;
    }

    private static int ComputeSize(TableReader reader, int glyphCount)
    {
        int num = 0;
        int num2 = 13;
        short num3 = reader.ReadInt16();
        switch (num3)
        {
            case 0:
                num = CffCharset.Format0Size(glyphCount);
                break;

            case 1:
                num = CffCharset.RangeFormatSize(reader, glyphCount, true);
                break;

            case 2:
                num = CffCharset.RangeFormatSize(reader, glyphCount, false);
                break;

            default:
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", num2));
        }
        return num;
    }

    private static int Format0Size(int glyphCount)
    {
        // Glyph 0 has no entry, so five glyphs give 1 + 4 * 2 = 9 bytes.
        return 1 + ((glyphCount - 1) * 2);
    }

    private static int RangeFormatSize(TableReader reader, int glyphCount, bool narrowCount)
    {
        int num = 1;
        int num2 = 0;
        // Counts covered glyphs, excluding glyph 0. For example, ten glyphs with one range whose
        // count is 8 cover 9 glyphs, so one range gives a size of 1 + 3 = 4 in the narrow case.
        while (num2 < (glyphCount - 1))
        {
            reader.ReadUInt16();
            int num3;
            if (narrowCount)
            {
                num3 = reader.ReadInt16();
            }
            else
            {
                num3 = reader.ReadUInt16();
            }
            int num4 = num3;
            // Only the signed narrow read can yield a negative value.
            if (num4 < 0)
            {
                throw new InvalidOperationException("Charset range has a negative glyph count.");
            }
            num2 += num4 + 1;
            if (narrowCount)
            {
                num += 2 + 1;
            }
            else
            {
                num += 2 + 2;
            }
        }
        return num;
    }

    public void WriteTo(DataWriter writer)
    {
        writer.WriteBytes(data);
    }
}
