/*
 * Links characters and glyph indices for a font program by way of its cmap and post tables.
 * Lookups use the cmap's default map, which is fetched once and cached. The reverse direction
 * turns a glyph's post-table name into a character through the Adobe Glyph List.
 */
using LanvoDex.Actions;
using System.Runtime.CompilerServices;
internal class FontEncoding : FontDescriptorBase
{
	/// <summary>
	/// `characters` is never read or written here.
	/// </summary>
	private char[] characters;

	private TableBase defaultMap;

	private FontProgram fontProgram;

	public FontEncoding(FontProgram program)
	{
		fontProgram = program;
	}

	public char ToCharCode(ChangeInfo info)
	{
		// Only `CodePoint` inputs can be resolved; anything else gives '\0'.
		CodePoint code = info as CodePoint;
		if (CodePoint.NotEqual(code, null))
		{
			if (fontProgram.GetTables().GetPostTable() != null)
			{
				string text = fontProgram.GetTables().GetPostTable().GetGlyphName(code.GetIndex());
				// A glyph whose name equals this decoded string gets no character and falls
				// through to '\0'.
				if (text != PdfNamedAction.DecodeString("\u1bf5", 17))
				{
					return (char)AdobeGlyphList.Instance().GetCode(text);
				}
			}
		}
		return '\0';
	}

	public void SetMapping(ushort glyph, char character)
	{
		// Changes the shared cmap table, so later lookups see the new mapping.
		fontProgram.GetTables().GetCmapTable().SetMapping(character, glyph);
	}

	public ChangeInfo GetGlyph(char character)
	{
		return LookupGlyph(character);
	}

	ChangeInfo FontDescriptorBase.GetGlyph(char character)
	{
		return this.GetGlyph(character);
	}

	/// <summary>
	/// Returns null when the font has no cmap table. A null result is not cached, so the next call
	/// tries again.
	/// </summary>
	[SpecialName]
	private TableBase DefaultMap()
	{
		if (defaultMap == null && fontProgram.GetTables().GetCmapTable() != null)
		{
			defaultMap = fontProgram.GetTables().GetCmapTable().GetDefaultMap();
		}
		return defaultMap;
	}

	public ChangeInfo LookupGlyph(char character)
	{
		if (DefaultMap() == null)
		{
			return null;
		}
		int glyph = defaultMap.MapCharacter(character);
		// Symbol fonts often place their glyphs at U+F000 plus the code, so a miss below 256 is
		// retried there. For example, 'A' (65) is looked up again at 61505.
		if (glyph == 0 && character < 256)
		{
			glyph = defaultMap.MapCharacter((char)(61440 + character));
		}
		// A glyph of 0 still comes back as a `CodePoint` and is not turned into null.
		return new CodePoint(glyph);
	}

	ChangeInfo FontDescriptorBase.LookupGlyph(char character)
	{
		return this.LookupGlyph(character);
	}

	public ChangeInfo LookupGlyph(EncodingKey key, char character)
	{
		// Only platform/encoding keys are supported; other key types give null.
		PlatformEncodingKey platformKey = key as PlatformEncodingKey;
		if (platformKey == null)
		{
			return null;
		}
		TableBase[] maps = fontProgram.GetTables().GetCmapTable().FindMaps(platformKey.PlatformId(), platformKey.EncodingId());
		// Only the first matching map is used.
		return new CodePoint(maps[0].MapCharacter(character));
	}
}
