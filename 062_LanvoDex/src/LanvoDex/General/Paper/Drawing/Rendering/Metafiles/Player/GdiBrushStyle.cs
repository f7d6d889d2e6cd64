namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    /// <summary>
    /// The style of a GDI brush record (EMF/WMF CreateBrushIndirect, LOGBRUSH lbStyle), with the values
    /// the GDI format gives them. Textured is no record value: the brush readers set it for the DIB and
    /// pattern brushes whose bitmap they keep as texture data.
    /// </summary>
    internal enum GdiBrushStyle
    {
        Solid = 0,
        Null = 1,
        Hatched = 2,
        Pattern = 3,
        Indexed = 4,
        DibPattern = 5,
        DibPatternPt = 6,
        Pattern8x8 = 7,
        DibPattern8x8 = 8,
        MonoPattern = 9,
        Textured = 10
    }
}
