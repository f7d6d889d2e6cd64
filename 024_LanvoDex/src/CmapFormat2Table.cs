/*
 * Maps a character to a glyph index through a two-level table. Parse reads 256 ushort entries, one
 * per high byte, then a run of sub-headers, then one contiguous block of ushorts that spans every
 * sub-header's range. GetGlyphIndex uses the character's high byte to pick a sub-header and its
 * low byte to index that block. Parse must run before GetGlyphIndex.
 */
#pragma warning disable

using System;
using System.Collections;

internal class CmapFormat2Table : TableBase
{
    /// <summary>
    /// Holds 256 entries; GetGlyphIndex divides each entry by 8 to get a sub-header index.
    /// </summary>
    private int[] _mapTable = new int[256];
    private SubHeader[] _lookupList;
    private ushort[] _segment;

    public CmapFormat2Table(ushort minKey, ushort maxKey)
        : base(minKey, maxKey)
    {
    }

    internal override void Parse(FontDataReader ms)
    {
        long pos, end;
        long start, stop;
        int count;
        int counter;
        long r;
        Hashtable ht;

        ms.ReadUShort();
        ms.ReadUShort();
        ht = new Hashtable();
        for (counter = 0; counter < 256; counter++)
        {
            _mapTable[counter] = ms.ReadUShort();
            ht[_mapTable[counter]] = null;
        }
        // There is one sub-header for each distinct map value, and the Hashtable only counts those
        // distinct values.
        _lookupList = new SubHeader[ht.Count];
        // pos starts at the last stream offset and end starts at 0, so the loop narrows them to
        // the smallest start and largest stop.
        pos = ms.GetLength() - 1;
        end = 0;
        for (count = 0; count < _lookupList.Length; count++)
        {
            _lookupList[count] = new SubHeader();
            _lookupList[count].FirstCode = ms.ReadUShort();
            _lookupList[count].EntryCount = ms.ReadUShort();
            _lookupList[count].IdDelta = ms.ReadShort();
            _lookupList[count].RangeOffset = ms.ReadUShort();
            start = ms.GetPosition() + _lookupList[count].RangeOffset;
            stop = ms.GetPosition() + _lookupList[count].RangeOffset + _lookupList[count].EntryCount;
            if (start < pos)
            {
                pos = start;
            }
            if (stop > end)
            {
                end = stop;
            }
        }
        _segment = new ushort[end - pos + 1];
        ms.Seek(pos);
        for (r = 0; r < _segment.Length; r++)
        {
            _segment[r] = ms.ReadUShort();
        }
        base.Parse(ms);
    }

    public override int GetGlyphIndex(char index)
    {
        int result;
        byte[] by;
        byte msk;
        int idx;
        byte o;
        SubHeader lm;

        result = 0;
        by = BitConverter.GetBytes((Int16)index);
        msk = (byte)by[1];
        // Each sub-header takes 8 bytes, so an entry of 16 selects sub-header 2.
        idx = _mapTable[msk] / 8; /* div 8*/
        o = (byte)by[0];
        // An index past the sub-header list yields glyph 0.
        if (idx >= _lookupList.Length)
        {
            return result;
        }
        lm = _lookupList[idx];
        if (lm.FirstCode <= o && o < lm.FirstCode + lm.EntryCount && lm.FirstCode + o < _segment.Length)
        {
            result = _segment[lm.FirstCode + o];
            if (result != 0)
            {
                // A nonzero value is shifted by IdDelta and reduced modulo 65536, while 0 stays 0.
                result += lm.IdDelta;
                result %= 65536;
            }
        }
        return result;
    }

    private struct SubHeader
    {
        public ushort FirstCode;
        public ushort EntryCount;
        public Int16 IdDelta;
        public ushort RangeOffset;
    }
}
