 /// <summary>
 /// Maps characters to glyph indices through one contiguous table. ReadTable skips two 16-bit
 /// values, then reads the first code, an entry count and that many glyph ids before passing the
 /// reader to the base. GetGlyphIndex returns glyphIds[code - firstCode] for codes in [firstCode,
 /// firstCode + count) and 0 otherwise; with first code 32 and count 3, character 33 gives
 /// glyphIds[1] and 35 gives 0.
 /// </summary>
 class CmapFormat4 : CMapMapping
 {
	private ushort firstCode;

	private ushort entryCount;

	private ushort[] glyphIds;

	public CmapFormat4()
		: base(3, 1)
	{
	}

	public CmapFormat4(ushort platformId, ushort encodingId)
		: base(platformId, encodingId)
	{
	}

	internal override void ReadTable(ByteReader reader)
	{
		reader.htc();
		reader.htc();
		firstCode = reader.htc();
		entryCount = reader.htc();
		glyphIds = new ushort[entryCount];
		for (int i = 0; i < entryCount; i++)
		{
			glyphIds[i] = reader.htc();
		}
		base.hth(reader);
	}

	public override int GetGlyphIndex(char code)
	{
		if (code >= firstCode && code < firstCode + entryCount)
		{
			return glyphIds[code - firstCode];
		}
		return 0;
	}
}
