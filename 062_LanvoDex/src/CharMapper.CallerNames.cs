// The TrueType character map's glyph lookup and mapping under the names 024 TextOperandParser.ApplyText uses (Lookup = GetGlyph, Add = AddMapping).
internal partial class CharMapper
{
    public ValueBase Lookup(char character) { return GetGlyph(character); }

    public void Add(ushort glyph, char character) { AddMapping(glyph, character); }
}
