/*
 * Settings for HTML to PDF conversion: resolution, sizes, margins, layout, three clip modes, a
 * script switch and a load timeout.
 */
namespace LanvoDex.HtmlConverter.Qt
{
	/// <summary>
	/// Summary description for HTML2PDFOption.
	/// </summary>
	internal struct HTML2PDFOption
	{
		public int Resolution;
		public Size InitViewSize;
		public Size PageSize;
		public Margins PageMargins;
		public PdfLayoutType Layout;
		public Clip FitToPage;
		public Clip FitToHtml;
		public Clip TrimPage;
		public bool JavascriptEnabled;
		public int LoadHtmlTimeout;
	}
}
