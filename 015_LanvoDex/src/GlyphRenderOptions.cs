/*
 * Public fields with no logic of their own hold a glyph format, renderer callback, metrics table,
 * read handler, cmap cache and context.
 */
using LanvoDex.General.Paper.Font.Rendering.Renderers.Version1;

internal class GlyphRenderOptions : FontTables2
{
    #region Instance Fields

    public FD_Glyph_Format Format;

    public VisitNodeFunc Renderer;

    public GlyphMetricsTable Metrics;

    public DataReadHandler Encoding;

    public CmapTable2 Cache;

    public RenderContext Context;

    #endregion
}
