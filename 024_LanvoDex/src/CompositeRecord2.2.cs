/*
 * Reads and writes a body of records framed by a leading marker byte of 1. Reading fails when the
 * marker is missing, and writing fails when Body is null.
 */
using System;
using System.IO;

#pragma warning disable
internal partial class CompositeRecord2 : RecordBase
{
	internal RecordList Body
	{
		get
		{
			return bodyRecord;
		}
		set
		{
			bodyRecord = value;
		}
	}

	protected override void ReadBody(BinaryReader reader)
	{
		if (1 != reader.ReadByte())
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
		Body.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		if (Body == null)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
		writer.Write((byte)1);
		Body.__n353767b239099863e13ca954(writer);
	}

	public bool TryReadMarker(BinaryReader reader)
	{
		if (1 != reader.ReadByte())
		{
			// Steps back over the byte just read, so the caller can read it again; this needs a
			// seekable stream.
			reader.BaseStream.Position--;
			return false;
		}
		return true;
	}

	public CompositeRecord2()
	{
		bodyRecord = new RecordList();
	}
}
