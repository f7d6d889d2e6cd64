/*
 * Holds an ordered list of Entry objects and serializes it as a length prefix followed by each
 * entry's own encoding. On read, the prefix marks where the list ends, and entries are decoded
 * until the stream reaches that point. Equals2 compares two lists element by element, in order.
 */
using System.Collections;
using System.IO;

internal class EntryList : SerializableBase
{
	private ArrayList entries;

	public EntryList()
	{
		entries = new ArrayList();
	}

	public ArrayList Entries
	{
		get { return entries; }
		set { entries = value; }
	}

	protected override void ReadBody(BinaryReader reader)
	{
		int length = BinaryValueCodec.fbv(reader);
		// The prefix is treated as a span of stream positions, so the loop stops once reading
		// reaches end.
		long end = reader.BaseStream.Position + length;
		while (reader.BaseStream.Position < end)
		{
			Entry entry = new Entry();
			entry.__n5feceb66ffc86f38d952786c(reader);
			Entries.Add(entry);
		}
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		// The prefix is the sum of each entry's aafl value, and ReadBody uses it as a span of
		// stream positions.
		int length = 0;
		foreach (Entry entry in Entries)
		{
			length += entry.aafl();
		}
		BinaryValueCodec.fbt(writer, length);
		foreach (Entry entry in Entries)
		{
			entry.__n0e6523810856a138a75dec70(writer);
		}
	}

	public override bool Equals2(object obj)
	{
		EntryList other = obj as EntryList;
		if (other == null)
		{
			return false;
		}
		if (Entries.Count != other.Entries.Count)
		{
			return false;
		}
		// Order matters: the same entries in a different order compare unequal.
		for (int index = 0; index < Entries.Count; index++)
		{
			if (!Entries[index].Equals(other.Entries[index]))
			{
				return false;
			}
		}
		return true;
	}
}
