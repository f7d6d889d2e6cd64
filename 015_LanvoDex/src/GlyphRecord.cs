/*
 * Bundles a glyph's format, a delegate-typed Header, an outline, a metrics handler, a hint table
 * and a cache into one record.
 */
using LanvoDex.General.Paper.Font.Rendering.Renderers.Version1;

internal struct GlyphRecord
{
    public FD_Glyph_Format Format;
    public VisitNodeFunc Header;
    public GlyphOutline Outline;
    public DataReadHandler Metrics;
    public CmapTable2 Hints;
    public GlyphCache Cache;
}
