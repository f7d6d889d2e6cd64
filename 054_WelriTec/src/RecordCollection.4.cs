/*
 * Keeps an ordered list of ListEntry objects and moves it to and from a binary stream. Reading and
 * writing use the same header: a 16-bit value, a 32-bit entry count and another 16-bit value,
 * followed by the entries in list order.
 */
using System;

internal class RecordCollection : System.Collections.IEnumerable
{
	private readonly System.Collections.ArrayList items = new System.Collections.ArrayList();

	internal void ReadRecords(System.IO.BinaryReader reader, BookmarkRange range)
	{
		// A zero end position stands for an empty range, and the collection is then left
		// unchanged.
		if (range.EndPosition != 0)
		{
			reader.BaseStream.Position = range.StartPosition;
			reader.ReadUInt16();
			int count = reader.ReadInt32();
			reader.ReadInt16();
			int index = 0;
			while (index < count)
			{
				items.Add(new ListEntry(reader));
				index++;
			}
		}
	}

	internal BookmarkRange WriteRecords(System.IO.BinaryWriter writer)
	{
		int number = 1;
		int position = (int)writer.BaseStream.Position;
		writer.Write(ushort.MaxValue);
		writer.Write(items.Count);
		writer.Write((ushort)0);
		foreach (ListEntry entry in items)
		{
			// Entries are numbered from 1 in list order as they are written.
			entry.qyu(writer, number++);
		}
		// The returned range holds the start offset and the byte length of the header plus all
		// entries.
		return new BookmarkRange(position, (int)(writer.BaseStream.Position - position));
	}

	public ListEntry this[int index]
	{
		get
		{
			return (ListEntry)items[index];
		}
	}

	internal void Add(ListEntry entry)
	{
		items.Add(entry);
	}

	public System.Collections.IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	internal int Count
	{
		get
		{
			return items.Count;
		}
	}
}
