/*
 * Plain holder whose public fields each keep one parsed font table object, most of them named
 * after that table's tag.
 */
using LanvoDex.General.Paper.Font.Rendering.Renderers.Version1;

internal class FontTables2
{
    public FD_Glyph_Format GlyphFormat;
    public GlyphRenderOptions Os2;
    public CmapTable2 Cmap;
    public EnumCallback Hhea;
    public MaxpTable3 Maxp;
    public PostTable Post;
    public HorizontalMetricsTable Hmtx;
    public GlyphRecord Loca;
}
