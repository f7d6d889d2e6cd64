/// <summary>
/// Maps character codes to glyph ids through ranges read from the stream as start, end and
/// first-glyph triples, scanned in stored order; a code in no range gives 0.
/// </summary>
internal class RangeCMap : HorizontalMetric {
    private RangeCMap.RangeEntry[] ranges;
    public RangeCMap(ushort platformId, ushort encodingId) : base(platformId, encodingId) {
    }
    internal override void Read(BigEndianReader reader) {
        uint count;
        reader.ReadUInt32();
        reader.ReadUInt32();
        count = reader.ReadUInt32();
        System.Collections.Generic.List<RangeCMap.RangeEntry> entries = new System.Collections.Generic.List<RangeCMap.RangeEntry>();
        for (uint i = 0; i < count; i++) {
            RangeCMap.RangeEntry entry = new RangeCMap.RangeEntry();
            entry.Start = reader.ReadUInt32();
            entry.End = reader.ReadUInt32();
            entry.Offset = reader.ReadUInt32();
            entries.Add(entry);
        }
        ranges = entries.ToArray();
        base.Read(reader);
    }
    public override int GetGlyphId(char code) {
        for (int i = 0; i < ranges.Length; i++) {
            if (code >= ranges[i].Start && code <= ranges[i].End) {
                // Ids count up from Offset at Start, e.g. range 32-126 with Offset 3 maps code 65
                // to 3+65-32 = 36.
                return (int)ranges[i].Offset + code - (int)ranges[i].Start;
            }
            // Scanning ends with 0 at the first range that starts above the code, which relies on
            // ascending order.
            if (code < ranges[i].End && code < ranges[i].Start) {
                return 0;
            }
        }
        return 0;
    }
    private class RangeEntry {
        public uint Start;
        public uint End;
        public uint Offset;
        public RangeEntry() {
        }
    }
}
