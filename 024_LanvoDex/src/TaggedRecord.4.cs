/*
 * Carries a single integer payload wrapped in four fixed integer values that reading validates and
 * writing reproduces.
 */
using System.IO;
using LanvoDex.Actions;


internal class TaggedRecord : RecordBase
{
	private int payload;

	internal int Payload
	{
		get
		{
			return payload;
		}
		set
		{
			payload = value;
		}
	}

	protected override void ReadFields(BinaryReader reader)
	{
		int num = 6;
		// The layout is 0, payload, 64, 0, 10; any fixed slot with another value throws, and
		// checking stops at the first mismatch, leaving later values unread.
		if (BinaryHelper.ReadInt32(reader) != 0)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		// Payload is assigned before the remaining checks, so a failure after this point still
		// leaves the new value stored.
		payload = BinaryHelper.ReadInt32(reader);
		if (BinaryHelper.ReadInt32(reader) != 64)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		if (BinaryHelper.ReadInt32(reader) != 0)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		if (BinaryHelper.ReadInt32(reader) != 10)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, 0);
		BinaryHelper.Write(writer, payload);
		BinaryHelper.Write(writer, 64);
		BinaryHelper.Write(writer, 0);
		BinaryHelper.Write(writer, 10);
	}

	public TaggedRecord()
	{
	}
}
