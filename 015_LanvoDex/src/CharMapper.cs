internal partial class CharMapper : CharMapBase {
	private OpenTypeFace font;
	private char[] characters;
	public CharMapper(
	OpenTypeFace font) {
		
		this.font = font;
	}
	/// <summary>
	/// Turns a glyph code into a glyph name through the Color table, then turns that name into a
	/// character code through the shared instance. Each step that fails returns '\0'.
	/// </summary>
	public char GetUnicode(
	ValueBase value) {
		ZeroValue code = value as ZeroValue;
		if (code == null) {
			return '\0';
		}
		if (font.Tables().Color == null) {
			return '\0';
		}
		string name = 
		font.Tables().Color.GetGlyphName(code.GetValue());
		// A name equal to the string from PdfNamedAction.b also yields '\0'.
		if (name == 
		LanvoDex.Actions.PdfNamedAction.b("", 4)) {
			return '\0';
		}
		return (char)
		SharedInstanceHolder.GetInstance().GetCode(name);
	}
	public void AddMapping(
	ushort glyph, 
	char character) {
		font.Tables().Layout.ApplyToEntries(character, 
		glyph);
	}
	public override
	ValueBase GetGlyph(
	char character) {
		ZeroValue result = null;
		CmapSubtable table = null;
		int glyph;
		// Only the first Layout entry is used. Without one the result is null, not glyph 0.
		if (font.Tables().Layout != null) {
			table = font.Tables().Layout.FindFirstEntry();
		}
		if (table == null) {
			return result;
		}
		glyph = 
		table.GetGlyphIndex(character);
		// A single-byte character with no glyph is retried at 0xF000 plus its code, e.g. 'A' (65)
		// becomes 61505.
		if (glyph == 0 && character < 256) {
			glyph = 
			table.GetGlyphIndex((char)(61440 + character));
		}
		result = 
		new ZeroValue(glyph);
		return result;
	}
	public 
	ValueBase GetGlyph(
	LookupKey key, 
	char character) {
		ZeroValue result = null;
		CmapSubtable[] tables;
		UShortPair pair = 
		key as 
		UShortPair;
		if (pair == null) {
			return result;
		}
		// The first entry matching pair.Low and pair.High supplies the glyph. A key that is not a
		// UShortPair returns null.
		tables = font.Tables().Layout.GetEntries(pair.Low, pair.High);
		result = 
		new ZeroValue(tables[0].GetGlyphIndex(character));
		return result;
	}
}
