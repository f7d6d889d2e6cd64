using System;
using System.Collections.Generic;
using System.IO;

[System.CLSCompliant(false)]
internal class BlockStreamSerializer: TableStreamSerializer
{
	internal int BlockCount
	{
		get
		{
			return blockCount;
		}
		set
		{
			blockCount = value;
		}
	}

	internal BlockStreamSerializer()
	{
	}

	internal BlockStreamSerializer(System.IO.Stream stream, SerializationContext context)
	: base(stream, context)
	{
	}

	/// <summary>
	/// Appends the value, and adds a parallel index to entryIndices: numbered calls increment
	/// entryCounter first, while unnumbered ones store 0. If the counter starts at 0, the calls
	/// numbered, unnumbered, numbered store indices 1, 0, 2.
	/// </summary>
	internal void WriteEntry(int value, bool numbered)
	{
		entryValues.Add(value);
		if (numbered)
		{
			entryCounter++;
		}
		entryIndices.Add((short)(numbered ? entryCounter : 0));
	}

	/// <summary>
	/// Returns the stored index for that position, not the written value.
	/// </summary>
	internal int GetEntry(int index)
	{
		return entryIndices[index];
	}

	protected override void WriteHeader()
	{
		// With no items, the primary offset and length in the header are left unset.
		if (items.Count <= 0)
		{
			return;
		}
		// The offset is recorded before writing so the length can be computed afterwards as the
		// distance the stream advanced.
		header.SetPrimaryOffset((int)writer.BaseStream.Position);
		WriteItems();
		header.SetPrimaryLength((int)(writer.BaseStream.Position - header.GetPrimaryOffset()));
	}

	protected override void WriteEntries()
	{
		if (entryIndices.Count <= 0)
		{
			return;
		}
		header.SetSecondaryOffset((int)writer.BaseStream.Position);
		WriteItems(tableFlag);
		using (List<short>.Enumerator enumerator = entryIndices.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				short current = enumerator.Current;
				// Each index is written as a 2-byte short after the flagged items.
				writer.Write(current);
			}
		}
		header.SetSecondaryLength((int)(writer.BaseStream.Position - header.GetSecondaryOffset()));
	}

	protected override void ReadHeader()
	{
		int length = header.GetPrimaryLength();
		if (length <= 0)
		{
			return;
		}
		reader.BaseStream.Position = header.GetPrimaryOffset();
		// Items are read as 4 bytes each, so a length of 20 gives 5 items.
		int count = length / 4;
		ReadItems(count);
	}

	protected override void ReadTrailer()
	{
		if (header.GetSecondaryLength() <= 0)
		{
			return;
		}
		reader.BaseStream.Position = header.GetSecondaryOffset();
		header.GetSecondaryLength();
		reader.ReadBytes(header.GetSecondaryLength());
		// Rewinds to the section start because the byte read above moved the position.
		reader.BaseStream.Position = header.GetSecondaryOffset();
		ReadEntries(header.GetSecondaryLength(), 2);
		base.ReadTrailer();
	}

	protected override void ReadEntry(BinaryReader entryReader, int offset, int size)
	{
		// Stops once the stream is exhausted, so no index is read past the end.
		if (entryReader.BaseStream.Position >= entryReader.BaseStream.Length)
		{
			return;
		}
		entryIndices.Add(entryReader.ReadInt16());
		base.ReadEntry(entryReader, offset, size);
	}
}
