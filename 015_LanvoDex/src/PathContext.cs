class PathContext
{
    internal LanvoDex.General.Render.Graphics.WPFGraphicsPath Path;
    internal GlyphPoint StartPoint;
    internal GlyphPoint EndPoint;
    internal GlyphPoint ControlPoint;
}

class GlyphPoint
{
    internal int X, Y;
    internal bool OnCurve;
    public GlyphPoint(int x, int y, bool bOnCurve)
    {
        this.X = x;
        this.Y = y;
        this.OnCurve = bOnCurve;
    }

    public GlyphPoint(LanvoDex.General.Render.Font.OpenTypeFile.Table_glyf.SimpleGlyph.Coordinate[] GlyphCoordinates, int iIndex)
    {
        this.X = GlyphCoordinates[iIndex].x;
        this.Y = GlyphCoordinates[iIndex].y;
        this.OnCurve = GlyphCoordinates[iIndex].bOnCurve;
    }
}
