/*
 * Skip choices numbered 0 to 4 in sequence, not flags: Objects | Spaces gives Ink.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextDecorationSkip : int
    {
        None,
        Objects,
        Spaces,
        Ink,
        Edges
    }
}
