/*
 * Page-break choices; Auto is 0, so a zero-initialised field means Auto.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum PageBreak : int
    {
        Auto,
        Always,
        Avoid,
        Left,
        Right
    }
}
