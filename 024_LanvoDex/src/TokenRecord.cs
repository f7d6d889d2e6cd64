/// <summary>
/// Stores a sequence number and a Token payload, and reads and writes them as a format byte of 2,
/// then the sequence, then the payload's own data; Read throws on any other leading byte.
/// </summary>
internal class TokenRecord : RecordBase
{
	private long sequence;

	private Token payload;

	internal long GetSequence()
	{
		return sequence;
	}

	internal void SetSequence(long value)
	{
		sequence = value;
	}

	internal Token GetPayload()
	{
		return payload;
	}

	internal void SetPayload(Token value)
	{
		payload = value;
	}

	public TokenRecord()
	{
		payload = new Token();
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		if (2 != reader.ReadByte())
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("Corrupt data file.", 8));
		}
		SetSequence(BinaryHelper.hwh(reader));
		// The payload is rebuilt from the sequence just read before it reads its own data, so the
		// sequence must come first.
		SetPayload(new Token(GetSequence()));
		GetPayload().__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		if (GetPayload() == null)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("Note not configured.", 3));
		}
		writer.Write((byte)2);
		BinaryHelper.hwg(writer, GetSequence());
		GetPayload().__n06de973bb45531d52cdbd483(writer);
	}
}
