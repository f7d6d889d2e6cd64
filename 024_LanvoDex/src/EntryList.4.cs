/*
 * Keeps a list of Entry objects and reads it from a binary stream as a 16-bit count, a 16-bit
 * field that has to be zero, then each entry in order. Writing emits the count, a zero and every
 * entry through BinaryHelper. Entries can also be built from item data or found by key.
 */
using System;
using System.IO;
using System.Collections;
using LanvoDex.Annotations;

internal class EntryList : RecordBase2
{
	private ArrayList items;

	internal ArrayList Items
	{
		get
		{
			return items;
		}
		set
		{
			items = value;
		}
	}

	internal int AddItem(ItemData data)
	{
		return Items.Add(new Entry(data));
	}

	protected override void ReadEntries(BinaryReader reader)
	{
		int messageId = 3;
		Items.Clear();
		short count = reader.ReadInt16();
		// A nonzero second field throws before any entry is read, but after Items has already been
		// cleared.
		if (reader.ReadInt16() != 0)
		{
			throw new Exception(Pdf3DActivation.b("", messageId));
		}
		for (int i = 0; i < count; i++)
		{
			Entry entry = new Entry();
			entry.__n5feceb66ffc86f38d952786c(reader);
			Items.Add(entry);
		}
	}

	protected override void WriteEntries(BinaryWriter writer)
	{
		BinaryHelper.ddb(writer, Items.Count);
		BinaryHelper.ddb(writer, 0);
		foreach (Entry entry in Items)
		{
			entry.__n353767b239099863e13ca954(writer);
		}
	}

	internal int FindIndexByKey(string key)
	{
		foreach (Entry entry in Items)
		{
			if (entry.jnd() == key)
			{
				return Items.IndexOf(entry);
			}
		}
		// -1 means no entry's jnd value matched, which includes an empty list.
		return -1;
	}

	public EntryList()
	{
		items = new ArrayList();
	}
}
