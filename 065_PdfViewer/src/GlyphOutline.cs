/*
 * Groups a graphics path with start, control and end glyph points.
 */
using Spire.PdfViewer.SL.Graphics;

internal class GlyphOutline
{
	internal WPFGraphicsPath Path;
	internal GlyphPoint StartPoint;
	internal GlyphPoint ControlPoint;
	internal GlyphPoint EndPoint;

	public GlyphOutline()
	{
	}
}
