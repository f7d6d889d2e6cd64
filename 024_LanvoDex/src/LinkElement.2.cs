/*
 * A chart shape that pairs a location with text. A regular expression strips matching parts from
 * the text when the element is built. Accept hands the element to a visitor for processing.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using LanvoDex.Actions;

internal partial class LinkElement : ChartShape
{
	public LinkElement(System.Drawing.PointF location, string text)
	{
		qsi = System.Drawing.PointF.Empty;
		qsi = location;
		// Text passes through Sanitize here, but the location setter leaves it alone and there is
		// no text setter.
		qsh = Sanitize(text);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.PointF GetLocation()
	{
		return qsi;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLocation(System.Drawing.PointF value)
	{
		qsi = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetText()
	{
		return qsh;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsUri()
	{
		// Returns true only when the stored text begins with "#".
		return qsh.StartsWith("#");
	}

	public override void Accept(ElementVisitor visitor)
	{
		visitor.__n5feceb66ffc86f38d952786c(this);
	}

	internal static string Sanitize(string text)
	{
		// A new Regex is built on every call and all its matches are removed. Null text makes
		// Regex.Replace throw ArgumentNullException.
		return new Regex(LanvoDex.Actions.PdfNamedAction.b("", 11)).Replace(text, "");
	}
}
