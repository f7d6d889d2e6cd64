/*
 * Options for an XHTML export, keeping the base defaults.
 */
using LanvoDex.Implementation.Exporting.PdfToHtml;

internal class XhtmlExportOptions : HtmlExportOptionsBase
{
	public XhtmlExportOptions()
		: base(HtmlDocumentType.Xhtml)
	{
	}
}
