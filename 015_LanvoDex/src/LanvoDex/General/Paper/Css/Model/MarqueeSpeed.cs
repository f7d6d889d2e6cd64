/*
 * Three marquee speeds, Slow (0) through Fast (2), in rising order.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum MarqueeSpeed : int
    {
        Slow,
        Normal,
        Fast
    }
}
