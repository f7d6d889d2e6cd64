/*
 * Reads an unsigned 16-bit prefix, passes it to the payload header through agej, then lets the
 * payload read itself. Writing emits the stored prefix and then the payload.
 */
using System.IO;

internal partial class PrefixedPayloadRecord : RecordBase2
{
	public PayloadHeader GetPayload()
	{
		return ibk;
	}

	public void SetPayload(PayloadHeader payload)
	{
		ibk = payload;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		ibj = reader.ReadUInt16();
		ibk.agej(ibj);
		ibk.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		writer.Write(ibj);
		ibk.__n06de973bb45531d52cdbd483(writer);
	}

	public PrefixedPayloadRecord()
	{
		ibk = new PayloadHeader();
	}
}
