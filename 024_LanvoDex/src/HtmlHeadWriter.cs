/*
 * Subclass of PdfToHtmlWriterBase that fills in its overridable steps: writes a named startup
 * action and a meta charset element through woc().oum, leaves one step empty, and gives no page
 * title.
 */
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal class HtmlHeadWriter : PdfToHtmlWriterBase
{
	public HtmlHeadWriter(ExportContext context, string primaryText, string secondaryText)
		: base(context, primaryText, secondaryText)
	{
	}

	public HtmlHeadWriter(ExportContext context, string primaryText)
		: base(context, primaryText)
	{
	}

	protected override void WriteStartupAction()
	{
		int num = 3;
		base.woc().oum(PdfNamedAction.b("", num), null, null, null);
	}

	/// <summary>
	/// Empty override, so this step writes nothing.
	/// </summary>
	protected override void __n4e07408562bedb8b60ce05c1()
	{
	}

	protected override void __n5feceb66ffc86f38d952786c()
	{
		// The charset value is the WebName of whatever woc().oul() returns, so it follows that
		// object rather than a fixed name.
		base.woc().oum(HtmlElementTag.Meta).oum(HtmlElement.CharSet, base.woc().oul().WebName)
			.oun();
	}

	[SpecialName]
	protected override string GetPageTitle()
	{
		return null;
	}
}
