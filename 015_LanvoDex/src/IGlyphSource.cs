/// <summary>
/// Contract giving a glyph's symbol, point, metrics, width, height, glyph index and ordinal.
/// </summary>
internal interface IGlyphSource
{
    char GetSymbol();

    ValueEquatable GetPoint();

    GlyphMetrics3 GetGlyph();

    double Width();

    double Height();

    int GlyphIndex();

    int Ordinal();
}
