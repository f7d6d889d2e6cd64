/*
 * Object-fit choices; Fill, numbered 0, is the default value.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum ObjectFit : int
    {
        Fill,
        Contain,
        Cover,
        None,
        ScaleDown
    }
}
