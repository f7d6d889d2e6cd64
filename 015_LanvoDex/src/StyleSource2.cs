/*
 * Lowercases the input with the invariant culture, narrows it to an extracted group when a marker
 * is present, and passes the result to kxa as a CustomSource.
 */
using System.Globalization;
using System.Xml;

internal class StyleSource2 : ActionResult
{
	public StyleSource2(string text)
	{
		Load(text.ToLower(CultureInfo.InvariantCulture));
	}

	public StyleSource2(XmlNode node)
	{
		Load(node.InnerXml.ToLower(CultureInfo.InvariantCulture));
	}

	private void Load(string text)
	{
		if (text.ToLower(CultureInfo.InvariantCulture).Contains(LanvoDex.Actions.PdfNamedAction.b("", 8)))
		{
			text = TextUtil.ExtractGroup(text, LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		kxa(new CustomSource(text));
	}
}
