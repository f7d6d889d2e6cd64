/*
 * Keeps entries in insertion order and reads or writes them as a table: a 16-bit field, a 32-bit
 * count, another 16-bit field, then the entries.
 */
using System.Collections;
using System.IO;

internal class ExtendedEntryTable : IEnumerable
{
	private readonly ArrayList entries = new ArrayList();

	internal void Read(BinaryReader reader, ada location)
	{
		// With a zero value nothing is read and the list is left as it is.
		if (location.ᜁ == 0)
		{
			return;
		}
		reader.BaseStream.Position = location.ldp;
		reader.ReadUInt16();
		int count = reader.ReadInt32();
		reader.ReadInt16();
		for (int i = 0; i < count; i++)
		{
			entries.Add(new qk(reader));
		}
	}

	internal ada Write(BinaryWriter writer)
	{
		int index = 1;
		int start = (int)writer.BaseStream.Position;
		writer.Write(ushort.MaxValue);
		writer.Write(entries.Count);
		writer.Write((ushort)0);
		foreach (qk item in entries)
		{
			// Entries get 1-based indexes, e.g. the third entry is written with 3.
			item.ᜀ(writer, index++);
		}
		return new ada(start, (int)(writer.BaseStream.Position - start));
	}

	public qk this[int index]
	{
		get
		{
			return (qk)entries[index];
		}
	}

	internal void Add(qk entry)
	{
		entries.Add(entry);
	}

	public IEnumerator GetEnumerator()
	{
		return entries.GetEnumerator();
	}

	internal int Count
	{
		get
		{
			return entries.Count;
		}
	}
}
