/*
 * Text wrap modes: Normal (0), None (1) and Avoid (2).
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextWrap : int
    {
        Normal,
        None,
        Avoid
    }
}
