/// <summary>
/// Character map for codes 0 to 255. Read skips two 16-bit values and loads one glyph index byte
/// per code. GetGlyphIndex returns that byte, or 0 for codes above 255.
/// </summary>
internal class SingleByteCharMap : CmapSubtable {
	private byte[] glyphIds;
	public SingleByteCharMap(
	ushort platformId, 
	ushort encodingId) : 
			base(platformId, encodingId) {
		
	}
	internal override void Read(
	BigEndianReader reader) {
		reader.ReadUInt16();
		reader.ReadUInt16();
		glyphIds = new byte[256];
		
		for (int i = 0; i < glyphIds.Length; i++) {
			glyphIds[i] = reader.ReadRequiredByte();
		}
		base.Read(reader);
	}
	public override int GetGlyphIndex(
	char character) {
		if (character < '\0') {
			return 0;
		}
		if (character > 255) {
			return 0;
		}
		return glyphIds[character];
	}
}
