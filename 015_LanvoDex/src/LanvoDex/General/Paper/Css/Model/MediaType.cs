/*
 * Ten media types numbered 0 to 9, with All as 0 and so the default value.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum MediaType : int
    {
        All,
        Braille,
        Embossed,
        Handheld,
        Print,
        Projection,
        Screen,
        Speech,
        Tty,
        Tv
    }
}
