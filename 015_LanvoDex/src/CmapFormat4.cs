/// <summary>
/// Maps characters to glyph indices through a table keyed by the character's high byte: a 256-entry
/// key array selects a segment, and that segment maps a range of low bytes into a shared glyph-id
/// array. Read parses the keys and segment headers, then loads, in one pass, every glyph id between
/// the smallest and largest segment data positions. GetGlyphIndex uses only those in-memory arrays,
/// so it must follow Read, and it returns 0 for anything it cannot map.
/// </summary>
internal class CmapFormat4 : CmapSubtable
{
    
    private CmapFormat4.Segment[] segments;
    
    private int[] subHeaderKeys = new int[256];
    
    private ushort[] glyphIds;
    
    private long glyphIdsStart;
    
    public CmapFormat4(ushort platformId, ushort encodingId) : 
            base(platformId, encodingId)
    {
    }
    
    internal override void Read(BigEndianReader reader)
    {
        // The two leading 16-bit values are read and discarded.
        reader.ReadUInt16();
        reader.ReadUInt16();
        System.Collections.Hashtable distinctKeys = new System.Collections.Hashtable();
        for (int i = 0; (i < 256); i++)
        {
            subHeaderKeys[i] = reader.ReadUInt16();
            // The number of distinct key values decides how many segment headers follow.
            distinctKeys[subHeaderKeys[i]] = null;
        }
        segments = new CmapFormat4.Segment[distinctKeys.Count];
        long start = (reader.Length - 1);
        long end = 0;
        for (int i = 0; (i < segments.Length); i++)
        {
            segments[i] = new CmapFormat4.Segment();
            segments[i].FirstCode = reader.ReadUInt16();
            segments[i].EntryCount = reader.ReadUInt16();
            segments[i].IdDelta = reader.ReadInt16();
            segments[i].IdRangeOffset = reader.ReadUInt16();
            // Position - 2 is the location of the IdRangeOffset field just read, so the offset
            // counts from that field to the segment's first glyph id.
            long segmentStart = (reader.Position - 2 + segments[i].IdRangeOffset);
            segments[i].DataStart = segmentStart;
            long segmentEnd = (reader.Position - 2 
                        + segments[i].IdRangeOffset + segments[i].EntryCount);
            // Start and end track the lowest and highest data positions across all segments, so
            // that one contiguous read covers them all.
            if ((segmentStart < start))
            {
                start = segmentStart;
            }
            if ((segmentEnd > end))
            {
                end = segmentEnd;
            }
        }
        glyphIds = new ushort[(end - start) 
            + 1];
        glyphIdsStart = start;
        // The whole glyph-id range is read up front, and base.Read then runs with the reader
        // positioned at the end of that range.
        reader.Seek(start);
        for (long i = 0; (i < glyphIds.Length); i++)
        {
            glyphIds[i] = reader.ReadUInt16();
        }
        base.Read(reader);
    }
    
    public override int GetGlyphIndex(char character)
    {
        int glyph = 0;
        byte[] bytes = System.BitConverter.GetBytes(((short)(character)));
        byte highByte = bytes[1];
        // Keys hold byte offsets of 8-byte segment headers, so a key of 16 selects segment 2; with
        // BitConverter's ordering on little-endian machines, bytes[1] is the high byte.
        int segmentIndex = (subHeaderKeys[((highByte))] / 8);
        byte lowByte = bytes[0];
        if (((segments == null) 
                    || ((segmentIndex < 0) 
                    || (segmentIndex >= segments.Length))))
        {
            return glyph;
        }
        CmapFormat4.Segment segment = segments[segmentIndex];
        if ((lowByte >= segment.FirstCode))
        {
            if ((lowByte < (segment.FirstCode + segment.EntryCount)))
            {
                // DataStart is a byte position and glyphIds holds 2-byte entries, so the byte
                // distance is halved; for example, a segment 6 bytes past glyphIdsStart with
                // FirstCode 0x20 maps low byte 0x22 to index 3 + 2 = 5.
                int glyphIdIndex = ((int)((segment.DataStart - glyphIdsStart) / 2) + (lowByte - segment.FirstCode));
                if (((glyphIds == null) 
                            || (glyphIdIndex >= glyphIds.Length)))
                {
                    return glyph;
                }
                glyph = glyphIds[glyphIdIndex];
                // Glyph 0 means no glyph and is returned without IdDelta; any other value gets the
                // delta and is taken modulo 65536, so 100 with a delta of -3 gives 97.
                if ((glyph != 0))
                {
                    glyph = (glyph + segment.IdDelta);
                    glyph = (glyph % 65536);
                }
            }
        }
        return glyph;
    }
    
    private struct Segment
    {
        public ushort FirstCode;
        
        public ushort EntryCount;
        
        public short IdDelta;
        
        public ushort IdRangeOffset;
        
        /// <summary>
        /// The absolute stream position where this segment's glyph ids begin, used to find its
        /// place in glyphIds.
        /// </summary>
        public long DataStart;
    }
}
