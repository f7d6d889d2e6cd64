/*
 * A plain container of six public fields; it has no methods or logic.
 */
using System;

internal class GlyphDescriptor : spr10506 {
	public LanvoDex.General.Paper.Font.Rendering.Renderers.Version1.FD_Glyph_Format Format;

	public belsarel81 Metrics;

	public DataReceivedHandler Outline;

	public ReadCallback Hints;

	public spr8780 Bounds;

	public spr11899 Flags;
}
