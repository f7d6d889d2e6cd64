/// <summary>
/// Maps character codes to glyph ids through a 256-entry byte table that ReadTable must fill before
/// Lookup is called; codes above 255 map to 0.
/// </summary>
internal class ByteCharacterMap : CharacterMap {
	private byte[] glyphIds;

	public ByteCharacterMap(ushort A_0, ushort A_1) : 
		base(A_0, A_1)
	{

	}

	internal override void ReadTable(BinaryStream A_0)
	{
		A_0.ixf();
		A_0.ixf();
		this.glyphIds = new byte[(int)255 + 1];
		int i3 = 0;
		while (i3 < (int)this.glyphIds.Length) {
			this.glyphIds[i3] = A_0.ixe();
			i3++;
		}
		base.ixj(A_0);
	}

	public override int Lookup(char A_0)
	{
		if (A_0 > 255) {
			return 0;
		}
		return (int)(this.glyphIds)[(int)A_0];
	}
}
