/*
 * Tells whether a glyph is identified by string name or by integer index.
 */
namespace LanvoDex.General.Paper.Font.Common
{
    internal enum GlyphIDTypeEnum
    {
        ASCIIStringName,
        Int32Index
    }
}
