/*
 * Reads a run of ShortPoint records followed by bare 16-bit values from a big-endian reader, and
 * answers indices past the records by pairing the last record's X with the matching bare value.
 */
using System;

internal class AdvanceWidthTable
{
	internal AdvanceWidthTable(BigEndianReader2 reader, int entryCount, int totalCount)
	{
		if (entryCount < 0)
		{
			throw new ArgumentOutOfRangeException("entryCount");
		}
		this.entries = new ShortPoint[entryCount];
		for (int i = 0; i < this.entries.Length; i++)
		{
			this.entries[i] = new ShortPoint(reader);
		}
		// A totalCount below entryCount clamps to zero extra values rather than giving a negative
		// array size.
		this.offsets = new short[Math.Max(totalCount - entryCount, 0)];
		for (int i = 0; i < this.offsets.Length; i++)
		{
			this.offsets[i] = reader.ReadInt16();
		}
	}

	internal ShortPoint GetEntry(int index)
	{
		// With no records at all, every index throws, since there is no last X to reuse.
		if (index < 0 || index >= this.entries.Length + this.offsets.Length || this.entries.Length == 0)
		{
			throw new ArgumentOutOfRangeException("index");
		}
		if (index >= this.entries.Length)
		{
			// With 2 entries and totalCount 5, GetEntry(4) returns (entries[1].X, offsets[2]).
			ShortPoint last = this.entries[this.entries.Length - 1];
			short num = this.offsets[index - this.entries.Length];
			return new ShortPoint(last.X, num);
		}
		return this.entries[index];
	}

	internal ShortPoint[] entries;

	internal short[] offsets;
}
