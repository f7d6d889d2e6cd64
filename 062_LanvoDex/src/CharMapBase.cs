// The base of a font's character-to-glyph map, as the 015 fonts return it from Glyph()/GlyphMap()/CharMap (DocumentFont,
// PdfFont2, ReadOnlyFont, CacheWrapper, ObservedPdfFont, SyncedPageWrapper). Held by no folder; written from its callers:
// the two maps derive from it (GlyphEncoding2 for the simple fonts: a NameValue glyph name; CharMapper for TrueType: a
// ZeroValue glyph id) and the one call made on the base is the glyph for a character code (ObservedPdfFont.GetGlyphName,
// PdfFont2.FindGlyphIndex, CacheWrapper, OpenTypeFace.GetGlyphIndex), which both maps hold as GetGlyph(char).
internal abstract partial class CharMapBase
{
    public abstract ValueBase GetGlyph(char character);
}
