/// <summary>
/// Character map whose segments each map a run of consecutive codes to consecutive glyph indices.
/// Read skips two 32-bit values, then reads a count and that many start, end and first-glyph
/// triples before calling the base Read.
/// </summary>
internal class RangeCharMap : CmapSubtable {
	private RangeCharMap.Segment[] segments;
	public RangeCharMap(
	ushort platformId, 
	ushort encodingId) : 
			base(platformId, encodingId) {
		
	}
	internal override void Read(
	BigEndianReader reader) {
		reader.ReadUInt32();
		reader.ReadUInt32();
		uint count = reader.ReadUInt32();
		System.Collections.Generic.List<RangeCharMap.Segment> list = 
		new System.Collections.Generic.List<RangeCharMap.Segment>();
		for (uint i = 0; i < count; i++) {
			RangeCharMap.Segment segment = 
			new 
			RangeCharMap.Segment();
			segment.Start = 
			reader.ReadUInt32();
			segment.End = 
			reader.ReadUInt32();
			segment.Offset = 
			reader.ReadUInt32();
			list.Add(segment);
		}
		segments = list.ToArray();
		base.Read(reader);
	}
	public override int GetGlyphIndex(
	char character) {
		for (int i = 0; i < segments.Length; i++) {
			if (character >= segments[i].Start && character <= segments[i].End) {
				// Example: Start 65, End 90, Offset 36 maps 'C' (67) to 38.
				return (int)
				segments[i].Offset + character - (int)segments[i].Start;
			}
			// The scan stops at the first segment that starts above the character, so segments
			// need ascending order. A character with no match gives 0.
			if (character < segments[i].End && character < segments[i].Start) {
				return 0;
			}
		}
		return 0;
	}
	private class Segment {
		public uint Start;
		public uint End;
		public uint Offset;
		public Segment() : 
			base() {
			
		}
	}
}
