/*
 * Keeps an ordered list of named items, read from and written to a table section given by an
 * offset and a length. Reading seeks to affe, reads a count and stops at that count or once the
 * position reaches affe plus afff. WriteItems emits the count and then each item, and returns the
 * start offset and the number of bytes written.
 */
using System.Collections;
using System.IO;

internal class RecordCollection2 : IEnumerable
{
	private readonly ArrayList items = new ArrayList();

	internal void ReadItems(BinaryReader stream, IntPairRecord2 table)
	{
		// A zero-length section reads nothing, leaving the list unchanged.
		if (table.afff != 0)
		{
			stream.BaseStream.Position = table.affe;
			long tableEnd = (long)table.affe + table.afff;
			int num = stream.ReadInt32();
			for (int i = 0; i < num && stream.BaseStream.Position < tableEnd; i++)
			{
				items.Add(new NamedItem(stream));
			}
		}
	}

	internal IntPairRecord2 WriteItems(BinaryWriter stream)
	{
		int position = (int)stream.BaseStream.Position;
		stream.Write(items.Count);
		foreach (NamedItem item in items)
		{
			item.mjw(stream);
		}
		return new IntPairRecord2(position, (int)(stream.BaseStream.Position - position));
	}

	public NamedItem this[int index]
	{
		get
		{
			return (NamedItem)items[index];
		}
	}

	internal void Add(FieldRecord name)
	{
		items.Add(name);
	}

	public IEnumerator GetEnumerator()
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

	/// <summary>
	/// Linear search by name; an unmatched string is appended and its new index returned.
	/// </summary>
	internal int GetOrAddIndex(string search)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (((NamedItem)items[i]).mjw() == search)
			{
				return i;
			}
		}
		items.Add(new NamedItem(search));
		return items.Count - 1;
	}
}
