/*
 * Emphasis mark styles, single values from None (0) to Sesame (7), not combinable flags.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextEmphasisStyle : int
    {
        None,
        Filled,
        Open,
        Dot,
        Circle,
        DoubleCircle,
        Triangle,
        Sesame
    }
}
