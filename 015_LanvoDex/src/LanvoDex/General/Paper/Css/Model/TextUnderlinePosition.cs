/*
 * Underline placements, Auto (0) through Right (4).
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextUnderlinePosition : int
    {
        Auto,
        Alphabetic,
        Below,
        Left,
        Right,
    }
}
