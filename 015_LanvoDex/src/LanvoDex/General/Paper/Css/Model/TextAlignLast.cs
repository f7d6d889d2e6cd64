/*
 * Last-line alignment choices; Auto, numbered 0, is the default.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextAlignLast : int
    {
        Auto,
        Start,
        End,
        Left,
        Right,
        Center,
        Justify
    }
}
