/*
 * Reads and writes a list of sprᱍ records on a binary stream as a short header followed by each
 * record in order. Read seeks to location.ldb and appends to any records already held. Write
 * returns an ade built from the start offset and the number of bytes it wrote.
 */
using System;
using System.Collections;
using System.IO;

[System.Reflection.DefaultMember("Item")]
internal class RecordCollection : IEnumerable
{
	internal void Read(BinaryReader reader, ade location)
	{
		// A zero ᜁ leaves both the collection and the stream position untouched.
		if (location.ᜁ == 0)
		{
			return;
		}
		reader.BaseStream.Position = (long)location.ldb;
		// The header holds a two-byte value, the record count and another two-byte value; Write
		// emits 0xFFFF and 0 for these, and Read skips them.
		reader.ReadUInt16();
		int count = reader.ReadInt32();
		reader.ReadInt16();
		for (int i = 0; i < count; i++)
		{
			this.records.Add(new sprᱍ(reader));
		}
	}

	internal ade Write(BinaryWriter writer)
	{
		// Records are numbered from 1 as they are written, so three records get 1, 2 and 3.
		int index = 1;
		int start = (int)writer.BaseStream.Position;
		writer.Write((ushort)65535);
		writer.Write(this.records.Count);
		writer.Write((ushort)0);
		foreach (object obj in this.records)
		{
			sprᱍ record = (sprᱍ)obj;
			record.ᜀ(writer, index++);
		}
		return new ade(start, (int)(writer.BaseStream.Position - (long)start));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᱍ GetItem(int index)
	{
		return (sprᱍ)this.records[index];
	}

	internal void Add(sprᱍ record)
	{
		this.records.Add(record);
	}

	public IEnumerator GetEnumerator()
	{
		return this.records.GetEnumerator();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Count()
	{
		return this.records.Count;
	}

	private readonly ArrayList records = new ArrayList();
}
