/*
 * Maps characters to glyph indexes through ranges read from a byte stream; Load must run before
 * GetGlyphIndex searches them.
 */
using System;
using System.Collections.Generic;

internal class SegmentedCharMap : CMapMapping
{
	private class Segment
	{
		public uint StartCode;

		public uint EndCode;

		public uint IdDelta;
	}

	private Segment[] segments;

	public SegmentedCharMap(ushort platformId, ushort encodingId)
		: base(platformId, encodingId)
	{
	}

	internal override void Load(ByteReader reader)
	{
		reader.htd();
		reader.htd();
		uint segmentCount = reader.htd();
		// Capping the starting capacity at 72 stops a large count read from the data from
		// preallocating a huge list; the list still grows to hold every segment.
		List<Segment> loaded = new List<Segment>((int)Math.Min(segmentCount, (uint)Limits.DefaultCapacity));
		for (uint i = 0u; i < segmentCount; i++)
		{
			Segment segment = new Segment();
			segment.StartCode = reader.htd();
			segment.EndCode = reader.htd();
			segment.IdDelta = reader.htd();
			loaded.Add(segment);
		}
		segments = loaded.ToArray();
		base.hth(reader);
	}

	public override int GetGlyphIndex(char character)
	{
		for (int i = 0; i < segments.Length; i++)
		{
			// The first segment containing the character wins; e.g. StartCode 65, EndCode 90,
			// IdDelta 3 maps 'C' (67) to 3 + 67 - 65 = 5, and no match gives 0.
			if (character >= segments[i].StartCode && character <= segments[i].EndCode)
			{
				return (int)segments[i].IdDelta + character - (int)segments[i].StartCode;
			}
		}
		return 0;
	}
}
