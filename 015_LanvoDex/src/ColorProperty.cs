/*
 * Models a color declaration: tokens are parsed into a ColorPropertyValue that pairs the source
 * token with the resolved ColorValue. The default is black, built with an empty token because it
 * has no source text.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ColorProperty : CssPropertyValue<ColorPropertyValue>
{
	internal ColorProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.Color, keyword, tokens)
	{
	}

	internal ColorProperty(ColorValue value)
		: base(PropertyType.Color, new ColorPropertyValue(Token.CreateEmpty(), value))
	{
	}

	private ColorProperty()
	{
	}

	internal override ColorPropertyValue ParseValue(IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		values.Validate();
		ColorValue color;
		// Only the first value is parsed. If the parser cannot resolve it, the exception carries
		// that token, so the error points at the written value.
		if (!new SelectorParser().TryParse(values.FirstValue, out color))
		{
			throw new UnexpectedTokenException(values.FirstValue);
		}
		return new ColorPropertyValue(values.FirstValue, color);
	}

	protected override CssPropertyValue<ColorPropertyValue> CreateInstance()
	{
		return new ColorProperty();
	}

	public static ColorProperty CreateDefault()
	{
		return new ColorProperty(new ColorValue(Color.Black));
	}
}
