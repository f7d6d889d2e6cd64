/// <summary>
/// Runs the shared HtmlConverterBase conversion with the document type fixed to Html5.
/// </summary>
internal class Html5Converter : HtmlConverterBase
{
	public Html5Converter()
		: base(LanvoDex.Implementation.Exporting.PdfToHtml.HtmlDocumentType.Html5)
	{
	}
}
