/// <summary>
/// Maps characters to glyph ids from a cmap subtable that stores one contiguous run of glyph ids
/// starting at a first character code. Read loads the run and then hands the reader to the base
/// class, and GetGlyphId indexes into the run, returning 0 for any code outside it.
/// </summary>
internal class GlyphIndexTable : HorizontalMetric {
	private ushort[] glyphIds;

	private uint firstCode;

	private uint entryCount;

	public GlyphIndexTable(ushort platformId, ushort encodingId)
		: base(platformId, encodingId)
	{
	}

	internal override void Read(BigEndianReader reader)
	{
		// Skips two 32-bit header fields that this mapping does not use.
		reader.ReadUInt32();
		reader.ReadUInt32();
		firstCode = reader.ReadUInt32();
		entryCount = reader.ReadUInt32();
		uint reachable = 0;
		if (firstCode <= char.MaxValue)
		{
			// Keeps only the entries that a 16-bit char can reach; for example, firstCode 65530
			// with 20 entries gives 65536 - 65530 = 6 kept.
			reachable = System.Math.Min(entryCount, (uint)char.MaxValue + 1 - firstCode);
		}
		glyphIds = new ushort[reachable];
		// Every entry is still read so that the reader ends past the whole array before base.Read.
		for (uint i = 0; i < entryCount; i++)
		{
			ushort glyphId = reader.ReadUInt16();
			if (i < reachable)
			{
				glyphIds[i] = glyphId;
			}
		}
		base.Read(reader);
	}

	public override int GetGlyphId(char code)
	{
		if (code < firstCode)
		{
			return 0;
		}
		uint offset = code - firstCode;
		if (offset >= entryCount || offset >= glyphIds.Length)
		{
			return 0;
		}
		return glyphIds[offset];
	}
}
