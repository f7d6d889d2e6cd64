/*
 * Parses margin-top into a ZeroableLength: either the auto keyword or a length that CssValueParser
 * accepts, with zero as the default.
 */
using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class MarginTopProperty : CssPropertyValue<ZeroableLength>
{
	internal MarginTopProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.MarginTop, token, tokens)
	{
	}

	internal MarginTopProperty(ZeroableLength value)
		: base(Model.PropertyType.MarginTop, value)
	{
	}

	private MarginTopProperty()
	{
	}

	/// <summary>
	/// auto, or a length.
	/// </summary>
	internal override ZeroableLength ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		// Validate checks the whole declaration before only its first value is inspected.
		values.Validate();
		Token token = values.FirstValue;
		if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			// Auto keeps the token but carries no length.
			return new ZeroableLength(token);
		}
		CssLength length;
		if (new CssValueParser().TryParse(token, out length))
		{
			return new ZeroableLength(token, length);
		}
		// Any other token, including one the length parser turns down, stops parsing with that
		// token in the exception.
		throw new UnexpectedTokenException(token);
	}

	protected override CssPropertyValue<ZeroableLength> CreateInstance()
	{
		return new MarginTopProperty();
	}

	public static MarginTopProperty CreateDefault()
	{
		return new MarginTopProperty(ZeroableLength.CreateZero());
	}
}
