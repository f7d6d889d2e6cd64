// The outline-path state of the text-extraction TrueType glyph builder (015 General TrueTypeFont.cs, not compiled); no compiled file names it.
#if LANVODEX_015_TRUETYPE_PATH_COPY
class PathContext
{
    internal LanvoDex.General.Render.Graphics.WPFGraphicsPath Path;
    internal GlyphPoint StartPoint;
    internal GlyphPoint EndPoint;
    internal GlyphPoint ControlPoint;
}
#endif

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
