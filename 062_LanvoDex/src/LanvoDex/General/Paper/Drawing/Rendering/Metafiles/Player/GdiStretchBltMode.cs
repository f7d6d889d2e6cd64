/*
 * Modes 1–4 for stretching bitmaps. The value 0 matches no member.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiStretchBltMode
    {
        BlackOnWhite = 1,
        WhiteOnBlack = 2,
        ColorOnColor = 3,
        Halftone = 4
    }
}
