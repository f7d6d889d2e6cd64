/// <summary>
/// Shared base for color properties, built from a name token with value tokens, from a ready
/// ColorValue wrapped with an empty token, or with no arguments. ParseValue wraps the tokens in
/// DeclarationValues and validates them, then tries SelectorParser.TryParse on the first value
/// token. If parsing fails it throws UnexpectedTokenException on that token, and otherwise it pairs
/// that token with the parsed color.
/// </summary>
internal abstract class ColorPropertyBase : CssPropertyValue<ColorPropertyValue>
{
	internal ColorPropertyBase(LanvoDex.General.Paper.Css.Model.PropertyType type, Token nameToken, System.Collections.Generic.IList<Token> valueTokens)
		: base(type, nameToken, valueTokens)
	{
	}
	
	internal ColorPropertyBase(LanvoDex.General.Paper.Css.Model.PropertyType type, ColorValue color)
		: base(type, new ColorPropertyValue(Token.CreateEmpty(), color))
	{
	}
	
	internal ColorPropertyBase()
	{
	}

	/// <summary>
	/// A color (the parse every color property shares: BorderBottomColor/Color/BorderTopColor do the same).
	/// </summary>
	internal override ColorPropertyValue ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		values.Validate();
		ColorValue color;
		if (!new SelectorParser().TryParse(values.FirstValue, out color))
		{
			throw new UnexpectedTokenException(values.FirstValue);
		}
		return new ColorPropertyValue(values.FirstValue, color);
	}
}
