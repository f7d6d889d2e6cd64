/*
 * Six volume levels in rising order, Silent (0) to XLoud (5).
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Volume : int
    {
        Silent,
        XSoft,
        Soft,
        Medium,
        Loud,
        XLoud
    }
}
