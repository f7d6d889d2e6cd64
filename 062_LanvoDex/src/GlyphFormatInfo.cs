/*
 * Bundles a glyph format with an outline callback, bounds, a text-read delegate, a character-map
 * cache and a metrics table.
 */
using LanvoDex.General.Paper.Font.Rendering.Renderers.Version1;

internal struct GlyphFormatInfo
{
	public FD_Glyph_Format Format;

	public SampleCallback Outline;

	public GlyphBounds Bounds;

	public TextReadHandler Renderer;

	public CharMapTable Cache;

	public GlyphMetricsTable Metrics;
}
