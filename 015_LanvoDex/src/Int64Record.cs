/*
 * Serializes a record made of a tag byte that must be 2, a 32-bit handle and a nested BlockRecord
 * body, with reading and writing using that same order.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class Int64Record : RecordBase2
{
	internal long Handle
	{
		get { return zyw; }
		set { zyw = value; }
	}

	internal BlockRecord Body
	{
		get { return zyx; }
		set { zyx = value; }
	}

	public Int64Record()
	{
		zyx = new BlockRecord();
	}

	protected override void ReadCore(BinaryReader reader)
	{
		int key = 15;
		if (2 != reader.ReadByte())
		{
			throw new Exception(PdfNamedAction.b("\u007f\u007f", key));
		}
		Handle = ByteUtils.ReadUInt32(reader);
		// The constructor's empty body is replaced by one built from the handle just read, and
		// that body then reads its own bytes from the same stream.
		Body = new BlockRecord(Handle);
		Body.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteCore(BinaryWriter writer)
	{
		int key = 0;
		// Writing needs a body, so one left null stops the write before any byte is emitted.
		if (Body == null)
		{
			throw new Exception(PdfNamedAction.b("\u0090\u0083\u0080\u0094\u0096\u0091", key));
		}
		writer.Write((byte)2);
		ByteUtils.WriteUInt32(writer, Handle);
		Body.__n353767b239099863e13ca954(writer);
	}
}
