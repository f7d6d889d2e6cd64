/*
 * Holds a list of SprmOperation records stored behind a 16-bit prefix that counts the bytes of the
 * records that follow.
 */
using System.Collections;
using System.IO;

#pragma warning disable
internal partial class RecordList : RecordBase
{
	internal ArrayList Records
	{
		get
		{
			return recordItems;
		}
	}

	internal RecordList()
	{
		recordItems = new ArrayList();
	}

	protected override void ReadBody(BinaryReader reader)
	{
		short length = reader.ReadInt16();
		long end = reader.BaseStream.Position + length;
		// Reads records until the counted bytes are used up; a zero or negative count yields no
		// records.
		while (reader.BaseStream.Position < end)
		{
			SprmOperation operation = new SprmOperation();
			operation.__n5feceb66ffc86f38d952786c(reader);
			Records.Add(operation);
		}
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		long position = writer.BaseStream.Position;
		// Writes a placeholder length that is patched once the records are written. For example,
		// records taking 10 bytes give a prefix of 10, and the stream is left at their end. This
		// needs a seekable stream.
		writer.Write((short)0);
		foreach (SprmOperation operation in Records)
		{
			operation.__n353767b239099863e13ca954(writer);
		}
		long position2 = writer.BaseStream.Position;
		writer.BaseStream.Position = position;
		writer.Write((short)(position2 - position - 2));
		writer.BaseStream.Position = position2;
	}
}
