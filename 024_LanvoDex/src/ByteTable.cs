/// <summary>
/// Maps character codes 0 to 255 to glyph ids through a 256-byte array filled by LoadTable, which
/// Lookup then indexes directly.
/// </summary>
internal class ByteTable : TableBase
{
	private byte[] glyphIds;

	public ByteTable(ushort platformId, ushort encodingId) : base(platformId, encodingId)
	{
	}

	internal override void LoadTable(FontDataReader reader)
	{
		// Skips two 16-bit fields that precede the array.
		reader.ReadUInt16();
		reader.ReadUInt16();
		this.glyphIds = new byte[256];
		for (int i = 0; i < this.glyphIds.Length; i++)
		{
			this.glyphIds[i] = reader.ReadByte();
		}
		base.LoadTable(reader);
	}

	public override int Lookup(char character)
	{
		// Codes above 255 return 0.
		if (character >= '\0' && character <= 255)
		{
			return (int)this.glyphIds[(int)character];
		}
		return 0;
	}
}
