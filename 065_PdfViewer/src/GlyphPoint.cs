/// <summary>
/// Holds an integer outline point and its on-curve flag, set directly or copied from one
/// simple-glyph coordinate array entry.
/// </summary>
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
	public GlyphPoint(Spire.PdfViewer.Font.OpenType.Table_glyf.SimpleGlyph.Coordinate[] coordinates, int index)
	{
		X = coordinates[index].x;
		Y = coordinates[index].y;
		OnCurve = coordinates[index].bOnCurve;
	}
}
