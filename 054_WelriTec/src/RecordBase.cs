// RecordBase: the .doc character-position index table (the [MS-DOC] PLC: n+1 32-bit CPs, then n items of a fixed size)
// that FootnoteTable reads and writes through EntryCollection (reference flags, 2-byte items) and DefaultRecord (text
// positions, CPs only); items are read by the subclass's ReadItem and written through IBinaryRecord.
using System.Collections;
using System.IO;

internal abstract class RecordBase
{
	private readonly int itemSize;

	private readonly ArrayList positions = new ArrayList();

	private readonly ArrayList items = new ArrayList();

	protected RecordBase(int itemSize)
	{
		this.itemSize = itemSize;
	}

	protected virtual object ReadItem(BinaryReader reader)
	{
		return null;
	}

	/// <summary>
	/// Reads the table stored at range.first, range.second bytes long; an empty range leaves the table empty.
	/// </summary>
	internal void dnl(BinaryReader reader, DataSection range)
	{
		positions.Clear();
		items.Clear();
		if (range == null || range.second < 4)
		{
			return;
		}
		reader.BaseStream.Position = range.first;
		int count = (range.second - 4) / (4 + itemSize);
		for (int i = 0; i <= count; i++)
		{
			positions.Add(reader.ReadInt32());
		}
		if (itemSize == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			items.Add(ReadItem(reader));
		}
	}

	/// <summary>
	/// Writes the CPs and then the items; returns the number of bytes written (0 for an empty table).
	/// </summary>
	internal int dnk(BinaryWriter writer)
	{
		int start = (int)writer.BaseStream.Position;
		foreach (int cp in positions)
		{
			writer.Write(cp);
		}
		foreach (object item in items)
		{
			((IBinaryRecord)item).Write(writer);
		}
		return (int)writer.BaseStream.Position - start;
	}

	/// <summary>
	/// Index of the entry that starts at cp, or -1.
	/// </summary>
	internal int dmu(int cp)
	{
		int count = EntryCount();
		for (int i = 0; i < count; i++)
		{
			if ((int)positions[i] == cp)
			{
				return i;
			}
		}
		return -1;
	}

	internal object dmv(int index)
	{
		return items[index];
	}

	internal int dnf(int index)
	{
		return (int)positions[index];
	}

	/// <summary>
	/// Adds an entry at cp (with item, when the table holds items), keeping the CPs in order.
	/// </summary>
	internal void dmz(int cp, object item)
	{
		int index = 0;
		int count = EntryCount();
		while (index < count && (int)positions[index] < cp)
		{
			index++;
		}
		positions.Insert(index, cp);
		if (itemSize != 0)
		{
			items.Insert(index, item);
		}
	}

	/// <summary>
	/// Removes the entry that starts at cp, if any.
	/// </summary>
	internal void dnb(int cp)
	{
		int index = dmu(cp);
		if (index < 0)
		{
			return;
		}
		positions.RemoveAt(index);
		if (itemSize != 0)
		{
			items.RemoveAt(index);
		}
	}

	internal int EntryCount()
	{
		if (itemSize != 0)
		{
			return items.Count;
		}
		return positions.Count > 0 ? positions.Count - 1 : 0;
	}
}
