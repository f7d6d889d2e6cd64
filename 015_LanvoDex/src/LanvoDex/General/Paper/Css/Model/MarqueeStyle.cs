/*
 * Marquee motion styles; default(MarqueeStyle) is Scroll, numbered 0.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum MarqueeStyle : int
    {
        Scroll,
        Slide,
        Alternate
    }
}
