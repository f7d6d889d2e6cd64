/*
 * Glyph orientation choices; MixedRight, numbered 0, is the default.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextOrientation : int
    {
        MixedRight,
        Upright,
        SidewaysRight,
        SidewaysLeft,
        Sideways,
        UseGlyphOrientation
    }
}
