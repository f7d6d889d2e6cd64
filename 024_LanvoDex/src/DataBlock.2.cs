/*
 * Reads a raw byte block whose length is found by parsing it. The format word picks a fixed size
 * or a run of ranges.
 */
using System;



internal class DataBlock
{
	private DataBlock() { }

	private byte[] data;

	public int Length
		{ get { return data.Length;} }


	public static DataBlock ReadBlock(PositionedReader reader, int glyphCount)
	{
		DataBlock result = new DataBlock();
		// The length parse moves the reader, so it is rewound and the bytes read include the
		// format word.
		long streamPos = reader.BaseStream.Position;
		int glyphDataLength = GetDataLength(reader, glyphCount);
		reader.BaseStream.Position = streamPos;
		result.data = reader.ReadBytes(glyphDataLength);
		return result;
	}

	private static int GetDataLength(PositionedReader reader, int glyphCount)
	{
		int result;
		switch (reader.ReadInt16())
		{
			case 0:
				result = GetFixedLength(glyphCount);
				break;
			case 1:
				result = GetRangeLength(reader, glyphCount, true);
				break;
			case 2:
				result = GetRangeLength(reader, glyphCount, false);
				break;
			default:
				// Any format value other than 0, 1 or 2 is rejected.
				throw new InvalidOperationException("Invalid loca format.");
		}
		return result;
	}

	private static int GetFixedLength(int glyphCount)
	{
		// Example: 5 glyphs give 1 + 2 × 4 = 9.
		return 1 + 2 * (glyphCount - 1);
	}
    
	private static int GetRangeLength(PositionedReader reader, int glyphCount, bool shortRanges)
	{
		int result = 1;
		int coveredGlyphs = 0; 

		// Each range skips a first value and reads a count covering left + 1 glyphs. Example: 10
		// glyphs and one short range with left 8 give 1 + 3 = 4.
		while (coveredGlyphs < glyphCount - 1)
		{
			reader.ReadUInt16();
			int left = shortRanges ? (int)reader.ReadInt16() : reader.ReadUInt16();
			coveredGlyphs += left + 1;
			result += 2 + (shortRanges ? 1 : 2);
		}
		return result;
	}
   
	public void WriteTo(ByteSink sink)
	{
		sink.Write(data);
	}
}
