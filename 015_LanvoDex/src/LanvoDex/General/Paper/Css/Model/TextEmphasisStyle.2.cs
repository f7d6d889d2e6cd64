/*
 * Enumerates eight text emphasis values, with None first, so it converts to zero.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    enum TextEmphasisStyle
    {
        None, // Default
        Dot,
        Sesame,
        Filled,
        Circle,
        Open,
        Triangle,
        DoubleCircle,
    }
}
