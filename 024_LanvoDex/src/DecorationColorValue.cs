/*
 * Holds the text-decoration color, parsed from a single token by a color parser, with black as its
 * default.
 */
using System.Collections.Generic;
using System.Drawing;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DecorationColorValue : TypedCssProperty<ColorValue3>
{
	internal DecorationColorValue(CssTokenReader A_0, IList<CssTokenReader> A_1)
		: base(PropertyType.TextDecorationColor, A_0, A_1)
	{
	}

	private DecorationColorValue()
	{
	}

	/// <summary>
	/// Used only by CreateDefault: it wraps the color with a token from CssTokenReader.zcy()
	/// instead of a parsed one.
	/// </summary>
	private DecorationColorValue(Color A_0)
		: base(PropertyType.TextDecorationColor, new ColorValue3(CssTokenReader.zcy(), A_0))
	{
	}

	/// <summary>
	/// Reads one token and tries it as a color. jrq(reader.adwk()) is called only after a
	/// successful parse, and then token and color are wrapped together; on failure the exception
	/// names the token itself.
	/// </summary>
	internal override ColorValue3 ParseValue7(IList<CssTokenReader> A_0)
	{
		TokenReader reader = new TokenReader(jrp(), A_0);
		reader.adwl();
		CssTokenReader token = reader.adwj();
		ColorResult color;
		if (new ColorParser2().__n5feceb66ffc86f38d952786c(token, out color))
		{
			jrq(reader.adwk());
			return new ColorValue3(token, color);
		}
		throw new UrlParseException(token);
	}

	protected override TypedCssProperty<ColorValue3> CreateEmpty19()
	{
		return new DecorationColorValue();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static DecorationColorValue CreateDefault()
	{
		return new DecorationColorValue(Color.Black);
	}
}
