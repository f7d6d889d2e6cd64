/*
 * Reads long values and ObjectEntry entries and writes them back. Each entry read ends at its
 * start position plus iav(), so entries sit at a fixed stride.
 */
using System.Collections;
using System.IO;

internal class ArrayListRecord : RecordBase
{
	internal ArrayList GetEntries()
	{
		return iar;
	}

	internal ArrayList GetExtras()
	{
		return iat;
	}

	internal ArrayListRecord(long offset)
		: base(offset)
	{
		iaw(4L);
	}

	protected override object ReadValue(BinaryReader reader)
	{
		return BinaryHelper.icj(reader);
	}

	protected override object ReadEntry(BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		ObjectEntry obj = new ObjectEntry();
		obj.__n5feceb66ffc86f38d952786c(reader);
		// This seek makes the next entry start one stride on, however many bytes this entry
		// actually read.
		reader.BaseStream.Position = position + iav();
		return obj;
	}

	protected override void WriteValue(BinaryWriter writer, object value)
	{
		BinaryHelper.ici(writer, (long)value);
	}

	protected override void WriteEntry(BinaryWriter writer, object value)
	{
		ObjectEntry obj = (ObjectEntry)value;
		obj.__n06de973bb45531d52cdbd483(writer);
	}
}
