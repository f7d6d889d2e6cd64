/// <summary>
/// Fills a GlyphMap's GlyphIds and Sids arrays, both indexed by byte code 0 to 255, from the font's
/// encoding entry. An offset above 1 points to encoding data read from the stream. Offset 0 or 1
/// selects a predefined SID table from ServiceLocator, and each SID is then matched to a glyph
/// through the charset's GlyphSids.
/// </summary>
internal class TableReader
{
	private OffsetStreamReader reader;

	private TrueTypeFont font;

	public TableReader(TrueTypeFont font, OffsetStreamReader reader)
	{
		this.reader = reader;
		this.font = font;
	}

	public void ReadTable(GlyphMap map)
	{
		// Glyph indices at or above this count are never stored.
		int glyphCount = this.font.CharMap().MaxProfile().NumGlyphs();
		if (this.font.SourceFont().EncodingEntry().Offset > 1L)
		{
			this.reader.Seek(this.font.SourceFont().EncodingEntry().Offset);
			byte format = this.reader.ReadByte();
			// The low seven bits pick the layout. An unknown layout reads nothing more, but the
			// supplement check below still runs.
			switch ((byte)(format & 127))
			{
			case 0:
			{
				byte codeCount = this.reader.ReadByte();
				// Codes map to glyphs in order from 1: codes 65, 66, 67 map to glyphs 1, 2, 3.
				for (ushort glyph = 1; glyph <= codeCount; glyph++)
				{
					byte code = this.reader.ReadByte();
					if (glyph < glyphCount)
					{
						map.GlyphIds[(int)code] = glyph;
						map.Sids[(int)code] = this.font.CharMap().CharsetTable().GlyphSids()[(int)glyph];
					}
				}
				break;
			}
			case 1:
			{
				byte rangeCount = this.reader.ReadByte();
				ushort glyph = 1;
				for (int i = 0; i < rangeCount; i++)
				{
					byte first = this.reader.ReadByte();
					byte left = this.reader.ReadByte();
					// Each range covers first through first+left. For example, first 65 with left
					// 2 covers 65, 66 and 67. The glyph counter carries across ranges and advances
					// even for skipped codes.
					for (int n = 0; n < left + 1; n++)
					{
						int code = first + n;
						if (code <= 255 && glyph < glyphCount)
						{
							map.GlyphIds[code] = glyph;
							map.Sids[code] = this.font.CharMap().CharsetTable().GlyphSids()[(int)glyph];
						}
						glyph++;
					}
				}
				break;
			}
			}
			// With the high bit set, supplements follow.
			if ((format & 128) == 0)
			{
				return;
			}
			byte supplementCount = this.reader.ReadByte();
			for (int p = 0; p < supplementCount; p++)
			{
				byte code = this.reader.ReadByte();
				// The SID is stored unconditionally; GlyphIds keeps its earlier value if no glyph
				// carries that SID.
				ushort sid = this.reader.ReadUInt16();
				map.Sids[(int)code] = sid;
				for (ushort glyph = 0; glyph < glyphCount; glyph++)
				{
					if (this.font.CharMap().CharsetTable().GlyphSids()[(int)glyph] == sid)
					{
						map.GlyphIds[(int)code] = glyph;
						break;
					}
				}
			}
			return;
		}
		switch ((int)this.font.SourceFont().EncodingEntry().Offset)
		{
		case 0:
			for (int code = 0; code <= 255; code++)
			{
				map.Sids[code] = ServiceLocator.Instance().Shadows().GetSid((byte)code);
			}
			break;
		case 1:
			for (int code = 0; code <= 255; code++)
			{
				map.Sids[code] = ServiceLocator.Instance().Borders().GetSid((byte)code);
			}
			break;
		}
		for (int code = 0; code <= 255; code++)
		{
			if (map.Sids[code] == 0)
			{
				continue;
			}
			bool found = false;
			// The first glyph with a matching SID wins. If no glyph matches, both entries are
			// reset to 0.
			for (ushort glyph = 1; glyph < glyphCount; glyph++)
			{
				if (this.font.CharMap().CharsetTable().GlyphSids()[(int)glyph] == map.Sids[code])
				{
					map.GlyphIds[code] = glyph;
					found = true;
					break;
				}
			}
			if (!found)
			{
				map.GlyphIds[code] = 0;
				map.Sids[code] = 0;
			}
		}
	}
}
