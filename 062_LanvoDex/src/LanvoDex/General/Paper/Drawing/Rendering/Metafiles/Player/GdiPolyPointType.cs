/*
 * Point types of poly-draw records. MoveTo (6) equals LineTo|BezierTo, so HasFlag(LineTo) is also
 * true for MoveTo.
 */
using System;


namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    [Flags]
    internal enum GdiPolyPointType : int
    {
        CloseFigure = 0x01,
        LineTo = 0x02,
        BezierTo = 0x04,
        MoveTo = 0x06
    }
}
