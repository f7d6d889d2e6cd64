using System;
using System.Collections.Generic;
using System.IO;

internal class CmapTableBuilder
{
    #region Variables
    // platform ids of the encoding records
    int[] functionID;
    // encoding ids of the encoding records
    int[] microsoftEncoding;
    // offsets of the subtables
    int[] cmapOffset;
    // glyph index of each character code
    int[] @delegate;
    // first character code
    int lengthOfAllBlocIncompress;
    // number of character codes
    int numberOfAllBlocIncompress;
    // length of the trimmed array subtable
    int lengthOfTheNewTABPart;
    #endregion
    MemoryStream stream = new MemoryStream();

    internal CmapTableBuilder()
    {
    }

    internal MemoryStream Build()
    {
        // The header takes 4 bytes and each of the two encoding records takes 8, so the first
        // subtable starts at byte 20.
        this.functionID = new int[] { 1, 3 };
        this.microsoftEncoding = new int[] { 0, 1 };
        // The second offset is recomputed in BuildSegments; both give 20 + 10 + 65536 * 2 =
        // 131102.
        this.cmapOffset = new int[] { 20, 20 + 10 + 0x10000 * 2 };
        // Must run before any writing, because it fills the glyph array and the lengths that the
        // subtables write.
        BuildSegments();
        // subtable definition
        WriteEncodingRecords();
        WriteFormat4Subtable();
        WriteGlyphIdRanges();
        return stream;
    }

    #region Methods
    internal void WriteEncodingRecords()
    {
        // version
        WriteShort(0);
        // number of subtables
        WriteShort(2);

        for (int i = 0; i < 2; i++)
        {
            WriteShort(functionID[i]);
            WriteShort(microsoftEncoding[i]);
            WriteInt(cmapOffset[i]);
        }
    }

    internal void WriteFormat4Subtable()
    {
        // table type
        WriteShort(6);
        // table size
        WriteShort(this.lengthOfTheNewTABPart);
        // language
        WriteShort(0);
        // first code
        WriteShort(this.lengthOfAllBlocIncompress);
        // entry count
        WriteShort(this.numberOfAllBlocIncompress);
        for (int i = 0; i < this.@delegate.Length; i++)
            WriteShort(this.@delegate[i]);
    }

    internal void BuildSegments()
    {
        Dictionary<double, double> unicdode2Index;
        int i;
        unicdode2Index = new Dictionary<double, double>();
        // Every code maps to itself except 0xFFFF, which maps to glyph 1, giving 65536 entries in
        // all.
        for (i = 0; i < 0xffff; i++)
            unicdode2Index.Add((double)i, (double)i);
        // tag for the end of the segment  -- 0xFFFF
        unicdode2Index.Add((double)65535, (double)1);
        this.lengthOfAllBlocIncompress = 0;
        this.numberOfAllBlocIncompress = unicdode2Index.Count;
        this.@delegate = new int[this.lengthOfAllBlocIncompress + this.numberOfAllBlocIncompress];
        // unicode ordered list
        for (i = 0; i < @delegate.Length; i++)
        {
            @delegate[i] = (int)unicdode2Index[(double)i];
        }
        // 65536 entries of 2 bytes plus a 10-byte header gives 131082.
        this.lengthOfTheNewTABPart = (this.numberOfAllBlocIncompress - this.lengthOfAllBlocIncompress) * 2 + 10;
        this.cmapOffset[1] = this.cmapOffset[0] + this.lengthOfTheNewTABPart;
    }

    internal void WriteGlyphIdRanges()
    {
        int idx;
        int offset;
        int sg2 = 1;
        // distinct deltas between character code and glyph index
        List<int> glyphs = new List<int>();
        for (idx = 0; idx < this.@delegate.Length; idx++)
        {
            // Entries mapped to glyph 0 add no delta; here that is only code 0.
            if (this.@delegate[idx] == 0)
                continue;
            // For this table the deltas are 0 (codes 1 to 65534) and 65534 (code 65535), so there
            // are two segments.
            offset = idx - this.@delegate[idx];
            if (!glyphs.Contains(offset))
                glyphs.Add(offset);
        }
        int segCount = glyphs.Count;
        int segCountX2 = segCount * 2;
        // largest power of two not above the segment count
        while (sg2 <= segCount)
            sg2 *= 2;
        sg2 /= 2;
        int searchRange = 2 * sg2;
        int entrySelector = (int)Math.Log((double)(searchRange / 2), 2);
        int rangeShift = 2 * segCount - searchRange;

        int[] vet2 = new int[segCount];
        int[] vet1 = new int[segCount];
        int[] vet3 = new int[segCount];
        int[] glyphIdArray = new int[segCount];
        int iii = -1;
        Dictionary<int, int> unique2Idx = new Dictionary<int, int>();
        for (idx = 0; idx < this.@delegate.Length; idx++)
        {
            offset = idx - this.@delegate[idx];
            if (glyphs.Contains(offset))
                unique2Idx.Add(idx, offset);
        }
        // start and end code of each segment
        int lastIdx = -1;
        // A new segment starts whenever the delta changes from the previous code, so each run of
        // codes sharing one delta forms one segment.
        foreach (KeyValuePair<int, int> kvp in unique2Idx)
        {
            // An exception raised while filling a segment is caught and the loop moves on to the
            // next code.
            try
            {
                if (lastIdx != kvp.Value)
                {
                    iii++;
                    vet1[iii] = kvp.Key;
                    lastIdx = kvp.Value;
                }
                vet2[iii] = kvp.Key;
            }
            catch
            {
            }
        }
        // A zero range offset makes each segment use its delta directly instead of a glyph array.
        for (idx = 0; idx < segCount; idx++)
            glyphIdArray[idx] = 0;
        // delta to find the glyph index
        for (idx = 0; idx < glyphs.Count; idx++)
            vet3[idx] = 65536 - glyphs[idx];

        // tag of the last segment
        vet1[segCount - 1] = 0xFFFF;
        vet2[segCount - 1] = 0xFFFF;
        // Header of 16 bytes plus four 2-byte arrays per segment; two segments give 32.
        int sizeTable = 16 + 8 * segCount;     // num bytes
        // table type
        WriteShort((int)4);
        // table size
        WriteShort(sizeTable);
        // language
        WriteShort(0);
        WriteShort(segCountX2);
        // search range
        WriteShort(searchRange);
        WriteShort(entrySelector);
        WriteShort(rangeShift);
        // end code of each segment
        for (idx = 0; idx < vet2.Length; idx++)
            WriteShort(vet2[idx]);
        // 0 : reserved
        WriteShort(0);
        // start code of each segment
        for (idx = 0; idx < vet1.Length; idx++)
            WriteShort(vet1[idx]);
        // idx delta
        for (idx = 0; idx < vet3.Length; idx++)
        {
            // Only the low 16 bits are written, so 65536 - 0 becomes 0 and 65536 - 65534 becomes
            // 2, and 0xFFFF + 2 wraps to glyph 1.
            WriteShort(vet3[idx]);
        }
        // idx range offset
        for (idx = 0; idx < glyphIdArray.Length; idx++)
            WriteShort(glyphIdArray[idx]);
    }

    private void WriteShort(int value)
    {
        // Writes big-endian and keeps only the low 16 bits of the value.
        stream.Write(new byte[2] { (byte)(value >> 8), (byte)value }, 0, 2);
    }

    private void WriteInt(int value)
    {
        stream.Write(new byte[4] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
    }

    private void WriteString(string value)
    {
        byte[] bytes = new byte[value.Length];
        int length = 0;
        string szContext = value;
        for (int i = 0; i < szContext.Length; i++)
        {
            char ch = szContext[i];
            bytes[length] = (byte)ch;
            length++;
        }
        this.stream.Write(bytes, 0, 4);
    }

    public void WriteBytes(byte[] value)
    {
        stream.Write(value, 0, value.Length);
    }
    #endregion
}
