/*
 * Five pitch steps numbered 0 (XLow) to 4 (XHigh) in rising order.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Pitch : int
    {
        XLow,
        Low,
        Medium,
        High,
        XHigh
    }
}
