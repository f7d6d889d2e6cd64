namespace LanvoDex.Graphics
{
	/// <summary>
	/// Specifies PdfLayoutBreakType.
	/// </summary>
    public enum PdfLayoutBreakType
    {
        /// <summary>
        /// FitPage is 0 and the default.
        /// </summary>
        FitPage,
        FitElement
    }
}
