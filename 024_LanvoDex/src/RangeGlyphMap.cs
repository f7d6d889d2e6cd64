using System.Collections.Generic;
/// <summary>
/// Maps characters to glyphs through a list of code ranges. Each range gives a glyph number for the
/// start code, and the rest of the range follows on consecutively.
/// </summary>
internal class RangeGlyphMap : TableBase
{
	private class CodeRange
	{
		public uint StartCode;
		public uint EndCode;
		public uint GlyphOffset;

		public CodeRange()
		{
		}
	}

	private CodeRange[] ranges;

	public RangeGlyphMap(ushort platformId, ushort encodingId)
		: base(platformId, encodingId)
	{
	}

	internal override void ReadFrom(FontDataReader reader)
	{
		// Two 32-bit header fields are read and ignored before the group count.
		reader.ReadUInt32();
		reader.ReadUInt32();
		uint count = reader.ReadUInt32();
		List<CodeRange> readRanges = new List<CodeRange>();
		for (uint i = 0; i < count; i++)
		{
			CodeRange range = new CodeRange();
			range.StartCode = reader.ReadUInt32();
			range.EndCode = reader.ReadUInt32();
			range.GlyphOffset = reader.ReadUInt32();
			readRanges.Add(range);
		}
		ranges = readRanges.ToArray();
		base.ReadFrom(reader);
	}

	public override int MapCharacter(char character)
	{
		for (int i = 0; i < ranges.Length; i++)
		{
			if (character >= ranges[i].StartCode)
			{
				if (character <= ranges[i].EndCode)
				{
					// Offset from the range start. For example, a range 65-90 with offset 10 maps
					// 'C' (67) to 12.
					return (int)ranges[i].GlyphOffset + character - (int)ranges[i].StartCode;
				}
			}
			else if (character < ranges[i].EndCode)
			{
				return 0;
			}
		}
		// No matching range gives glyph 0.
		return 0;
	}
}
