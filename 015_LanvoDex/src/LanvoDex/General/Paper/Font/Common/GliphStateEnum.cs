/*
 * Glyph parse outcome; Success is zero and therefore the default.
 */
namespace LanvoDex.General.Paper.Font.Common
{
    internal enum GliphStateEnum
    {
        Success,
        ParsedWithErrors
    }
}
