using LanvoDex.General.Paper.Font.Rendering.Renderers.Version1;

/// <summary>
/// Groups the format, outline, cache, bounds, kerning and hinting data of one glyph.
/// </summary>
internal struct GlyphRecord
{
	public FD_Glyph_Format Format;

	public IndexSelector Outline;

	public GlyphCache2 Cache;

	public BoundsBox Bounds;

	public KerningTable Kerning;

	public HintingMode Hinting;
}
