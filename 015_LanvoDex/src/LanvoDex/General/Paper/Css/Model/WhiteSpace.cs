/*
 * White-space handling modes; Normal is 0 and the default.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum WhiteSpace : int
    {
        Normal,
        Pre,
        Nowrap,
        PreWrap,
        PreLine
    }
}
