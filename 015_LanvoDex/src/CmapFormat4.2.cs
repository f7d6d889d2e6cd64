/*
 * Parses a format 4 character-to-glyph subtable into parallel per-segment arrays and answers glyph
 * lookups from them. It also builds a new format 4 subtable from code-to-glyph pairs. ReadData
 * fills endCode, startCode, idDelta, idRangeOffset and glyphIdArray, which GetGlyphIndex then
 * scans. SetRange collects pairs into the sorted mappings list, and ReadPayload writes that list
 * as one single-code segment per pair, taking every glyph from glyphIdArray. Writing never reads
 * the parsed arrays, and lookups never read mappings.
 */
using System;
using System.Collections;
using System.IO;

/// <summary>
/// CmapFormat4 https://www.microsoft.com/typography/otspec/cmap.htm#format4
/// </summary>
internal class CmapFormat4 : TrueTypeCMapTable
{
    /// <summary>
    /// Despite the name, this holds the segment count itself, because ReadData halves the stored
    /// value; GetGlyphIndex depends on that.
    /// </summary>
    private ushort segCountX2;
    private ushort[] endCode;
    private ushort[] startCode;
    private ushort[] idDelta;
    private ushort[] glyphIdArray;
    private ushort[] idRangeOffset;
    /// <summary>
    /// Code-to-glyph pairs for ReadPayload, kept in ascending code order so that segments are
    /// written sorted by end code.
    /// </summary>
    private readonly SortedList mappings = new SortedList();

    /// <summary>
    /// Defaults to platform 3, encoding 1, the Windows Unicode BMP pairing defined by the cmap
    /// spec.
    /// </summary>
    public CmapFormat4() : base(3, 1) { }

    public CmapFormat4(ushort platformID, ushort platformEncodingID) : base(platformID, platformEncodingID) { }


    internal override void ReadData(TrueTypeFontStream reader)
    {
        int i;
        ushort length = reader.ReadUInt16BigEndian();
        reader.ReadUInt16BigEndian(); // language
        segCountX2 = (ushort)(reader.ReadUInt16BigEndian() / 2);	// segCount is stored x 2.
        reader.ReadUInt16BigEndian(); // searchRange
        reader.ReadUInt16BigEndian(); // entrySelector
        reader.ReadUInt16BigEndian(); // rangeShift

        endCode = new ushort[segCountX2];
        for (i = 0; i < endCode.Length; i++)
            endCode[i] = reader.ReadUInt16BigEndian();

        reader.ReadUInt16BigEndian(); // reservedPad
        startCode = new ushort[segCountX2];
        for (i = 0; i < startCode.Length; i++)
            startCode[i] = reader.ReadUInt16BigEndian();

        idDelta = new ushort[segCountX2];
        for (i = 0; i < idDelta.Length; i++)
            idDelta[i] = reader.ReadUInt16BigEndian();

        idRangeOffset = new ushort[segCountX2];
        for (i = 0; i < idRangeOffset.Length; i++)
            idRangeOffset[i] = reader.ReadUInt16BigEndian();

        // Whatever remains after the 16 fixed bytes and 8 bytes per segment is glyphIdArray,
        // halved into ushort entries. For example, length 40 with 2 segments gives (40 - 32) / 2 =
        // 4 entries, and a shorter length clamps to 0.
        int offset = Math.Max(0, (int)(length - (8 * segCountX2 + 16)) / 2);
        glyphIdArray = new ushort[offset];
        for (i = 0; i < offset; i++)
            glyphIdArray[i] = reader.ReadUInt16BigEndian();

        base.ReadData(reader);
    }

    internal override void SetRange(ushort charCode, ushort glyphIndex)
    {
        // The first glyph given for a code wins and later calls with the same code are ignored, so
        // repeated writes don't add the closing segment twice.
        if (!mappings.ContainsKey(charCode))
        {
            mappings.Add(charCode, glyphIndex);
        }
    }

    internal override void ReadPayload(out byte[] data, out uint length)
    {
        // Save mappings to writer.
        using (MemoryStream tableStream = new MemoryStream())
        {
            using (TrueTypeFontWriter tableWriter = new TrueTypeFontWriter(tableStream, true))
            {
                tableWriter.WriteUInt16(4); // Format
                tableWriter.WriteUInt16(0); // Length - Update Later.
                tableWriter.WriteUInt16(0); // Language - Ignored.

                // Closing segment.
                SetRange(65535, 0);

                // The count includes the 65535 closing pair, so it is at least 1 and the logarithm
                // below is always defined.
                int count = mappings.Count;
                tableWriter.WriteUInt16((ushort)(count * 2)); // SegCountX2 - one segment per mapping.
                // searchRange is twice the largest power of two not above count. For count 5: log2
                // 5 ≈ 2.32, floored to 2, and 2^2 = 4, so range is 8, entrySelector is log2(4) = 2
                // and rangeShift is 10 - 8 = 2.
                ushort range = (ushort)(2 * Math.Pow(2, Math.Floor(Math.Log(count, 2))));
                tableWriter.WriteUInt16(range); // SearchRange.
                tableWriter.WriteUInt16((ushort)Math.Log(range / 2f, 2)); // EntrySelector.
                tableWriter.WriteUInt16((ushort)(2 * count - range)); // RangeShift;

                // Write the end counts.
                foreach (ushort key in mappings.Keys)
                {
                    // End and start codes are both the key, so each segment covers exactly one
                    // code, and the zero deltas below leave the glyph to glyphIdArray.
                    tableWriter.WriteUInt16(key);
                }
                // Pad.
                tableWriter.WriteUInt16(0);

                // Write start counts.
                foreach (ushort key in mappings.Keys)
                {
                    tableWriter.WriteUInt16(key);
                }

                // Write Deltas.
                foreach (ushort key in mappings.Keys)
                {
                    tableWriter.WriteUInt16(0);
                }

                // Write idRangeOffsets, each pointing to its own GlyphIDArray entry.
                int index = 0;
                foreach (ushort key in mappings.Keys)
                {
                    // The count - index idRangeOffset words still ahead plus the index glyph words
                    // before entry index always sum to count, so every value is 2 * count bytes.
                    // With count 3 each value is 6, and GetGlyphIndex turns it back into 3 + 0 -
                    // (3 - i) = i.
                    int val = (count - index + index) * 2;
                    tableWriter.WriteUInt16((ushort)val);
                    index++;
                }

                // Write GlyphIDArray.
                foreach (ushort key in mappings.Keys)
                {
                    ushort val = (ushort)mappings[key];
                    tableWriter.WriteUInt16(val);
                }

                // Update length.
                length = (ushort)tableStream.Position;
                // Seeks back over the format word to overwrite the zero length placeholder. The
                // total is 16 + 10 * count bytes, for example 46 for count 3.
                tableWriter.Position = 2;
                tableWriter.WriteUInt16((ushort)length);
            }

            // Close.
            tableStream.Close();
            // MemoryStream.ToArray still returns the contents after Close.
            data = tableStream.ToArray();
        }
    }

    public override int GetGlyphIndex(char ch)
    {
        // https://docs.microsoft.com/en-us/typography/opentype/spec/cmap 

        for (var i = 0; i < this.segCountX2; i++)
        {
            // Segments are scanned in stored order, and the first one whose end code reaches ch
            // decides. A start code above ch means ch falls in a gap and maps to glyph 0.
            if (ch <= this.endCode[i])
            {
                if (this.startCode[i] > ch)
                {
                    return 0;
                }
                if (this.idRangeOffset[i] == 0)
                {
                    // Direct mapping adds the delta modulo 65536, so a delta of 65533 acts as -3:
                    // 'A' (65) gives 65598 % 65536 = 62.
                    return (this.idDelta[i] + ch) % 65536;
                }
                // Turns the spec's byte-address arithmetic into a glyphIdArray index.
                // idRangeOffset counts bytes from this segment's own slot, so halving it gives
                // words, and subtracting the segCountX2 - i slots still left in idRangeOffset
                // moves the origin to glyphIdArray[0].
                var offset = this.idRangeOffset[i] / 2 + (ch - this.startCode[i]) - (this.segCountX2 - i);
                // An index outside the array returns nothing here, and the scan goes on to later
                // segments.
                if (offset >= 0 && offset < this.glyphIdArray.Length)
                {
                    return this.glyphIdArray[offset];
                }
            }
        }

        // Glyph 0, the missing glyph, is returned when no segment yields a result, including
        // before ReadData has run, when segCountX2 is still 0.
        return 0;
    }
}
