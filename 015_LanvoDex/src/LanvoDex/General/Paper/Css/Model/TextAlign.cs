/*
 * Four text alignments; Left is 0 and so the default value.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextAlign : int
    {
        Left,
        Right,
        Center,
        Justify
    }
}
