/*
 * Outcome of parsing a glyph: success, or parsed but with errors.
 */
namespace LanvoDex.General.Paper.Font.Common
{
    internal enum GliphStateEnum
    {
        Success,
        ParsedWithErrors       
    }
}
