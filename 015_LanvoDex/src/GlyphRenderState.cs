/// <summary>
/// Carries a glyph format plus outline, metrics, cache, encoding and table handlers as public
/// fields.
/// </summary>
internal class GlyphRenderState : GlyphRenderBase
{
    public LanvoDex.General.Paper.Font.Rendering.Renderers.Version1.FD_Glyph_Format GlyphFormat;

    public IntCallback Outline;

    public GlyphMetrics2 Metrics;

    public CharBufferCallback Cache;

    public ResultCallback Encoding;

    public ActionHandler Table;
}
