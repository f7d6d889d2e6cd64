/// <summary>
/// Converts between character codes and glyph ids for the wrapped sprᩨ font, with glyph ids carried
/// in IntBox keys. Code-to-glyph lookups read the HorizontalMetric table from font.ᜍ().ᜐ(), which
/// SetCharMapping also writes through, while GetCharCode goes from glyph id to name to code through
/// SingletonHost.
/// </summary>
internal class FontEncoding : sprᩞ {
    private sprᩨ font;
    public FontEncoding(sprᩨ font) {
        this.font = font;
    }
    public char GetCharCode(EquatableKey key) {
        string name = default;
        IntBox glyph;
        int stringKey = 12;
        glyph = key as IntBox;
        // '\0' comes back when key is not an IntBox, font.ᜍ().ᜎ() is null, or the glyph name
        // matches the decrypted string.
        if (!IntBox.NotEqualTo(glyph, null)) {
            return '\0';
        }
        if (font.ᜍ().ᜎ() == null) {
            return '\0';
        }
        name = font.ᜍ().ᜎ().ᜀ(glyph.Value2());
        if (!(name != LanvoDex.Actions.PdfNamedAction.DecryptString("", stringKey))) {
            return '\0';
        }
        return (char)SingletonHost.GetInstance().GetCode(name);
    }
    public void SetCharMapping(ushort glyphId, char code) {
        font.ᜍ().ᜐ().ᜂ(code, glyphId);
    }
    public EquatableKey FindGlyph(char code) {
        return LookupGlyph(code);
    }
    EquatableKey sprᩞ.ᜀ(char code) {
        return this.FindGlyph(code);
    }
    public EquatableKey LookupGlyph(char code) {
        IntBox glyph;
        HorizontalMetric table;
        int glyphId;
        glyph = null;
        table = null;
        if (font.ᜍ().ᜐ() != null) {
            table = font.ᜍ().ᜐ().ᜀ();
        }
        if (table != null) {
            glyphId = table.GetGlyphId(code);
            // A miss below 256 is retried at 61440 plus the code, e.g. 0x41 becomes 0xF041; the id
            // is wrapped even when it stays 0, and null means no table.
            if (glyphId == 0 && code < 256) {
                glyphId = table.GetGlyphId((char)(61440 + code));
            }
            glyph = new IntBox(glyphId);
        }
        return glyph;
    }
    EquatableKey sprᩞ.ᜁ(char code) {
        return this.LookupGlyph(code);
    }
    public EquatableKey ResolveGlyph(sprᬸ source, char code) {
        IntBox glyph;
        Dimensions2 ids;
        HorizontalMetric[] tables;
        glyph = null;
        ids = source as Dimensions2;
        if (ids != null) {
            // Only the first table returned is used; a source that is not Dimensions2 gives null.
            tables = font.ᜍ().ᜐ().ᜁ(ids.get_Horizontal(), ids.get_Vertical());
            glyph = new IntBox(tables[0].GetGlyphId(code));
        }
        return glyph;
    }
}
