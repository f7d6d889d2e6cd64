// The key of a character-map glyph lookup (015 CharMapper.GetGlyph(LookupKey, char), GlyphEncoding2.LookupGlyph): held by no folder;
// its one form in the callers is the cmap (platform id, encoding id) pair UShortPair (024 V.cs), which derives from it.
internal abstract class LookupKey
{
}
