/*
 * Annotation with an origin point and a text normalized once on construction by a Regex
 * replacement whose pattern and replacement both come from PdfNamedAction.b with key 8; HasPrefix
 * checks the text for a prefix from the same call with key 17. Accept hands the label to the
 * visitor.
 */
using System.Drawing;
using LanvoDex.Actions;
using System.Text.RegularExpressions;

internal partial class PositionedLabel : Annotation
{
	public PositionedLabel(PointF origin, string text)
	{
		wcl = PointF.Empty;
		wcl = origin;
		wck = NormalizeText(text);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public PointF Origin()
	{
		return wcl;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void Origin(PointF value)
	{
		wcl = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public string Text()
	{
		return wck;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public bool HasPrefix()
	{
		int key = 17;
		return wck.StartsWith(PdfNamedAction.b("", key));
	}

	public override void Accept(Visitor visitor)
	{
		visitor.__n9400f1b21cb527d7fa3d3eab(this);
	}

	internal static string NormalizeText(string text)
	{
		int key = 8;
		Regex regex = new Regex(PdfNamedAction.b("", key));
		return regex.Replace(text, PdfNamedAction.b("", key));
	}
}
