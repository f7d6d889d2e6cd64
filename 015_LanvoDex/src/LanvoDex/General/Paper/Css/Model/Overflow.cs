/*
 * Overflow handling choices; a zero-initialised value reads as Visible.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Overflow : int
    {
        Visible,
        Hidden,
        Scroll,
        Auto
    }
}
