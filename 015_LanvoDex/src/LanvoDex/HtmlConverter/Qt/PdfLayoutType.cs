namespace LanvoDex.HtmlConverter.Qt
{
	/// <summary>
	/// Summary description for PdfLayoutType.
	/// </summary>
	internal enum PdfLayoutType
	{
		/// <summary>
		/// Same values as the public PdfLayoutType: Paginate 0, OnePage 1.
		/// </summary>
		Paginate,
		OnePage
	}
}
