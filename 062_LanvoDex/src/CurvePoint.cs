/*
 * Holds one glyph outline point as integer X and Y plus an on-curve flag, set directly or copied
 * from one entry of a simple glyph's coordinate array.
 */
using System.Drawing.Drawing2D;
internal class CurvePoint
{
  internal int X;
  internal int Y;
  internal bool OnCurve;

  public CurvePoint(int x, int y, bool onCurve)
  {
    this.X = x;
    this.Y = y;
    this.OnCurve = onCurve;
  }

  public CurvePoint(LanvoDex.General.Render.Font.OpenTypeFile.Table_glyf.SimpleGlyph.Coordinate[] coordinates, int index)
  {
    this.X = coordinates[index].x;
    this.Y = coordinates[index].y;
    this.OnCurve = coordinates[index].bOnCurve;
  }
}
