/*
 * Reads and writes a TrueType cmap format 4 subtable, which maps character codes to glyph ids.
 * Read fills the segment arrays from a big-endian stream, and GetGlyphId searches those arrays.
 * SetMetrics instead collects code-to-glyph pairs in a sorted map, and GetData writes that map out
 * with one single-code segment per entry. The parsed arrays and the map are kept apart, so pairs
 * added through SetMetrics are not seen by GetGlyphId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;

internal class CmapFormat4 : HorizontalMetric
{
    /// <summary>
    /// Read stores the segment count here, which is half of the segCountX2 value in the data. Every
    /// array loop and GetGlyphId use it as a count.
    /// </summary>
    private ushort segCountX2;
    private ushort[] endCount;
    private ushort[] startCount;
    private ushort[] idDelta;
    private ushort[] glyphIndexArray;
    private ushort[] idRangeOffset;

    private SortedList _glyphIndexMap = new SortedList();

    public CmapFormat4()
        : base(3, 1)
    {

    }

    public CmapFormat4(ushort format, ushort language)
        : base(format, language)
    {
    }

    internal override void Read(BigEndianReader reader)
    {
        // Reading starts at the length field, so the format field must already have been consumed.
        // Language, searchRange, entrySelector and rangeShift are read and discarded.
        ushort length = reader.ReadUInt16();
        reader.ReadUInt16();
        segCountX2 = (ushort)(reader.ReadUInt16() / 2);
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        endCount = new ushort[segCountX2];

        for (int i = 0; i < segCountX2; i++)
        {
            endCount[i] = reader.ReadUInt16();
        }

        reader.ReadUInt16();

        startCount = new ushort[segCountX2];
        idDelta = new ushort[segCountX2];
        idRangeOffset = new ushort[segCountX2];

        for (int i = 0; i < segCountX2; i++)
        {
            startCount[i] = reader.ReadUInt16();
        }

        for (int i = 0; i < segCountX2; i++)
        {
            idDelta[i] = reader.ReadUInt16();
        }

        for (int i = 0; i < segCountX2; i++)
        {
            idRangeOffset[i] = reader.ReadUInt16();
        }

        // The glyph index array is whatever the length leaves after 16 fixed bytes and 8 bytes per
        // segment. For a length of 64 and 4 segments, (64 - 48) / 2 gives 8 entries. A length that
        // is too small gives 0 entries.
        int glyphBytesLength = (length - (8 * segCountX2 + 16)) / 2;
        if (glyphBytesLength < 0)
        {
            glyphBytesLength = 0;
        }

        glyphIndexArray = new ushort[glyphBytesLength];

        for (int i = 0; i < glyphBytesLength; i++)
        {
            glyphIndexArray[i] = reader.ReadUInt16();
        }

        base.Read(reader);
    }

    internal override void SetMetrics(ushort unicode, ushort index)
    {
        // The first glyph given for a code wins, and later calls with the same code are ignored.
        if (!_glyphIndexMap.ContainsKey(unicode))
        {
            _glyphIndexMap.Add(unicode, index);
        }
    }

    internal override void GetData(out byte[] buffer, out uint length)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            // write header
            using (BigEndianWriter2 writer = new BigEndianWriter2((Stream)stream, true))
            {
                // format subtable 4
                writer.WriteUInt16(4);
                writer.WriteUInt16(0); // length - update when writing subtable
                writer.WriteUInt16(0); // languate / revision

                // Adds the closing 0xFFFF segment, mapped to glyph 0, that the format requires. It
                // stays in the map and counts toward segCount.
                SetMetrics(65535, 0);

                int segCount = _glyphIndexMap.Count;

                writer.WriteUInt16((ushort)(segCount * 2)); // segCountX2

                // searchRange is twice the largest power of two not above segCount. For 5
                // segments, floor(log2 5) is 2, so searchRange is 8, entrySelector is 2 and
                // rangeShift is 10 - 8 = 2.
                ushort searchRange = (ushort)(2 * Math.Pow(2, Math.Floor(Math.Log(segCount, 2))));
                writer.WriteUInt16(searchRange); // searchRange
                writer.WriteUInt16((ushort)(Math.Log(searchRange / 2, 2))); // entrySelector
                writer.WriteUInt16((ushort)((2 * segCount) - searchRange)); // rangeShift

                // endCount
                foreach (ushort code in _glyphIndexMap.Keys)
                {
                    writer.WriteUInt16(code); // endCount
                }

                writer.WriteUInt16(0); // reservedPad

                // startCount
                foreach (ushort code in _glyphIndexMap.Keys)
                {
                    writer.WriteUInt16(code); // startCount
                }

                // idDelta
                foreach (ushort code in _glyphIndexMap.Keys)
                {
                    writer.WriteUInt16(0); // idDelta
                }

                // idRangeOffsets
                int i = 0;
                foreach (ushort code in _glyphIndexMap.Keys)
                {
                    // This is the byte distance from this entry to its glyph: (segCount - i)
                    // entries to the end of idRangeOffset plus i entries into glyphIdArray. That
                    // always adds up to segCount * 2.
                    int offset = ((segCount - i + i) * 2);
                    writer.WriteUInt16((ushort)offset); // idRangeOffset
                    i++;
                }

                // glyphIdArray
                foreach (ushort code in _glyphIndexMap.Keys)
                {
                    writer.WriteUInt16((ushort)_glyphIndexMap[code]);
                }

                // The final size is known only now, so the writer moves back to byte 2 and
                // overwrites the zero placeholder.
                length = (ushort)stream.Position;
                writer.Position(2L);
                writer.WriteUInt16((ushort)length);
            }

            stream.Close();
            buffer = stream.ToArray();
        }
    }

    public override int GetGlyphId(char ch)
    {
        int limit = 0;

        // Segment ends ascend, so the first segment whose end is not below ch is the only
        // candidate. A ch before that segment's start is unmapped.
        for (int i = 0; i < segCountX2; i++)
        {
            if (ch > endCount[i])
            {
                continue;
            }

            if (ch < startCount[i])
            {
                break;
            }

            if (idRangeOffset[i] > 0)
            {
                // Converts the stored byte offset into a glyphIndexArray index by subtracting the
                // idRangeOffset entries after i. With 3 segments, i = 1, offset 6 and ch at the
                // segment start, this gives 3 + 0 - 2 = 1. An out-of-range index moves on to the
                // next segment.
                limit = idRangeOffset[i] / 2 + (ch - startCount[i]) - (segCountX2 - i);
                if (limit < 0 || limit >= glyphIndexArray.Length)
                {
                    continue;
                }
                return glyphIndexArray[limit];
            }
            else
            {
                return (ushort)((idDelta[i] + ch) % 65536);
            }
        }

        return 0;
    }

}
