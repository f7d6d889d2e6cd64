/*
 * Reads an index, a count and that many value offsets, all from base plus its own offset. Values
 * load in a second pass, since each value read seeks away from the offset list.
 */
using System;
using System.Collections.Generic;

internal class LookupTable
{
	private ushort offset;

	private ushort index;

	private ushort valueCount;

	private List<LookupValue> values;

	public LookupTable(ushort offset)
	{
		this.offset = offset;
	}

	public void Read(int baseOffset, BigEndianReader2 reader)
	{
		reader.Seek((baseOffset + offset));
		index = reader.ReadUInt16();
		valueCount = reader.ReadUInt16();
		values = new List<LookupValue>();
		for (int i = 0; i < valueCount; i++)
		{
			ushort valueOffset = reader.ReadUInt16();
			LookupValue item = new LookupValue(valueOffset);
			values.Add(item);
		}
		for (int i = 0; i < values.Count; i++)
		{
			values[i].Read(baseOffset + offset, reader);
		}
	}

	public short FindValue()
	{
		// Index is 1-based: with 3 values, 2 gives the second, and 0 or 4 gives 0.
		if (index < 1)
		{
			return 0;
		}
		if (index > values.Count)
		{
			return 0;
		}
		return values[index - 1].Value();
	}
}
