/*
 * Bundles per-font rendering data (glyph format, metrics, bounds, maxp table, payload, chunk
 * handler) as public fields.
 */
using System.Runtime;
using System.Resources;
using System.Security;
using LanvoDex.General.Paper.Font.Rendering.Renderers.Version1;
internal class RenderingOptions : FontTableSet
{
    public FD_Glyph_Format GlyphFormat2;
    public GlyphMetrics2 Metrics;
    public ChunkReceivedHandler Transform;
    public GlyphExtent Bounds;
    public FontMaxpTable Hinting;
    public GlyphPayload Options;
}
