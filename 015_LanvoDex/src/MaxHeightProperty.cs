/*
 * Max-height CSS property that accepts either the none keyword or a length, keeps the token in a
 * SizeValue, and throws CssParseException for anything else.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class MaxHeightProperty : TypedStyleProperty<SizeValue>
{
	internal MaxHeightProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
		: base(PropertyType.MaxHeight, token, tokens)
	{
	}

	internal MaxHeightProperty(SizeValue value)
		: base(PropertyType.MaxHeight, value)
	{
	}

	private MaxHeightProperty()
	{
	}

	internal override SizeValue TypedValue(System.Collections.Generic.IList<TokenReader> tokens)
	{
		ValueTokenParser parser = new ValueTokenParser(this.Kind, tokens);
		parser.Parse();
		// The !important flag is stored before validation, so it is set even when the value is
		// then rejected.
		SetImportant(parser.IsImportant);
		TokenType tokenType = parser.Token.Type;
		if (tokenType == TokenType.KeywordNone)
		{
			// For none the token is kept but no length is attached.
			return new SizeValue(parser.Token);
		}
		CssLength length;
		if (new LengthParser().TryParse(parser.Token, out length))
		{
			return new SizeValue(parser.Token, length);
		}
		throw new CssParseException(parser.Token);
	}

	protected override TypedStyleProperty<SizeValue> CreateInstance()
	{
		return new MaxHeightProperty();
	}

	public static MaxHeightProperty Initial
	{
		get
		{
			return new MaxHeightProperty(SizeValue.Empty);
		}
	}
}
