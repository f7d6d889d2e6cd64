/*
 * Holds a record header and a list of ContainerEntry objects, and moves both to and from a stream.
 * The header is three Int32 values, an entry count byte, a type byte and an Int16 options value,
 * and the entries follow a four-byte marker. Reading takes two steps: ReadHeader, which the stream
 * constructor calls, stores the count that ReadEntries later uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

internal class RecordContainer : BinaryRecord
{
	internal RecordContainer()
	{
		this.entries = new EntryList();
	}

	internal RecordContainer(Stream stream)
	{
		this.entries = new EntryList();
		this.ReadHeader(stream);
	}

	[SpecialName]
	internal List<object> Entries()
	{
		return this.entries;
	}

	[SpecialName]
	internal int Id()
	{
		return this.id;
	}

	[SpecialName]
	internal void SetId(int value)
	{
		this.id = value;
	}

	internal void WriteHeader(Stream stream)
	{
		BinaryRecord.WriteInt32(stream, this.id);
		BinaryRecord.WriteInt32(stream, this.valueA);
		BinaryRecord.WriteInt32(stream, this.valueB);
		// The count is cast to a byte, so only its low 8 bits are stored; 256 entries would be
		// written as 0.
		stream.WriteByte((byte)this.entries.Count);
		stream.WriteByte((byte)this.Type);
		BinaryRecord.WriteInt16(stream, (short)this.Options);
	}

	internal void ReadHeader(Stream stream)
	{
		long position = stream.Position;
		this.id = BinaryRecord.ReadInt32(stream);
		this.valueA = BinaryRecord.ReadInt32(stream);
		this.valueB = BinaryRecord.ReadInt32(stream);
		this.entryCount = stream.ReadByte();
		this.Type = stream.ReadByte();
		this.Options = BinaryRecord.ReadInt16(stream);
	}

	internal void WriteEntries(Stream stream)
	{
		// ReadEntries reads this marker and discards it.
		BinaryRecord.WriteUInt32(stream, uint.MaxValue);
		ContainerEntry entry = null;
		int index = 0;
		int count = this.entries.Count;
		while (index < count)
		{
			// Every entry must be a ContainerEntry, or this cast throws.
			entry = (ContainerEntry)this.entries[index];
			entry.Write(stream);
			index++;
		}
	}

	internal void ReadEntries(Stream stream)
	{
		BinaryRecord.ReadUInt32(stream);
		// The loop uses the count from ReadHeader rather than entries.Count, so ReadHeader must
		// run first; new entries are appended to any already in the list.
		for (int index = 0; index < this.entryCount; index++)
		{
			this.entries.Add(new ContainerEntry(stream));
		}
	}

	private int id;

	private int valueA;

	private int valueB;

	internal int Type;

	internal int Options;

	private List<object> entries;

	private int entryCount;
}
