/*
 * Holds a list of SprmEntry children stored as a byte-length prefix followed by the entries back
 * to back. ReadChildren and WriteChildren handle that layout, and Equals2 compares two lists entry
 * by entry.
 */
#region System

using System;
using System.Collections;
using System.IO;

#endregion

internal partial class ChildRecordList : RecordBase
{
	public ArrayList Children()
	{
		return this.tof;
	}

	public void SetChildren(ArrayList value)
	{
		this.tof = value;
	}

	protected override void ReadChildren(BinaryReader reader)
	{
		int length = BinaryHelper.hnj(reader);
		// The end offset is taken after the prefix has been read, so the prefix counts only the
		// bytes of the entries.
		long end = reader.BaseStream.Position + (long)length;
		// Entries are parsed until the stream position reaches the end. An entry that reads past
		// the end still stops the loop.
		while (reader.BaseStream.Position < end)
		{
			SprmEntry entry = new SprmEntry();
			entry.__n5feceb66ffc86f38d952786c(reader);
			this.Children().Add(entry);
		}
	}

	protected override void WriteChildren(BinaryWriter writer)
	{
		// The prefix is the sum of each entry's TotalSize and is written before any entry. It must
		// equal the bytes the entries then write, or ReadChildren would stop at the wrong place.
		int num = 0;
		foreach (SprmEntry entry in this.Children())
		{
			num += entry.TotalSize();
		}
		BinaryHelper.hnh(writer, (long)num);
		foreach (SprmEntry entry in this.Children())
		{
			entry.__n353767b239099863e13ca954(writer);
		}
	}

	public override bool Equals2(object obj)
	{
		ChildRecordList other = obj as ChildRecordList;
		if (other == null)
		{
			return false;
		}
		if (this.Children().Count != other.Children().Count)
		{
			return false;
		}
		// Order matters: the same entries in a different order compare unequal.
		for (int i = 0; i < this.Children().Count; i++)
		{
			if (!this.Children()[i].Equals(other.Children()[i]))
			{
				return false;
			}
		}
		return true;
	}

	public ChildRecordList()
	{
		this.tof = new ArrayList();
	}
}
