/*
 * Parses a grid column span as an integer count, defaulting to one. The value constructor is
 * private, so outside code gets a value-backed instance only through CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridColumnSpanProperty : CssPropertyValue<NumberProperty>
{
	internal GridColumnSpanProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.GridColumnSpan, keyword, tokens)
	{
	}

	private GridColumnSpanProperty(NumberProperty value)
		: base(PropertyType.GridColumnSpan, value)
	{
	}

	private GridColumnSpanProperty()
	{
	}

	internal override NumberProperty ParseValue(IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		// Only an Integer token is accepted, and only the first value is examined. A Number such
		// as "1.5", or any keyword, throws with the offending token.
		TokenType tokenType = values.FirstValue.Kind;
		switch (tokenType)
		{
		case TokenType.Integer:
			return new NumberProperty(values.FirstValue);
		default:
			throw new UnexpectedTokenException(values.FirstValue);
		}
	}

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new GridColumnSpanProperty();
	}

	internal static GridColumnSpanProperty CreateDefault()
	{
		return new GridColumnSpanProperty(NumberProperty.CreateOne());
	}
}
