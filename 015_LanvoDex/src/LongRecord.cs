/*
 * Serializes a record made of a tag byte that must equal 2, a 32-bit unsigned offset widened to
 * long, and a ListRecord payload constructed from that offset and then read. Reading throws on any
 * other tag, and writing throws when the payload is null.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class LongRecord : SerializableBase
{
	private long offset;
	private ListRecord payload;

	internal long GetOffset()
	{
		return offset;
	}

	internal void SetOffset(long value)
	{
		offset = value;
	}

	internal ListRecord GetPayload()
	{
		return payload;
	}

	internal void SetPayload(ListRecord value)
	{
		payload = value;
	}

	public LongRecord()
	{
		payload = new ListRecord();
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		if (2 != reader.ReadByte())
		{
			throw new Exception(PdfNamedAction.b("", 17));
		}
		SetOffset(BinaryHelper.ReadUInt32AsLong(reader));
		SetPayload(new ListRecord(GetOffset()));
		GetPayload().Read(reader);
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		if (GetPayload() == null)
		{
			throw new Exception(PdfNamedAction.b("", 19));
		}
		writer.Write((byte)2);
		BinaryHelper.WriteInt32FromLong(writer, GetOffset());
		GetPayload().Write(writer);
	}
}
