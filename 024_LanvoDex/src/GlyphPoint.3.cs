/*
 * Stores one glyph outline point as integer coordinates plus an on-curve flag, taken either
 * directly or from one entry of a simple glyph's coordinate array.
 */
using LanvoDex.General.Render.Font.OpenTypeFile;

internal class GlyphPoint {
	internal int X;
	internal int Y;
	internal bool OnCurve;

	public GlyphPoint(
	  int x,
	  int y,
	  bool onCurve)
	{
		this.X = x;
		this.Y = y;
		this.OnCurve = onCurve;
	}

	public GlyphPoint(
	  Table_glyf.SimpleGlyph.Coordinate[] coordinates,
	  int index)
	{
		this.X = coordinates[index].x;
		this.Y = coordinates[index].y;
		this.OnCurve = coordinates[index].bOnCurve;
	}
}
