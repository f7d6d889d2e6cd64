/*
 * Page policy choices Start, First and Last, numbered 0 to 2.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum PagePolicy : int
    {
        Start,
        First,
        Last
    }
}
