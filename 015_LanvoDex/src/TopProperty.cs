/*
 * Parses top into a NullableLengthValue: the auto keyword yields a value with no length, otherwise
 * a length from CssValueParser. The default comes from NullableLengthValue.Default().
 */
using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class TopProperty : CssPropertyValue<NullableLengthValue>
{
	internal TopProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.Top, token, tokens)
	{
	}

	internal TopProperty(NullableLengthValue value)
		: base(Model.PropertyType.Top, value)
	{
	}

	private TopProperty()
	{
	}

	/// <summary>
	/// auto, or a length.
	/// </summary>
	internal override NullableLengthValue ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		// Validate checks the declaration before its first value is examined.
		values.Validate();
		Token token = values.FirstValue;
		if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			// Auto keeps only the token; no length is attached.
			return new NullableLengthValue(token);
		}
		CssLength length;
		if (new CssValueParser().TryParse(token, out length))
		{
			return new NullableLengthValue(token, length);
		}
		// A token that is neither auto nor a parsable length is reported as unexpected.
		throw new UnexpectedTokenException(token);
	}

	protected override CssPropertyValue<NullableLengthValue> CreateInstance()
	{
		return new TopProperty();
	}

	public static TopProperty CreateDefault()
	{
		return new TopProperty(NullableLengthValue.Default());
	}
}
