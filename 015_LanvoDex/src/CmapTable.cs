/*
 * Reads and writes a cmap subtable laid out as format 4: a fixed header, four per-segment arrays
 * of 16-bit values, then a trailing glyph id array. Read fills the segment arrays from a
 * BigEndianReader and GetGlyphIndex looks characters up in them. Initialize and GetRaw work only
 * on rangeShortList: each range is collected by its first code, and GetRaw appends a final 0xFFFF
 * segment and serializes the list. The two halves share no state, so a table that is read and one
 * that is built for writing are separate uses.
 */
using System;
using System.Collections;
using System.IO;

internal class CmapTable : CmapSubtable
{
    #region private field
    private ushort segCount;
    private ushort[] startCount;
    private ushort[] endCount;
    private ushort[] idDelta;
    private ushort[] offset;
    private ushort[] glyphs;
    /// <summary>
    /// Maps each range's first code to its last code; SortedList keeps the boxed ushort keys in
    /// ascending order, which fixes the segment order GetRaw writes.
    /// </summary>
    private SortedList rangeShortList = new SortedList();
    #endregion
    #region constructor
    /// <summary>
    /// Passes 3 and 1 to the base, the same pair the other constructor takes as winCode and
    /// winEncodingId.
    /// </summary>
    public CmapTable()
        : base((ushort)3, (ushort)1)
    { }

    public CmapTable(ushort winCode, ushort winEncodingId)
        : base(winCode, winEncodingId)
    { }
    #endregion
    #region override methods
    internal override void Read(BigEndianReader input)
    {
        #region read format
        ushort length = input.ReadUInt16();
        ushort language = input.ReadUInt16();
        // The stored word is twice the segment count, so 0x000A gives five segments.
        segCount = (ushort)(input.ReadUInt16() / 2);
        ushort searchRange = input.ReadUInt16();
        ushort entrySelector = input.ReadUInt16();
        ushort rangeShift = input.ReadUInt16();
        #endregion
        #region read arrays
        startCount = new ushort[segCount];
        for (int i = 0; i < startCount.Length; i++)
            startCount[i] = input.ReadUInt16();

        ushort reservedPad = input.ReadUInt16();
        endCount = new ushort[segCount];
        idDelta = new ushort[segCount];
        offset = new ushort[segCount];
        for (int i = 0; i < endCount.Length; i++)
            endCount[i] = input.ReadUInt16();

        for (int i = 0; i < idDelta.Length; i++)
            idDelta[i] = input.ReadUInt16();

        for (int i = 0; i < offset.Length; i++)
            offset[i] = input.ReadUInt16();

        // Whatever the declared length holds beyond the fixed part is taken as glyph ids: 8 bytes
        // per segment for the four arrays plus 16 bytes of fixed 2-byte fields; with length 64 and
        // four segments, (64 - 48) / 2 gives 8 entries.
        int glyphLength = (length - (8 * segCount + 16)) / 2;
        // A declared length shorter than the fixed part would give a negative size, so the glyph
        // array is left empty instead.
        if (glyphLength < 0)
            glyphLength = 0;
        glyphs = new ushort[glyphLength];
        for (int i = 0; i < glyphs.Length; i++)
            glyphs[i] = input.ReadUInt16();

        #endregion
        // The base class reads only after every field of this subtable has been consumed.
        base.Read(input);
    }

    /// <summary>
    /// A first code that is already present is ignored, so the earliest range added for a key is
    /// the one kept.
    /// </summary>
    internal override void Initialize(ushort firstCode, ushort lastCode)
    {
        if (!rangeShortList.ContainsKey(firstCode))
            rangeShortList.Add(firstCode, lastCode);
    }

    internal override void GetRaw(out byte[] data, out uint length)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            BigEndianWriter3 sw = new BigEndianWriter3(ms, true);
            sw.WriteUInt16(4);//format
            // Placeholder; the real length is patched in once every field has been written.
            sw.WriteUInt16(0);//length
            sw.WriteUInt16(0);//language
            // Adds the final 0xFFFF segment, which sorts last; because duplicate keys are skipped,
            // calling GetRaw again does not add it twice, and the list always holds at least one
            // segment.
            Initialize(0xFFFF, 0);
            int segCount = rangeShortList.Count;
            sw.WriteUInt16((ushort)(segCount * 2));
            // For five segments: floor(log2 5) = 2, so searchRange = 2 * 4 = 8, entrySelector =
            // log2(4) = 2 and rangeShift = 10 - 8 = 2.
            ushort searchRange = (ushort)(2 * Math.Pow(2, Math.Floor(Math.Log(segCount, 2))));
            sw.WriteUInt16(searchRange);
            ushort entrySelector = (ushort)(Math.Log((searchRange / 2), 2.0));
            sw.WriteUInt16(entrySelector);
            ushort rangeShift = (ushort)(2 * segCount - searchRange);
            sw.WriteUInt16(rangeShift);
            foreach (ushort endc in rangeShortList.Keys)
                sw.WriteUInt16(endc);

            ushort reservedPad = 0;
            sw.WriteUInt16(reservedPad);
            foreach (ushort startc in rangeShortList.Keys)
                sw.WriteUInt16(startc);

            foreach (ushort startc in rangeShortList.Keys)
            {
                // Every segment is written with a delta of zero.
                ushort delta = 0;
                sw.WriteUInt16(delta);
            }
            int offset = 0;
            foreach (ushort startc in rangeShortList.Keys)
            {
                // The expression reduces to segCount * 2, so every segment gets the same value,
                // for example 10 when there are five segments.
                ushort pad = (ushort)(((segCount - offset) + offset) * 2);
                sw.WriteUInt16(pad);
                offset++;
            }
            foreach (ushort startc in rangeShortList.Keys)
            {
                // The value written for each segment is the last code stored with its key.
                ushort glyph = (ushort)(rangeShortList[startc]);
                sw.WriteUInt16(glyph);
            }

            // The stream position after the final write is the total byte count.
            length = (ushort)ms.Position;
            // Moves the writer back to byte 2, the length placeholder, and overwrites it; ToArray
            // then returns the whole buffer whatever the position.
            sw.Position = 2;
            sw.WriteUInt16((ushort)length);
            data = ms.ToArray();
        }
    }

    /// <summary>
    /// Walks the segments in order and skips those where c is greater than startCount. The first
    /// segment that remains decides the result: 0 if c is below its endCount, idDelta plus c modulo
    /// 65536 when its offset is zero (idDelta 65535 with c = 66 gives 65), and otherwise an entry
    /// of the glyph array.
    /// </summary>
    public override int GetGlyphIndex(char c)
    {
        int i = 0;
        while (i < segCount)
        {
            if (c > startCount[i])
            {
                i++;
                continue;
            }

            if (endCount[i] > c)
                return 0;

            if (offset[i] <= 0)
                return ((idDelta[i] + c) % 65536);

            // Offset is in bytes counted from this segment's slot in the offset array, so halving
            // it and subtracting the segCount - i slots left in that array gives a glyph array
            // position; with segCount 4, i = 1, offset 8 and c - endCount 2, this is 4 + 2 - 3 =
            // 3.
            int glyphIndex = (offset[i] / 2) + (c - endCount[i]) - (segCount - i);
            // An index outside the glyph array falls through to the next segment rather than
            // throwing.
            if (glyphIndex >= 0 && glyphIndex < glyphs.Length)
                return glyphs[glyphIndex];

            i++;
        }
        return 0;
    }
    #endregion
}
