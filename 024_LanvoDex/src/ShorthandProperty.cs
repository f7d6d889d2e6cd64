/*
 * Holds a CSS shorthand declaration's value tokens and checks that they are either one value or a
 * value followed by an important marker.
 */
using System.Collections.Generic;

internal class ShorthandProperty
{
	private CssTokenReader propertyToken;

	private IList<CssTokenReader> valueTokens;

	private bool isSingleValue;

	public ShorthandProperty(CssTokenReader token, IList<CssTokenReader> values)
	{
		propertyToken = token;
		valueTokens = values;
		isSingleValue = values.Count == 1;
	}

	public CssTokenReader Primary()
	{
		return valueTokens[0];
	}

	public bool IsImportant()
	{
		if (!isSingleValue)
		{
			return valueTokens[1].GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.Important;
		}
		return false;
	}

	public void Validate()
	{
		if (valueTokens.Count == 0)
		{
			throw new CssSyntaxException(propertyToken);
		}
		// Passes one token, or two or more with the second an Important token; the empty check
		// comes first because IsImportant reads index 1.
		if (!IsImportant() && !isSingleValue)
		{
			throw new CssSyntaxException(propertyToken);
		}
	}
}
