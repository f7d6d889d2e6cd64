/*
 * Background-color CSS property holding one color. Parse skips leading whitespace, takes the next
 * token and converts it with ValueParser to an RgbColor, throwing ParseException when that fails.
 * Any tokens after the color go to ValidateRemaining. CreateInstance returns a blank instance, and
 * CreateTransparent builds one from Color.Transparent with an empty source token.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundColorProperty : ValueProperty<ColorPropertyValue>
{
	internal BackgroundColorProperty(TokenReader value, IList<TokenReader> tokens)
		: base(PropertyType.BackgroundColor, value, tokens)
	{
	}

	private BackgroundColorProperty()
	{
	}

	private BackgroundColorProperty(Color color)
		: base(PropertyType.BackgroundColor, new ColorPropertyValue(TokenReader.CreateEmpty(), color))
	{
	}

	internal override ColorPropertyValue Parse(IList<TokenReader> tokens)
	{
		TokenCursor cursor = new TokenCursor(GetPropertyType(), tokens);
		cursor.SkipWhitespace();
		TokenReader token = cursor.Next();
		RgbColor color;
		if (!new ValueParser().TryParse(token, out color))
		{
			throw new ParseException(token);
		}
		((CssPropertyBase)this).ValidateRemaining(cursor.Remaining());
		return new ColorPropertyValue(token, color);
	}

	protected override ValueProperty<ColorPropertyValue> CreateInstance()
	{
		return new BackgroundColorProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static BackgroundColorProperty CreateTransparent()
	{
		return new BackgroundColorProperty(Color.Transparent);
	}
}
