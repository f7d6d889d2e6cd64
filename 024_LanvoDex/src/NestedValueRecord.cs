/*
 * Serializes a record made of a marker byte 2, a long value and a payload built from that value;
 * Read and Write use the same field order.
 */
using System;
using System.IO;

internal class NestedValueRecord : RecordBase
{
	private long value;
	private PayloadRecord payload;

	internal long Value
	{
		get { return value; }
		set { this.value = value; }
	}

	internal PayloadRecord Payload
	{
		get { return payload; }
		set { this.payload = value; }
	}

	public NestedValueRecord()
	{
		payload = new PayloadRecord();
	}

	protected override void Read(BinaryReader reader)
	{
		if (reader.ReadByte() != 2)
		{
			throw new Exception("");
		}
		Value = BinaryHelper.ReadLong(reader);
		// The payload is constructed from the value just read, so Value must be read before the
		// payload bytes.
		Payload = new PayloadRecord(Value);
		Payload.ReadFrom(reader);
	}

	protected override void Write(BinaryWriter writer)
	{
		if (Payload == null)
		{
			throw new Exception("");
		}
		writer.Write((byte) 2);
		BinaryHelper.WriteValue(writer, Value);
		Payload.WriteTo(writer);
	}
}
