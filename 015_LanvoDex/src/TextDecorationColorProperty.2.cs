/*
 * CSS text-decoration-color property: parses a single color token into a ColorPropertyValue, and
 * defaults to black.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Model.Color;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class TextDecorationColorProperty : ValueProperty<ColorPropertyValue>
{
	internal TextDecorationColorProperty(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.TextDecorationColor, token, tokens)
	{
	}

	private TextDecorationColorProperty()
	{
	}

	/// <summary>
	/// The default value pairs the color with the token from TokenReader.ᜀ(), because no source
	/// token exists.
	/// </summary>
	private TextDecorationColorProperty(Color color) : base(PropertyType.TextDecorationColor, new ColorPropertyValue(TokenReader.ᜀ(), color))
	{
	}

	internal override ColorPropertyValue Parse(IList<TokenReader> tokens)
	{
		sprᫀ parser = new sprᫀ(this.ᜊ(), tokens);
		parser.ᜀ();
		// Only this one token is taken as the color.
		TokenReader token = parser.ᜂ();
		sprᾯ color;
		if (!new ValueParser().TryParse(token, out color))
		{
			// An unparsable color throws and carries the bad token.
			throw new ParseException(token);
		}
		((spr᷇)this).ᜀ(parser.ᜁ());
		// The returned value keeps the source token alongside the parsed color.
		return new ColorPropertyValue(token, color);
	}

	protected override ValueProperty<ColorPropertyValue> CreateInstance()
	{
		return new TextDecorationColorProperty();
	}

	[SpecialName]
	public static TextDecorationColorProperty CreateDefault()
	{
		return new TextDecorationColorProperty(Color.Black);
	}
}
