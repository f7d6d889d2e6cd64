/*
 * Page mark choices; Crop, numbered 0, is the default value.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Marks : int
    {
        Crop,
        Cross,
        None
    }
}
