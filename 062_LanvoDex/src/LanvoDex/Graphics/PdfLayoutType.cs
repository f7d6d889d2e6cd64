namespace LanvoDex.Graphics
{
	/// <summary>
	/// Specifies PdfLayoutType.
	/// </summary>
    public enum PdfLayoutType
    {
        /// <summary>
        /// Paginate is 0, so by default layout continues onto further pages.
        /// </summary>
        Paginate,
        OnePage
    }
}
