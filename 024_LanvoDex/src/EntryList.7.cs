/*
 * Keeps an ordered list of SprmEntry items and moves it to and from a binary stream as one block
 * led by its total byte size, through the read and write hooks it overrides from RecordBase.
 * Equals2 compares two lists item by item, in order.
 */
using System;
using System.Collections;
using System.IO;

internal class EntryList : RecordBase
{
	public ArrayList Items
	{
		get
		{
			return this.items;
		}
		set
		{
			this.items = value;
		}
	}

	protected override void ReadEntries(BinaryReader reader)
	{
		int num = BinaryFieldIO.hsk(reader);
		// The prefix counts only the bytes that follow it, so entries are read until the stream
		// reaches that end. A prefix of 0 yields an empty list.
		long num2 = reader.BaseStream.Position + num;
		while (reader.BaseStream.Position < num2)
		{
			SprmEntry entry = new SprmEntry();
			entry.__n5feceb66ffc86f38d952786c(reader);
			this.Items.Add(entry);
		}
	}

	protected override void WriteEntries(BinaryWriter writer)
	{
		int num = 0;

		foreach (SprmEntry entry in this.Items)
		{
			num += entry.GetTotalSize();
		}

		BinaryFieldIO.hsi(writer, num);

		foreach (SprmEntry entry in this.Items)
		{
			entry.__n353767b239099863e13ca954(writer);
		}
	}

	public override bool Equals2(object obj)
	{
		int num;

		EntryList other;
		other = (obj as EntryList);
		if (other == null)
		{
			return false;
		}
		if (this.Items.Count != other.Items.Count)
		{
			return false;
		}
		num = 0;
		while (num < this.Items.Count)
		{
			if (!this.Items[num].Equals(other.Items[num]))
			{
				return false;
			}
			num++;
		}
		return true;
	}

	public EntryList()
	{
		this.items = new ArrayList();
	}

	private ArrayList items;
}
