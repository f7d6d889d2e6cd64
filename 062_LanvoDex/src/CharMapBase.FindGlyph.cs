// The fallback glyph search on a font's character map that 024 TextOperandParser.ApplyText calls through the base (GlyphEncoding2.FindGlyph: a glyph name the font holds for the code); other maps look the code up as GetGlyph does.
internal abstract partial class CharMapBase
{
    public virtual ValueBase FindGlyph(char character) { return GetGlyph(character); }
}
