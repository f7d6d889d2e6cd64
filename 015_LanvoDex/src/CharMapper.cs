internal class CharMapper : CharMapBase {
	private OpenTypeFace font;
	private char[] characters;
	public CharMapper(
	OpenTypeFace font) {
		
		this.font = font;
	}
	public char GetUnicode(
	ValueBase value) {
		ZeroValue code = value as ZeroValue;
		if (code == null) {
			return '\0';
		}
		if (font.__nbbb965ab0c80d6538cf2184b().antr() == null) {
			return '\0';
		}
		string name = 
		font.__nbbb965ab0c80d6538cf2184b().antr().ajtv(code.GetValue());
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
		font.__nbbb965ab0c80d6538cf2184b().anto().twd(character, 
		glyph);
	}
	public override
	ValueBase GetGlyph(
	char character) {
		ZeroValue result = null;
		CmapSubtable table = null;
		int glyph;
		if (font.__nbbb965ab0c80d6538cf2184b().anto() != null) {
			table = font.__nbbb965ab0c80d6538cf2184b().anto().twb();
		}
		if (table == null) {
			return result;
		}
		glyph = 
		table.GetGlyphIndex(character);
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
		tables = font.__nbbb965ab0c80d6538cf2184b().anto().twc(pair.Low, pair.High);
		result = 
		new ZeroValue(tables[0].GetGlyphIndex(character));
		return result;
	}
}
