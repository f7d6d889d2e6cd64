/*
 * Serializes a list of SubRecord items behind a length prefix that covers their combined bytes.
 * Reading consumes items until the stream reaches the end given by the prefix. Writing sums each
 * item's GetSize first so that the prefix can come before the items. Equality compares the two
 * lists item by item in order.
 */
using System.Collections;
using System.IO;

internal class SubRecordList : RecordBase
{
	private ArrayList items = new ArrayList();

	public ArrayList GetItems()
	{
		return this.items;
	}

	public void SetItems(ArrayList value)
	{
		this.items = value;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		int length = LengthPrefix.ReadLength(reader);
		// Items are appended to the existing list without clearing it, and a zero length leaves
		// the list unchanged.
		long end = reader.BaseStream.Position + length;
		while (reader.BaseStream.Position < end)
		{
			SubRecord item = new SubRecord();
			item.Read(reader);
			this.GetItems().Add(item);
		}
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		int length = 0;
		foreach (SubRecord item in this.GetItems())
		{
			length += item.GetSize();
		}
		LengthPrefix.WriteLength(writer, length);
		foreach (SubRecord item in this.GetItems())
		{
			item.Write(writer);
		}
	}

	public override bool Equals(object other)
	{
		SubRecordList list = other as SubRecordList;
		if (list == null)
		{
			return false;
		}
		if (this.GetItems().Count != list.GetItems().Count)
		{
			return false;
		}
		int index = 0;
		while (index < this.GetItems().Count)
		{
			// Order matters here, so the same items in a different order compare unequal.
			if (!this.GetItems()[index].Equals(list.GetItems()[index]))
			{
				return false;
			}
			index++;
		}
		return true;
	}
}
