/*
 * Parses a segmented character-to-glyph table from a DataReader and answers glyph lookups by
 * scanning the parsed segments. Read must run before GetGlyphIndex, because the lookup walks the
 * segments array that Read builds.
 */
using System.Collections.Generic;

internal class CmapSegmentSubtable : CmapSubtable
{
    private byte[] is32;
    private CmapSegmentSubtable.Segment[] segments;

    public CmapSegmentSubtable() : base(3, 1)
    {
    }

    public CmapSegmentSubtable(ushort platformId, ushort encodingId) : base(platformId, encodingId)
    {
    }

    /// <summary>
    /// Reads in a fixed order: two values that are discarded, then 8192 single bytes into is32,
    /// then a segment count, then a start code, end code and start glyph for each segment, and
    /// finally hands the reader to the base class.
    /// </summary>
    internal override void Read(DataReader reader)
    {
        uint num;
        int index = 0;
        reader.ikz();
        reader.ikz();
        this.is32 = new byte[0x2000];
        for (int i = 0; i < this.is32.Length; i++)
        {
            this.is32[i] = reader.ikx();
        }
        num = reader.ikz();
        List<CmapSegmentSubtable.Segment> list = new List<CmapSegmentSubtable.Segment>();
        for (index = 0; index < num; index++)
        {
            CmapSegmentSubtable.Segment segment = new CmapSegmentSubtable.Segment();
            segment.startCode = reader.ikz();
            segment.endCode = reader.ikz();
            segment.startGlyphId = reader.ikz();
            list.Add(segment);
        }
        this.segments = list.ToArray();
        base.ild(reader);
    }

    /// <summary>
    /// Returns startGlyphId plus the character's offset into the matching segment. For example, a
    /// segment from 0x41 to 0x5A starting at glyph 10 maps 'C' (0x43) to 12. An unmatched character
    /// or an empty segment list gives 0.
    /// </summary>
    public override int GetGlyphIndex(char character)
    {
        int num = 0;
        while (num < this.segments.Length)
        {
            if (character >= this.segments[num].startCode && character <= this.segments[num].endCode)
            {
                return (int) ((this.segments[num].startGlyphId + character) - this.segments[num].startCode);
            }
            // Stops early once a segment lies wholly above the character, which relies on the
            // segments being stored in ascending code order.
            if (character < this.segments[num].startCode && character < this.segments[num].endCode)
            {
                return 0;
            }
            num++;
        }
        return 0;
    }

    private class Segment
    {
        public uint startCode;
        public uint endCode;
        public uint startGlyphId;
    }
}
