/*
 * Ten vertical alignment choices; Baseline is 0 and the default, Length is 9.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum VerticalAlign : int
    {
        Baseline,
        Sub,
        Super,
        Top,
        TextTop,
        Middle,
        Bottom,
        TextBottom,
        Percentage,
        Length,
    }
}
