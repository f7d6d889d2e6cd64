/*
 * Specializes ListRecord2 with version 4. Entries are read as 32-bit unsigned values widened to
 * long and written back as 32-bit values. Items are CountedValueRecord objects that write
 * themselves.
 */
using System.Collections;
using System.IO;

internal class ListRecord3 : ListRecord2
{
	internal ListRecord3(long length)
		: base(length)
	{
		// The version also acts as the byte stride for each item that ReadItem3 reads.
		SetVersion(4L);
	}

	internal ArrayList GetChildren()
	{
		return entries;
	}

	internal ArrayList GetItems()
	{
		return items;
	}

	protected override object ReadEntry(BinaryReader reader)
	{
		return BinaryHelper.ReadUInt32AsLong(reader);
	}

	protected override object ReadItem3(BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		CountedValueRecord obj = new CountedValueRecord();
		obj.__n5feceb66ffc86f38d952786c(reader);
		// Each item occupies exactly GetVersion() bytes however much the record consumed; for
		// example, an item starting at 100 leaves the reader at 104.
		reader.BaseStream.Position = position + GetVersion();
		return obj;
	}

	protected override void WriteValue(BinaryWriter writer, object value)
	{
		BinaryHelper.WriteInt32FromLong(writer, (long)value);
	}

	protected override void WriteItem3(BinaryWriter writer, object value)
	{
		CountedValueRecord obj = (CountedValueRecord)value;
		obj.Write(writer);
	}
}
