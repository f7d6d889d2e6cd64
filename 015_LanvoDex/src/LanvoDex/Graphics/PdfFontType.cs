namespace LanvoDex.Graphics
{
    /// <summary>
    /// Specifies the type of font.
    /// </summary>
    public enum PdfFontType
    {
        /// <summary>
        /// Standard font.
        /// </summary>
        Standard,
        /// <summary>
        /// TypeTrueType font.
        /// </summary>
        TrueType,
        /// <summary>
        /// TrueType embedded font.
        /// </summary>
        TrueTypeEmbedded
    }
}
