/*
 * Builds a big-endian TrueType/OpenType cmap table in memory that maps character codes to glyph
 * ids. BuildTable first fills the encoding arrays. BuildMapping then derives the glyph array, the
 * format 6 length and the second subtable offset, which the later writers read, so it has to run
 * before them. WriteSegments emits the header and two encoding records, WriteGlyphIndexes a format
 * 6 subtable, and ComputeSegments a format 4 subtable derived from the same glyph array. All
 * output goes, in call order, to the shared stream that BuildTable returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls;

internal class CmapTableBuilder
{
	/// <summary>
	/// Glyph id for each character code, indexed by code minus firstCode.
	/// </summary>
	private int[] glyphIndexes;
	private int[] platformIds;
	private int[] encodingIds;
	private int[] subtableOffsets;

	MemoryStream stream = new MemoryStream();

	private int firstCode;
	private int entryCount;
	private int subtableLength;

	internal CmapTableBuilder()
	{
	}
    internal MemoryStream BuildTable()
    {
        this.platformIds = new int[2]
        {
            1, 3
        };
        CmapTableBuilder builder = this;
        int[] encodings = new int[2];
        encodings[1] = 1;
        builder.encodingIds = encodings;
        // 20 is the 4-byte header plus two 8-byte encoding records; BuildMapping recomputes the
        // second offset.
        this.subtableOffsets = new int[2]
        {
            20, 131102
        };
        this.BuildMapping();
        this.WriteSegments();
        this.WriteGlyphIndexes();
        this.ComputeSegments();
        return this.stream;
    }
    internal void WriteSegments()
    {
        // Table version 0 and a count of 2 encoding records, matching the two-entry arrays walked
        // below.
        this.WriteShort((short)0);
        this.WriteShort((short)2);
        int index = 0;
        while (index < 2)
        {
            this.WriteShort((short)this.platformIds[index]);
            this.WriteShort((short)this.encodingIds[index]);
            this.WriteInt(this.subtableOffsets[index]);
            checked { ++index; }
        }
    }
    internal void WriteGlyphIndexes()
    {
        // Format 6 header: format, byte length, language 0, first code and entry count, followed
        // by one 16-bit glyph id per code.
        this.WriteShort((short)6);
        this.WriteShort((short)this.subtableLength);
        this.WriteShort((short)0);
        this.WriteShort((short)this.firstCode);
        this.WriteShort((short)this.entryCount);
        int index = 0;
        while (index < this.glyphIndexes.Length)
        {
            this.WriteShort((short)this.glyphIndexes[index]);
            checked { ++index; }
        }
    }
    internal void BuildMapping()
    {
        Dictionary<double, double> codeMap = (Dictionary<double, double>)null;
        codeMap = new Dictionary<double, double>();
        int code = 0;
        // Maps codes 0 through 65534 to themselves and 65535 to glyph 1, giving 65536 entries.
        while (code < (int)ushort.MaxValue)
        {
            codeMap.Add((double)code, (double)code);
            checked { ++code; }
        }
        codeMap.Add(65535.0, 1.0);
        this.firstCode = 0;
        this.entryCount = codeMap.Count;
        this.glyphIndexes = new int[this.firstCode + this.entryCount];
        int index = 0;
        while (index < this.glyphIndexes.Length)
        {
            this.glyphIndexes[index] = (int)codeMap[(double)index];
            checked { ++index; }
        }
        // 10 header bytes plus two per entry: 65536 entries give 131082, so the second subtable
        // starts at 20 + 131082 = 131102.
        this.subtableLength = (this.entryCount - this.firstCode) * 2 + 10;
        this.subtableOffsets[1] = this.subtableOffsets[0] + this.subtableLength;
    }
    internal void ComputeSegments()
    {
        int power = 1;
        List<int> deltas = new List<int>();
        int index1 = 0;
        // Collects the distinct values of code minus glyph and skips glyph 0; here code 65535
        // gives 65534 and the others give 0, so there are two segments.
        while (index1 < this.glyphIndexes.Length)
        {
            if (this.glyphIndexes[index1] == 0)
            {
                checked { ++index1; }
            }
            else
            {
                int delta = index1 - this.glyphIndexes[index1];
                if (!deltas.Contains(delta))
                {
                    deltas.Add(delta);
                }
                checked { ++index1; }
            }
        }
        int segCount = deltas.Count;
        int segCountX2 = segCount * 2;
        // Finds the largest power of two not above segCount: for 2 segments, power is 2,
        // searchRange 4, entrySelector 1 and rangeShift 0.
        while (power <= segCount)
        {
            power *= 2;
        }
        power /= 2;
        int searchRange = 2 * power;
        int entrySelector = (int)Math.Log((double)(searchRange / 2), 2.0);
        int rangeShift = 2 * segCount - searchRange;
        int[] endCodes = new int[segCount];
        int[] startCodes = new int[segCount];
        int[] idDeltas = new int[segCount];
        int[] idRangeOffsets = new int[segCount];
        int segment = -1;
        Dictionary<int, int> codeDeltas = new Dictionary<int, int>();
        int index2 = 0;
        while (index2 < this.glyphIndexes.Length)
        {
            int delta = index2 - this.glyphIndexes[index2];
            if (deltas.Contains(delta))
            {
                codeDeltas.Add(index2, delta);
            }
            checked { ++index2; }
        }
        int currentDelta = -1;
        // Opens a new segment each time the delta changes, walking codes in the order they were
        // added, so codes 0 to 65534 form segment 0 and 65535 forms segment 1.
        foreach (KeyValuePair<int, int> entry in codeDeltas)
        {
            try
            {
                if (currentDelta != entry.Value)
                {
                    segment++;
                    startCodes[segment] = entry.Key;
                    currentDelta = entry.Value;
                }
                endCodes[segment] = entry.Key;
            }
            catch
            {
            }
        }
        // Zero range offsets make each glyph equal to code + idDelta modulo 65536.
        int index3 = 0;
        while (index3 < segCount)
        {
            idRangeOffsets[index3] = 0;
            checked { ++index3; }
        }
        int index4 = 0;
        while (index4 < deltas.Count)
        {
            // Pairs the i-th distinct delta with segment i, which holds while each delta covers
            // one contiguous run; 65536 - 65534 = 2 maps 65535 to glyph 1.
            idDeltas[index4] = 65536 - deltas[index4];
            checked { ++index4; }
        }
        // The format requires a final segment that covers only 0xFFFF.
        startCodes[segCount - 1] = (int)ushort.MaxValue;
        endCodes[segCount - 1] = (int)ushort.MaxValue;
        // 16 bytes of header and reserved pad, plus four 16-bit arrays per segment: 32 bytes for
        // two segments.
        int length = 16 + 8 * segCount;
        this.WriteShort((short)4);
        this.WriteShort((short)length);
        this.WriteShort((short)0);
        this.WriteShort((short)segCountX2);
        this.WriteShort((short)searchRange);
        this.WriteShort((short)entrySelector);
        this.WriteShort((short)rangeShift);
        int index5 = 0;
        while (index5 < segCount)
        {
            this.WriteShort((short)endCodes[index5]);
            checked { ++index5; }
        }
        // Reserved pad word between the end-code and start-code arrays.
        this.WriteShort((short)0);
        int index6 = 0;
        while (index6 < segCount)
        {
            this.WriteShort((short)startCodes[index6]);
            checked { ++index6; }
        }
        int index7 = 0;
        while (index7 < segCount)
        {
            this.WriteShort((short)idDeltas[index7]);
            checked { ++index7; }
        }
        int index8 = 0;
        while (index8 < segCount)
        {
            this.WriteShort((short)idRangeOffsets[index8]);
            checked { ++index8; }
        }
    }
    /// <summary>
    /// Writes the high byte first, as big-endian font tables require.
    /// </summary>
    private void WriteShort(short value)
    {
        byte[] buffer = new byte[2];
        buffer[1] = (byte)value;
        buffer[0] = (byte)((int)value >> 8);
        this.stream.Write(buffer, 0, 2);
    }

    private void WriteInt(int value)
    {
        byte[] buffer = new byte[4];
        buffer[3] = (byte)value;
        buffer[2] = (byte)(value >> 8);
        buffer[1] = (byte)(value >> 16);
        buffer[0] = (byte)(value >> 24);
        this.stream.Write(buffer, 0, 4);
    }

    public void WriteBytes(byte[] value)
    {
        this.stream.Write(value, 0, value.Length);
    }
}
