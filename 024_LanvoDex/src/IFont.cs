/*
 * Font contract that exposes family and PostScript names, style, glyph lookup by Identity and the
 * full glyph array, glyph id type, related metrics and encoding objects, and a width for a string
 * given a double.
 */
using LanvoDex.General.Paper.Font.Common;

internal interface IFont
{
    MetricsRef Glyphs();

    string Name();

    FontStyle Style();

    string FamilyName();

    string PostScriptName();

    EncodingRef Outline();

    EncodingRef Cache();

    IMetricsSource Encoding();

    IMeasurementSource Hinting();

    CacheStatus Weight();

    Glyph GetGlyph(Identity A_0);

    Identity[] AllGlyphs();

    GlyphIDTypeEnum GlyphIdType();

    StoreOptions Metadata();

    double GetWidth(string A_0, double A_1);
}
