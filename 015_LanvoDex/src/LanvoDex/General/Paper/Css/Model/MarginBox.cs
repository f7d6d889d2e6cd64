/*
 * Names sixteen margin boxes numbered 0 to 15: five along the top, five along the bottom, then
 * three on each side.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum MarginBox : int
    {
        TopLeftCorner,
        TopLeft,
        TopCenter,
        TopRight,
        TopRightCorner,
        BottomLeftCorner,
        BottomLeft,
        BottomCenter,
        BottomRight,
        BottomRightCorner,
        LeftTop,
        LeftMiddle,
        LeftBottom,
        RightTop,
        RightMiddle,
        RightBottom
    }
}
