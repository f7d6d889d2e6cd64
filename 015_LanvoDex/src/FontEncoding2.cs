/// <summary>
/// Translates between characters and glyph codes of a TrueType font through its tables: glyph code
/// to character, character to glyph code from the default mapping or from one picked by a code
/// range, and recording new code-character pairs.
/// </summary>
internal class FontEncoding2 : ICharReader
{
	private TrueTypeFont font;

	private char[] characters;

	public FontEncoding2(TrueTypeFont font)
	{
		this.font = font;
	}

	public char __n5feceb66ffc86f38d952786c(ValueEquatable value)
	{
		GlyphCode glyphCode = value as GlyphCode;
		if (!GlyphCode.abfp(glyphCode, null))
		{
			return '\0';
		}
		if (font.GetTables().anqj() == null)
		{
			return '\0';
		}
		string text = font.GetTables().anqj().ajqp(glyphCode.abfo());
		if (text != "")
		{
			return (char)InstanceHolder.GetInstance().sbt(text);
		}
		return '\0';
	}

	public void __n5feceb66ffc86f38d952786c(ushort code, char character)
	{
		font.GetTables().anqg().trj(character, code);
	}

	public ValueEquatable FindGlyph(char character)
	{
		GlyphCode result = null;
		CMapMapping mapping = null;
		if (font.GetTables().anqg() != null)
		{
			mapping = font.GetTables().anqg().trh();
		}
		if (mapping != null)
		{
			int index = mapping.hth(character);
			// An index of 0 for a character below 256 is retried at 61440 plus its code, e.g. 'A'
			// (65) becomes 61505; when both miss the result is a GlyphCode of 0, and null only
			// when no mapping exists.
			if (index == 0 && character < 256)
			{
				index = mapping.hth((char)(61440 + character));
			}
			result = new GlyphCode(index);
		}
		return result;
	}

	public ValueEquatable __n5feceb66ffc86f38d952786c(EncodingSource source, char character)
	{
		GlyphCode result = null;
		UShortRange range = source as UShortRange;
		// Only a UShortRange source is handled; the first mapping for that range decides the
		// glyph, and any other source yields null.
		if (range != null)
		{
			CMapMapping[] mappings = font.GetTables().anqg().tri(range.Low, range.High);
			result = new GlyphCode(mappings[0].hth(character));
		}
		return result;
	}
}
