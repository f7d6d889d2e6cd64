/*
 * Presents DML text properties through the ITextStyle interface. Each interface member reads one
 * value from the wrapped properties, and alignment is converted from the DML enum. The wrapped
 * object is stored as given, with no null check.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class TextStyleAdapter : ITextStyle
{
	private readonly DmlTextProperties properties;

	public TextStyleAdapter(DmlTextProperties properties)
	{
		this.properties = properties;
	}

	[SpecialName]
	TextAlignment ITextStyle.ᜀ()
	{
		// The raw DML alignment goes through ToTextAlignment, so unknown values come out as Left.
		return TextStyleAdapter.ToTextAlignment(this.properties.ᜄ());
	}

	[SpecialName]
	double ITextStyle.ᜁ()
	{
		return this.properties.ᜆ();
	}

	[SpecialName]
	double ITextStyle.ᜂ()
	{
		return this.properties.ᜌ();
	}

	[SpecialName]
	double ITextStyle.ᜃ()
	{
		return this.properties.ᜅ();
	}

	[SpecialName]
	StyleValue ITextStyle.ᜄ()
	{
		return this.properties.ᜁ().ᜀ();
	}

	[SpecialName]
	StyleValue ITextStyle.ᜅ()
	{
		return this.properties.ᜇ().ᜀ();
	}

	[SpecialName]
	StyleValue ITextStyle.ᜆ()
	{
		return this.properties.ᜋ().ᜀ();
	}

	private static TextAlignment ToTextAlignment(DmlTextAlignment alignment)
	{
		// Left, Center and Right map directly. Justified, JustifiedLow, Distributed and
		// ThaiDistributed all break out of the switch to Justified, and every other value falls
		// back to Left; for example, Distributed gives Justified.
		switch (alignment)
		{
		case DmlTextAlignment.Left:
			return TextAlignment.Left;
		case DmlTextAlignment.Center:
			return TextAlignment.Center;
		case DmlTextAlignment.Right:
			return TextAlignment.Right;
		case DmlTextAlignment.Justified:
			break;
		default:
			// Reached only for values outside the first four cases; this switch sorts out the
			// justified variants.
			switch (alignment)
			{
			case DmlTextAlignment.JustifiedLow:
			case DmlTextAlignment.Distributed:
			case DmlTextAlignment.ThaiDistributed:
				break;
			default:
				return TextAlignment.Left;
			}
			break;
		}
		return TextAlignment.Justified;
	}
}
