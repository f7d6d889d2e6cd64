/*
 * Builds an in-memory byte stream laid out like a TrueType cmap table. It writes a header listing
 * two subtables (platforms 1 and 3), then a format 6 trimmed mapping and a format 4 segment
 * mapping of the same code-to-glyph map. Encode drives the order: BuildSymbolTable fills the
 * shared unicodemap and sizes the format 6 subtable, so addOffsetToTable can write the second
 * offset before the subtables follow in offset order. The map sends each code 0..65534 to itself
 * and 65535 to 1, and every value is written big-endian.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

/// <summary>
/// Represents methods to generate font stream from unicode data.
/// </summary>
internal class StreamEncoder
{
    #region Globals

    /// <summary>
    /// Every write appends here, and Encode returns this same instance with its position left after
    /// the last byte.
    /// </summary>
    MemoryStream currentStream = new MemoryStream();
    /// <summary>
    /// Holds the glyph value for each code, indexed by code; it is filled by BuildSymbolTable and
    /// read by both subtable writers.
    /// </summary>
    int[] unicodemap;
    int[] platforms;
    int[] table;
    int[] versionindex;
    int startcharacter;
    int HighestStarting;
    int RegisterMappingLength;

    #endregion

    internal StreamEncoder()
    {
    }

    #region Methods

    /// <summary>
    /// Create the stream.
    /// </summary>
    /// <returns> </returns>
    internal MemoryStream Encode()
    {
        platforms = new int[] { 1, 3 };
        table = new int[2];
        table[1] = 1;
        // These are subtable offsets from the table start. The first, 20, is the 4-byte header
        // plus two 8-byte records; BuildSymbolTable recomputes the second.
        versionindex = new int[2] { 20, 131102 };
        // This must run before addOffsetToTable, because it sets the second offset that the header
        // writes.
        BuildSymbolTable();
        addOffsetToTable();
        WriteSymbolTable();
        WriteCodeStream();

        return currentStream;
    }

    /// <summary>
    /// Writes the table header and the subtable entries.
    /// </summary>
    internal void addOffsetToTable()
    {
        // The byte casts pick the short overload, so these write the 16-bit version 0 and a
        // subtable count of 2.
        addToStream((byte)0);
        addToStream((byte)2);
        for (int j = 0; j < 2; j++)
        {
            addToStream((short)platforms[j]);
            addToStream((short)table[j]);
            addToStream(versionindex[j]);
        }
    }

    /// <summary>
    /// Add the second table.
    /// </summary>
    internal void WriteSymbolTable()
    {
        // Format 6 header: format, length, language, first code and entry count, followed by one
        // 16-bit glyph per code.
        addToStream((byte)6);
        addToStream((short)RegisterMappingLength);
        addToStream((short)0);
        addToStream((short)startcharacter);
        addToStream((short)HighestStarting);
        for (int j = 0; j < unicodemap.Length; j++)
        {
            addToStream((short)unicodemap[j]);
        }
    }

    /// <summary>
    /// Add the first table.
    /// </summary>
    internal void BuildSymbolTable()
    {
        Dictionary<double, double> startindex = new Dictionary<double, double>();
        for (int i = 0; i < 65535; i++)
        {
            startindex.Add(i, i);
        }
        // Code 65535 maps to 1 rather than to itself, which gives WriteCodeStream a second delta
        // and so a second segment.
        startindex.Add(65535.000000, 1.0000000);
        startcharacter = 0;
        HighestStarting = startindex.Count;
        unicodemap = new int[startcharacter + HighestStarting];
        for (int i = 0; i < unicodemap.Length; i++)
        {
            unicodemap[i] = (int)startindex[i];
        }
        // Ten header bytes plus two per entry: (65536 - 0) * 2 + 10 = 131082, so the format 4
        // offset becomes 20 + 131082 = 131102.
        RegisterMappingLength = (HighestStarting - startcharacter) * 2 + 10;
        versionindex[1] = versionindex[0] + RegisterMappingLength;
    }

    /// <summary>
    /// Formulate the segment tables and write them.
    /// </summary>
    internal void WriteCodeStream()
    {
        int powerOfTwo = 1;
        List<int> deltas = new List<int>();
        int delta;
        for (int i = 0; i < unicodemap.Length; i++)
        {
            // Codes mapped to 0 contribute no delta; with this map, only code 0 is skipped.
            if (unicodemap[i] == 0)
            {
                continue;
            }
            // Codes 1..65534 give a delta of 0, and 65535 gives 65535 - 1 = 65534, so segCount is
            // 2.
            delta = i - unicodemap[i];
            if (!deltas.Contains(delta))
            {
                deltas.Add(delta);
            }
        }

        int segCount = deltas.Count;
        int segCountX2 = segCount * 2;
        // The largest power of two not above segCount is found here. For 2, the loop stops at 4
        // and halving gives 2, so searchRange is 4, entrySelector is 1 and rangeShift is 0.
        while (powerOfTwo <= segCount)
        {
            powerOfTwo *= 2;
        }
        powerOfTwo /= 2;
        int searchRange = 2 * powerOfTwo;
        int entrySelector = (int)Math.Log(searchRange / 2, 2);
        int rangeShift = 2 * segCount - searchRange;

        int[] endCodes = new int[segCount];
        int[] startCodes = new int[segCount];
        int[] idDeltas = new int[segCount];
        int[] idRangeOffsets = new int[segCount];
        int segment = -1;
        Dictionary<int, int> codeDeltas = new Dictionary<int, int>();

        // Unlike the first pass, this includes code 0, whose delta of 0 is already listed.
        for (int i = 0; i < unicodemap.Length; i++)
        {
            delta = i - unicodemap[i];
            if (deltas.Contains(delta))
            {
                codeDeltas.Add(i, delta);
            }
        }

        delta = -1;
        // A new segment starts whenever the delta changes between consecutive entries, which gives
        // 0..65534 and 65535..65535 here.
        foreach (KeyValuePair<int, int> pair in codeDeltas)
        {
            if (delta != pair.Value)
            {
                segment++;
                startCodes[segment] = pair.Key;
                delta = pair.Value;
            }
            endCodes[segment] = pair.Key;
        }

        for (int i = 0; i < segCount; i++)
        {
            idRangeOffsets[i] = 0;
        }
        for (int i = 0; i < deltas.Count; i++)
        {
            // These become 16-bit values once cast: 65536 - 0 writes 0, and 65536 - 65534 = 2, so
            // code 65535 plus 2 wraps to glyph 1.
            idDeltas[i] = 65536 - deltas[i];
        }

        // The last segment is forced to 65535..65535, the terminating segment that format 4
        // expects.
        startCodes[segCount - 1] = 65535;
        endCodes[segCount - 1] = 65535;
        // The length counts 14 header bytes, the 2-byte pad and four arrays of segCount shorts.
        int length = 16 + 8 * segCount;
        addToStream((short)4);
        addToStream((short)length);
        addToStream((short)0);
        addToStream((short)segCountX2);
        addToStream((short)searchRange);
        addToStream((short)entrySelector);
        addToStream((short)rangeShift);
        for (int i = 0; i < segCount; i++)
        {
            addToStream((short)endCodes[i]);
        }
        // Reserved pad between the end-code and start-code arrays.
        addToStream((short)0);
        for (int i = 0; i < segCount; i++)
        {
            addToStream((short)startCodes[i]);
        }
        for (int i = 0; i < segCount; i++)
        {
            addToStream((short)idDeltas[i]);
        }
        for (int i = 0; i < segCount; i++)
        {
            // Zero offsets make each segment map through idDelta alone, with no glyph index array.
            addToStream((short)idRangeOffsets[i]);
        }
    }

    #endregion

    #region AddToStream
    /// <summary>
    /// Writes a short value to the stream.
    /// </summary>
    /// <param name="x1">The value to be written.</param>
    private void addToStream(short x1)
    {
        // Big-endian: the high byte is written first.
        byte[] data1 = new byte[2];
        data1[1] = (byte)x1;
        data1[0] = (byte)(x1 >> 8);
        currentStream.Write(data1, 0, 2);
    }

    /// <summary>
    /// Writes an integer to the stream.
    /// </summary>
    /// <param name="number">The integer number to be written.</param>
    private void addToStream(int number)
    {
        // Big-endian, most significant byte first; this form is used for the 32-bit subtable
        // offsets.
        byte[] data = new byte[4];
        data[3] = (byte)number;
        data[2] = (byte)(number >> 8);
        data[1] = (byte)(number >> 16);
        data[0] = (byte)(number >> 24);
        currentStream.Write(data,0,4);  
    }

    /// <summary>
    /// Add Bytes to the stream.
    /// </summary>
    /// <param name="Bytes">The bytes to be written.</param>
    public void WriteBytes(byte[] Bytes)
    {
        // Appends after whatever has already been written, with no length prefix.
        currentStream.Write(Bytes, 0, Bytes.Length); 
    } 
    #endregion
}
