/// <summary>
/// Maps a character to a glyph id through a table of 256 sub-header keys that selects a segment by
/// the character's high byte, then a glyph array indexed by its low byte. Read must run before
/// GetGlyphId, since it fills the keys, the segments and one shared glyph array covering every
/// segment's data. It then hands the reader to the base class. Lookups that fall outside the keys,
/// segments or array return 0.
/// </summary>
internal class CmapSubtable : HorizontalMetric
{
    private CmapSubtable.Segment[] segments;
    private ushort[] glyphIds;
    private long glyphIdsStart;
    private int[] subHeaderKeys = new int[256];

    public CmapSubtable(ushort first, ushort second) : base(first, second)
    {
    }

    internal override void Read(BigEndianReader reader)
    {
        long minOffset;
        long maxOffset;
        int segmentIndex;
        long start;
        long end;
        long index;
        System.Collections.Hashtable distinctKeys;
        int key;
        reader.ReadUInt16();

        reader.ReadUInt16();
        distinctKeys = new System.Collections.Hashtable();

        key = 0;

        // Each of the 256 keys is stored, and equal keys collapse in the hashtable, so the number
        // of distinct key values sets how many segments follow.
        for (key = 0; key < 256; ++key)
        {
            subHeaderKeys[key] = reader.ReadUInt16();

            distinctKeys[subHeaderKeys[key]] = null;
        }

        segments = new Segment[distinctKeys.Count];

        minOffset = reader.Length - 1;

        for (maxOffset = 0, segmentIndex = 0; segmentIndex < segments.Length; ++segmentIndex)
        {
            segments[segmentIndex].EndCode = reader.ReadUInt16();

            segments[segmentIndex].StartCode = reader.ReadUInt16();
            segments[segmentIndex].IdDelta = reader.ReadInt16();
            segments[segmentIndex].IdRangeOffset = reader.ReadUInt16();

            // Position minus 2 is where the IdRangeOffset field itself starts, so each segment's
            // data offset is taken relative to that field.
            start = reader.Position - 2 + segments[segmentIndex].IdRangeOffset;
            segments[segmentIndex].DataStart = start;
            end = reader.Position - 2 + segments[segmentIndex].IdRangeOffset + segments[segmentIndex].StartCode;
            if (minOffset > start)
                minOffset = start;

            if (maxOffset < end)
                maxOffset = end;
        }

        // The array spans from the lowest segment start to the highest computed end, so every
        // segment can index into one shared buffer that begins at glyphIdsStart.
        glyphIds = new ushort[maxOffset - minOffset + 1];
        glyphIdsStart = minOffset;

        reader.Seek(minOffset);

        for (index = 0; index < glyphIds.Length; ++index)
            glyphIds[index] = reader.ReadUInt16();

        base.Read(reader);
    }

    public override int GetGlyphId(char character)
    {
        int glyphId;
        byte[] bytes;
        byte high;
        int segmentIndex;
        byte low;
        Segment segment;
        int index;

        bytes = System.BitConverter.GetBytes((short)character);

        high = bytes[1];

        // A key is divided by 8 to get a segment index, so a key of 16 selects segment 2.
        segmentIndex = subHeaderKeys[high] / 8;

        low = bytes[0];

        if (segmentIndex < 0 || segmentIndex >= segments.Length)
            return 0;

        segment = segments[segmentIndex];

        // Only low bytes from EndCode up to, but not including, EndCode plus StartCode are mapped,
        // and anything else returns 0.
        if (low < segment.EndCode || low >= segment.EndCode + segment.StartCode)
            return 0;

        // The segment's byte distance from the buffer start is halved to count ushorts, then the
        // low byte's offset is added: a distance of 10 bytes and low minus EndCode of 3 gives
        // index 8.
        index = (int)((segment.DataStart - glyphIdsStart) / 2) + (low - segment.EndCode);
        if (index >= glyphIds.Length)
            return 0;

        glyphId = glyphIds[index];
        // A glyph id of 0 stays 0, and IdDelta is added only to ids that are not 0.
        if (glyphId != 0)
            glyphId += segment.IdDelta;

        glyphId %= 65536;
        return glyphId;
    }

    private struct Segment
    {
        public ushort EndCode;

        public ushort StartCode;

        public short IdDelta;

        public ushort IdRangeOffset;

        public long DataStart;
    }
}
