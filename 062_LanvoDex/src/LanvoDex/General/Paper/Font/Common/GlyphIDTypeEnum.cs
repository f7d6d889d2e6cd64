namespace LanvoDex.General.Paper.Font.Common
{
    /// <summary>
    /// Possible glypn index types
    /// </summary>
    internal enum GlyphIDTypeEnum { ASCIIStringName = 0, Int32Index = 1 }
}
