/*
 * Four overflow styles, with Scrollbar as 0 and the default.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum OverflowStyle : int
    {
        Scrollbar,
        Panner,
        Move,
        Marquee
    }
}
