namespace LanvoDex.Graphics
{
	/// <summary>
	/// Specifies PdfFontType.
	/// </summary>
    public enum PdfFontType
    {
        /// <summary>
        /// Standard is 0, so an unset value means a standard font.
        /// </summary>
        Standard,
        TrueType,
        TrueTypeEmbedded
    }
}
