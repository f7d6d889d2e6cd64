/*
 * Case transforms; Capitalize, not None, is 0 and the default value.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextTransform : int
    {
        Capitalize,
        Uppercase,
        Lowercase,
        None,
        FullWidth
    }
}
