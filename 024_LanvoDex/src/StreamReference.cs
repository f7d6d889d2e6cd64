/*
 * Reads and writes a reference made of a marker byte that must equal 2, an offset, and an entry
 * table constructed from that offset.
 */
using System;
using System.IO;
using LanvoDex.Annotations;

internal class StreamReference : RecordBase2
{
	private long offset;

	private EntryTable target;

	internal long Offset()
	{
		return offset;
	}

	internal void Offset(long value)
	{
		offset = value;
	}

	internal EntryTable Target()
	{
		return target;
	}

	internal void Target(EntryTable value)
	{
		target = value;
	}

	public StreamReference()
	{
		target = new EntryTable();
	}

	protected override void ReadContent(BinaryReader reader)
	{
		if (2 != reader.ReadByte())
		{
			throw new Exception(Pdf3DActivation.b("\u0003!\0\0hH\0\0\a\u0012", 17));
		}
		Offset(BinaryHelper.ddc(reader));
		// Any earlier target is replaced by a new table built from the offset just read.
		Target(new EntryTable(Offset()));
		Target().__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		if (Target() == null)
		{
			throw new Exception(Pdf3DActivation.b("\u0017H\0\0\u0011H\0\0\0e", 6));
		}
		writer.Write((byte)2);
		// The offset is written with ddb but read with ddc, so both must use the same encoding for
		// the record to read back.
		BinaryHelper.ddb(writer, Offset());
		Target().__n353767b239099863e13ca954(writer);
	}
}
