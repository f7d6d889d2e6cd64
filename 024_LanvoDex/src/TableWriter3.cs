using System;
using System.IO;
using System.Collections.Generic;

internal class TableWriter3 {

    private int[] charSubsetGlyphs;
    private int[] tableTag;
    private int[] tableCheckSum;
    private int[] tableOffset;
    private int calcsubset_shortLoc, calcsubset_shortGlyf;
    private int calcLoca_size;
    private MemoryStream stm = new MemoryStream();

    internal TableWriter3()
    {
    }

    /// <summary>
    /// Order matters: PrepareIndex must run before WriteHeader, because it fills the glyph array
    /// and sets tableOffset[1], which the header writes.
    /// </summary>
    internal MemoryStream Build()
    {
        tableTag = new int[]{1,3};
        tableCheckSum = new int[]{0,1};
        tableOffset = new int[]{20,0x2001e};
        PrepareIndex();
        WriteHeader();
        WriteIndexTable();
        WriteEncodingTable();
        return stm;
    }

    internal void WriteHeader()
    {
        writeInt16(0);
        writeInt16(2);
        int i=0;
        while (i < 2)
        {
            writeInt16((short)tableTag[i]);
            writeInt16((short)tableCheckSum[i]);
            writeInt32(tableOffset[i]);
            ++i;
        }
    }
    internal void WriteIndexTable()
    {
        writeInt16(6);
        // The cast keeps only the low 16 bits of the value.
        writeInt16((short)calcLoca_size);
        writeInt16(0);
        writeInt16((short)calcsubset_shortLoc);
        writeInt16((short)calcsubset_shortGlyf);
        int i=0;
        while (i < charSubsetGlyphs.Length)
        {
            writeInt16((short)charSubsetGlyphs[i]);
            i++;
        }
    }
    internal void PrepareIndex()
    {
        Dictionary<int, int> locaTable = new Dictionary<int,int>();
        int j = 0;
        while (j < 65535) {
            locaTable.Add(j, j);
            j++;
        }
        // Maps the last code to glyph 1 rather than to itself, which gives it a delta different
        // from every other code.
        locaTable.Add(65535, 1);
        calcsubset_shortLoc = 0;
        calcsubset_shortGlyf=locaTable.Count;
        charSubsetGlyphs=new int[calcsubset_shortLoc + calcsubset_shortGlyf];
        int k = 0;
        while (k < charSubsetGlyphs.Length) {
            charSubsetGlyphs[k] = (int)locaTable[k];
            k++;
        }
        // Ten header bytes plus two per glyph entry; with 65536 entries this is 131082, so
        // tableOffset[1] becomes 20 + 131082 = 131102.
        calcLoca_size = (calcsubset_shortGlyf - calcsubset_shortLoc) * 2 + 10;
        tableOffset[1] = tableOffset[0] + calcLoca_size;
    }
    internal void WriteEncodingTable()
    {
        int power = 1;
        List<int> deltas = new List<int>();
        int k = 0;
        while (k < charSubsetGlyphs.Length) {
            // Codes mapped to glyph 0 add no delta of their own, though the loop below still
            // records them when their delta matches one already listed.
            if (charSubsetGlyphs[k] != 0) {
                int delta = k - charSubsetGlyphs[k];
                if (!deltas.Contains(delta)) {
                    deltas.Add(delta);
                }
            }
            k++;
        }
        int segCount = deltas.Count;
        int segCountX2 = segCount * 2;
        // Finds the largest power of two not above segCount; with 2 segments power ends as 2,
        // searchRange 4, entrySelector 1, rangeShift 0.
        while (power <= segCount) {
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
        Dictionary<int, int> charDeltas = new Dictionary<int, int>();
        int s = 0;
        while (s < charSubsetGlyphs.Length) {
            int delta = s - charSubsetGlyphs[s];
            if (deltas.Contains(delta)) {
                charDeltas.Add(s, delta);
            }
            s++;
        }
        int prevDelta = -1;
        // A new segment opens whenever the delta changes while walking codes in insertion order;
        // this assumes the number of runs equals the number of distinct deltas, or the segment
        // index outruns the arrays.
        foreach (KeyValuePair<int, int> pair in charDeltas) {
            if (prevDelta != pair.Value) {
                segment++;
                startCodes[segment] = pair.Key;
                prevDelta = pair.Value;
            }
            endCodes[segment] = pair.Key;
        }
        int u = 0;
        while (u < segCount) {
            idRangeOffsets[u] = 0;
            u++;
        }
        int v = 0;
        while (v < deltas.Count) {
            // Stores the negated delta modulo 65536, so adding it to a code yields its glyph.
            idDeltas[v] = 65536 - deltas[v];
            v++;
        }
        // Forces the last segment to cover only code 65535, overwriting whatever range the loop
        // assigned it.
        startCodes[segCount - 1] = 65535;
        endCodes[segCount - 1] = 65535;
        int calcsubset_size = 16 + 8 * segCount;
        writeInt16(4);
        writeInt16((short)calcsubset_size);
        writeInt16(0);
        writeInt16((short)segCountX2);
        writeInt16((short)searchRange);
        writeInt16((short)entrySelector);
        writeInt16((short)rangeShift);
        int i2 = 0;
        while (i2 < segCount) {
            writeInt16((short)endCodes[i2]);
            i2++;
        }
        // This zero word separates the end codes from the start codes.
        writeInt16(0);
        int i3 = 0;
        while (i3 < segCount) {
            writeInt16((short)startCodes[i3]);
            i3++;
        }
        int i4 = 0;
        while (i4 < segCount) {
            writeInt16((short)idDeltas[i4]);
            i4++;
        }
        int i5 = 0;
        while (i5 < segCount) {
            writeInt16((short)idRangeOffsets[i5]);
            i5++;
        }
    }
    private void writeInt16(short int16Val)
    {
        byte[] word_byte = new byte[2];
        // Writes the high byte first, giving big-endian order.
        word_byte[1] = (byte)int16Val;
        word_byte[0] = (byte)(int16Val >> 8);
        stm.Write(word_byte, 0, 2);
    }

    private void writeInt32(int int32Val)
    {
        byte[] dword_byte = new byte[4];
        dword_byte[3] = (byte)int32Val;
        dword_byte[2] = (byte)(int32Val >> 8);
        dword_byte[1] = (byte)(int32Val >> 16);
        dword_byte[0] = (byte)(int32Val >> 24);
        stm.Write(dword_byte, 0, 4);

    }
    private void writeFixedString(string stringVal)
    {
        byte[] bvalue = new byte[stringVal.Length];
        int j = 0;
        foreach (char c in stringVal)
        {
            bvalue[j++] = (byte)c;
        }
        // Always writes exactly four bytes, so the string must be at least four characters long.
        stm.Write(bvalue, 0, 4);
    }
    public void WriteBytes(byte[] bvalue)
    {
        stm.Write(bvalue, 0, bvalue.Length);
    }
}
