/*
 * Reads two facts from an OpenTypeFace's tables: the glyph count from Parent (0 when Parent is
 * null), and whether Layout.GetEntries(3, 0) returns any entries.
 */
using Spire.License;

internal class FontTableReader : FontEncoding2
{
    private OpenTypeFace font;

    internal FontTableReader(OpenTypeFace trueTypeFont)
    {
        font = trueTypeFont;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long GetTableSize()
    {
        if (font.Tables().Parent == null)
        { return 0L; }
        return font.Tables().Parent.NumGlyphs;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasNameRecords()
    {
        return font.Tables().Layout.GetEntries(3, 0).Length > 0;
    }
}
