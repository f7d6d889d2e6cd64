/*
 * Record whose read first checks the stream against a fixed KeyValueSet template and then reads a
 * ClientData block and an Int64 value. Writing emits only the ClientData and the value, not the
 * template.
 */
using System;
using System.IO;

internal class SignatureRecord : RecordBase
{
	private ClientData clientData;
	private Int64 value;

	internal SignatureRecord()
	{
		clientData = new ClientData();
	}

	public static KeyValueSet BuildSignature()
	{
		KeyValueSet tempVar = new KeyValueSet();
		tempVar.SetAltShort((Int16)0);
		tempVar.AddAltShort((Int16)15);
		tempVar.SetShort(0);
		tempVar.SetInt(61453);
		tempVar.SetLong(4L);
		return tempVar;
	}

	protected override void ReadSignature(BinaryReader reader)
	{
		Int32 code = 12;

		// A template mismatch throws, using message code 12, before any ClientData is read.
		if(!KeyValueSet.ReadFrom(BuildSignature(),reader))
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", code));
		}

		clientData.__n5feceb66ffc86f38d952786c(reader);
		value = BinaryHelper.iqo(reader);
	}

	protected override void WriteSignature(BinaryWriter writer)
	{
		clientData.__n06de973bb45531d52cdbd483(writer);
		BinaryHelper.iqn(writer, value);
		return;
	}
}
