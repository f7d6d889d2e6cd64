/*
 * Supplies fixed display, file, family and style names for a TrueType font, each taken from
 * PdfNamedAction.b by index.
 */
using LanvoDex.Actions;

internal class TrueTypeFontInfo : FontMetrics4
{
	private const string FontExtension = "ttf";

	public override string DisplayName()
	{
		return PdfNamedAction.b("", 6);
	}

	public string FileName()
	{
		return PdfNamedAction.b("", 7);
	}

	public string FamilyName()
	{
		return PdfNamedAction.b("", 8);
	}

	public string StyleName()
	{
		return PdfNamedAction.b("", 6);
	}
}
