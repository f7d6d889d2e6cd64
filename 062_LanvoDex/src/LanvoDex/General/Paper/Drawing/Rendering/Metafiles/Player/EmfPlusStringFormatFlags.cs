/*
 * Bit flags of an EMF+ string format. BypassGdi, 0x80000000, does not fit a signed int, so the
 * enum is backed by long and all values stay positive.
 */
using System;


namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    [Flags]
    internal enum EmfPlusStringFormatFlags : long
    {
        DirectionRightToLeft = 0x00000001,
        DirectionVertical = 0x00000002,
        NoFitBlackBox = 0x00000004,
        DisplayFormatControl = 0x00000020,
        NoFontFallback = 0x00000400,
        MeasureTrailingSpaces = 0x00000800,
        NoWrap = 0x00001000,
        LineLimit = 0x00002000,
        NoClip = 0x00004000,
        BypassGdi = 0x80000000
    }
}
