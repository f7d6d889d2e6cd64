namespace LanvoDex.Native
{
    /// <summary>
    /// The line-style part (PS_*) of a gdi32 pen style, as the EMF players read it from pen records;
    /// same values as the style bits of GdiPenStyle.
    /// </summary>
    internal enum PS_PEN_STYLE
    {
        PS_SOLID = 0,
        PS_DASH = 1,
        PS_DOT = 2,
        PS_DASHDOT = 3,
        PS_DASHDOTDOT = 4,
        PS_NULL = 5,
        PS_INSIDEFRAME = 6,
        PS_STYLE_MASK = 0x0000000F
    }
}
