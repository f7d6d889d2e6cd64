/*
 * Kinds for horizontal text combining, Numeric (0) to Alphanumeric (4).
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextCombineHorizontalType : int
    {
        Numeric,
        Digits,
        Alpha,
        Latin,
        Alphanumeric,
    }
}
