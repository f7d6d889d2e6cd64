/*
 * Text combine modes; a zero-initialised value reads as Auto.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum TextCombineMode : int
    {
        Auto,
        Compress,
        UseGlyphs,
        NoCompress
    }
}
