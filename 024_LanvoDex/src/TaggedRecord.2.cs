/*
 * Record whose read checks a KeyValueSet template with int 61457, then reads ClientData and a
 * 4-byte tag. Writing emits only the ClientData and the tag.
 */
using System;
using System.IO;

internal class TaggedRecord : RecordBase
{
	private ClientData clientData;
	private byte[] tag;

	public TaggedRecord()
	{
		tag = new byte[4];
		clientData = new ClientData();
	}

	public static KeyValueSet BuildTemplate()
	{
		KeyValueSet tempVar = new KeyValueSet();
		tempVar.SetAltShort((Int16)0);
		tempVar.SetShort(0);
		tempVar.SetInt(61457);
		tempVar.SetLong(4L);
		return tempVar;
	}

	protected override void ReadTag(BinaryReader reader)
	{
		Int32 code = 19;

		if(!KeyValueSet.ReadFrom(BuildTemplate(),reader))
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", code));
		}

		clientData.__n5feceb66ffc86f38d952786c(reader);
		// ReadBytes can return fewer than 4 bytes at end of stream, and WriteTag then writes that
		// shorter array as it is.
		tag = reader.ReadBytes(4);
	}

	protected override void WriteTag(BinaryWriter writer)
	{
		clientData.__n06de973bb45531d52cdbd483(writer);
		writer.Write(tag);
	}
}
