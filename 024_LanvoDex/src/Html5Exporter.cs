/*
 * Specializes HtmlExporter by forwarding each constructor's arguments to the base and overriding
 * its hooks: the document-start hook passes a "goBack(1)" string to the HTML writer, the styles
 * hook writes a meta tag whose charset comes from the writer, and two hooks do nothing or return
 * null.
 */
using System.Web;
using System.Windows.Forms;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal class Html5Exporter : HtmlExporter
{

	public Html5Exporter(HtmlExportOptionsBase options, string path, string title)
		: base(options, path, title)
	{
	}

	public Html5Exporter(HtmlExportOptionsBase options, string path)
		: base(options, path)
	{
	}

	protected override void BeginDocument()
	{
		int num = 1;
		base.GetHtmlWriter().pmz("goBack(" + num + ")", (string)null, (string)null, (string)null);
	}

	protected override void __n5feceb66ffc86f38d952786c()
	{
	}

	protected override void WriteStyles()
	{
		base.GetHtmlWriter().pmz(HtmlElementTag.Meta).pmz(HtmlElement.CharSet, base.GetHtmlWriter().pmy().WebName)
			.pna();
	}

	protected override string __n4e07408562bedb8b60ce05c1()
	{
		return null;
	}
}
