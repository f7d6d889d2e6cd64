/*
 * Builds a font cmap table in big-endian form in a MemoryStream. The table has a header with two
 * encoding records, then a format 6 subtable listing a glyph id for every code, then a format 4
 * subtable of delta segments taken from the same glyph map. BuildGlyphIndexMap fills glyphIds,
 * length and the second offset, which WriteSegments, WriteGlyphIds and WriteSubtable then read in
 * that order, all appending to one shared stream.
 */
using System;
using System.IO;
using System.Collections.Generic;

internal class CmapWriter
{
    int[] glyphIds;
    int[] platformIds;
    int[] encodingIds;
    int[] offsets;
    int firstCode;
    int entryCount;
    int length;

    /// <summary>
    /// Build returns this stream with its position after the last written byte, and a second call
    /// to Build appends more data to it.
    /// </summary>
    MemoryStream stream = new MemoryStream();

    internal CmapWriter()
    {
    }

    internal MemoryStream Build()
    {
        platformIds = new int[] {1, 3};
        encodingIds = new int[] {0, 1};
        // The first offset is 20: a 4-byte header plus two 8-byte records. BuildGlyphIndexMap
        // replaces the second offset.
        offsets = new int[] {20, 131102};
        BuildGlyphIndexMap();
        WriteSegments();
        WriteGlyphIds();
        WriteSubtable();

        return stream;
    }

    internal void WriteSegments()
    {
        WriteShort((short)0);
        WriteShort((short)2);

        for (int i = 0; i < 2; i++)
        {
            WriteShort((short)platformIds[i]);
            WriteShort((short)encodingIds[i]);
            WriteInt(offsets[i]);
        }
    }

    internal void WriteGlyphIds()
    {
        WriteShort((short)6);
        length = length / 4;
        WriteShort((short)length);
        WriteShort((short)0);
        WriteShort((short)firstCode);
        WriteShort((short)entryCount);

        for (int i = 0; i < glyphIds.Length; i++)
        {
            WriteShort((short)glyphIds[i]);
        }
    }

    internal void BuildGlyphIndexMap()
    {
        Dictionary<double, double> dic = new Dictionary<double, double>();
        for (int i = 0; i < 65535; i++)
        {
            dic.Add(i, i);
        }
        // Codes 0 to 65534 map to themselves and code 65535 maps to glyph 1, giving 65536 entries.
        dic.Add(65535, 1);
        firstCode = 0;
        entryCount = dic.Count;

        glyphIds = new int[firstCode + entryCount];
        for (int i = 0; i < glyphIds.Length; i++)
        {
            glyphIds[i] = (int)dic[i];
        }
        // The five header shorts take 10 bytes, so 65536 entries give 131082 bytes, and the second
        // offset becomes 20 + 131082 = 131102.
        length = (entryCount - firstCode) * 2 + 10;
        offsets[1] = offsets[0] + length;
    }

    internal void WriteSubtable()
    {
        int power = 1;
        List<int> deltas = new List<int>();

        for (int code = 0; code < glyphIds.Length; code++)
        {
            // Codes mapped to glyph 0 add no delta.
            if (glyphIds[code] == 0)
            {
                continue;
            }
            int delta = code - glyphIds[code];
            if (!deltas.Contains(delta))
            {
                deltas.Add(delta);
            }
        }

        int segCount = deltas.Count;
        int segCountX2 = segCount * 2;
        // Finds the largest power of two not above segCount. With deltas 0 and 65534, segCount is
        // 2, so searchRange is 4, entrySelector is 1 and rangeShift is 0.
        while (power <= segCount)
        {
            power *= 2;
        }
        power /= 2;
        int searchRange = 2 * power;
        int entrySelector = (int)Math.Log((double)(searchRange / 2), 2);
        int rangeShift = 2 * segCount - searchRange;
        int[] endCodes = new int[segCount];
        int[] startCodes = new int[segCount];
        int[] idDeltas = new int[segCount];
        int[] idRangeOffsets = new int[segCount];
        int segment = -1;
        Dictionary<int, int> codeDeltas = new Dictionary<int, int>();

        for (int code = 0; code < glyphIds.Length; code++)
        {
            int delta = code - glyphIds[code];
            if (deltas.Contains(delta))
            {
                codeDeltas.Add(code, delta);
            }
        }

        int current = -1;
        // Codes are walked in the dictionary's enumeration order, and a new segment starts
        // whenever the delta changes. A run past segCount throws an index exception, which is
        // caught, so that code is skipped.
        foreach (KeyValuePair<int, int> pair in codeDeltas)
        {
            try
            {
                if (current != pair.Value)
                {
                    segment++;
                    startCodes[segment] = pair.Key;
                    current = pair.Value;
                }
                endCodes[segment] = pair.Key;
            }
            catch
            {
            }
        }

        for (int i = 0; i < segCount; i++)
        {
            idRangeOffsets[i] = 0;
        }
        for (int i = 0; i < deltas.Count; i++)
        {
            // Storing 65536 minus the delta makes (code + idDelta) mod 65536 equal the glyph id.
            // For code 65535 with delta 65534, the stored 2 gives glyph 1. Delta 0 stores 65536,
            // which the short cast writes as 0.
            idDeltas[i] = 65536 - deltas[i];
        }
        startCodes[segCount - 1] = 65535;
        endCodes[segCount - 1] = 65535;
        // The 16 bytes cover seven header shorts and the pad short, and each segment adds four
        // 2-byte entries.
        int tableLength = 16 + 8 * segCount;

        WriteShort((short)4);
        WriteShort((short)tableLength);
        WriteShort((short)0);
        WriteShort((short)segCountX2);
        WriteShort((short)searchRange);
        WriteShort((short)entrySelector);
        WriteShort((short)rangeShift);

        for (int i = 0; i < segCount; i++)
        {
            WriteShort((short)endCodes[i]);
        }
        // Pad short between the end code and start code arrays.
        WriteShort((short)0);
        for (int i = 0; i < segCount; i++)
        {
            WriteShort((short)startCodes[i]);
        }
        for (int i = 0; i < segCount; i++)
        {
            WriteShort((short)idDeltas[i]);
        }
        for (int i = 0; i < segCount; i++)
        {
            WriteShort((short)idRangeOffsets[i]);
        }
    }

    #region PrivateMethods

    /// <summary>
    /// Writes the high byte first, so values go out big-endian, as WriteInt does over four bytes.
    /// </summary>
    private void WriteShort(short value)
    {
        byte[] sbyte0 = new byte[2];
        sbyte0[0] = (byte)(value >> 8);
        sbyte0[1] = (byte)value;
        stream.Write(sbyte0, 0, 2);

    }

    private void WriteInt(int value)
    {
        byte[] sbyte0 = new byte[4];
        sbyte0[0] = (byte)(value >> 24);
        sbyte0[1] = (byte)(value >> 16);
        sbyte0[2] = (byte)(value >> 8);
        sbyte0[3] = (byte)value;
        stream.Write(sbyte0, 0, 4);

    }

    public void WriteBytes(byte[] abyte0)
    {
        stream.Write(abyte0, 0, abyte0.Length);
    }
    
    #endregion
}
