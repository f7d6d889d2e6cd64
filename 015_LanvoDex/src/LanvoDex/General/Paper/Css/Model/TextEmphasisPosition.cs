/*
 * Emphasis mark positions, Above (0) through Left (3).
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextEmphasisPosition : int
    {
        Above,
        Below,
        Right,
        Left
    }
}
