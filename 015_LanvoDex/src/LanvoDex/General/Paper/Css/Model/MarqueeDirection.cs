/*
 * Marquee directions, with Reverse as 0 and so the default value.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum MarqueeDirection : int
    {
        Reverse,
        Forward
    }
}
