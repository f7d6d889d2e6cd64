/*
 * Holds one glyph outline point as integer coordinates plus an on-curve flag, given directly or
 * copied from a coordinate array entry.
 */
using LanvoDex.General.Render.Font.OpenTypeFile;

internal class GlyphPoint
{
	internal int X;

	internal int Y;

	internal bool OnCurve;

	public GlyphPoint(int x, int y, bool onCurve)
	{
		X = x;
		Y = y;
		OnCurve = onCurve;
	}

	public GlyphPoint(Table_glyf.SimpleGlyph.Coordinate[] coordinates, int index)
	{
		X = coordinates[index].x;
		Y = coordinates[index].y;
		OnCurve = coordinates[index].bOnCurve;
	}
}
