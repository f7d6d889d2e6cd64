/*
 * Inspects the tokens of one CSS declaration value and keeps a separate token used only for the
 * empty-list error. IsImportant is true only for exactly two tokens whose second is Important.
 * IsInherit checks the first token for Inherit when there are at most two.
 */
using System;
using System.Collections.Generic;

internal class ValueSequence
{
	private CssToken token;

	private IList<CssToken> tokens;

	public ValueSequence(CssToken token, IList<CssToken> tokens)
	{
		this.token = token;
		this.tokens = tokens;
	}

	public CssToken First()
	{
		return this.tokens[0];
	}

	public bool IsImportant()
	{
		bool result;
		if (this.tokens.Count > 1)
		{
			bool flag2 = this.HasAtMostTwo();
			if (!flag2)
			{
				result = false;
			}
			else
			{
				result = (this.tokens[1].zcw() == global::LanvoDex.General.Paper.Css.Parser.TokenType.Important);
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	public bool IsInherit()
	{
		bool result;
		// With zero tokens this test passes and First indexes past the end, so ValidateNotEmpty
		// has to run before IsInherit.
		if (this.HasAtMostTwo())
		{
			result = (this.First().zcw() == global::LanvoDex.General.Paper.Css.Parser.TokenType.Inherit);
		}
		else
		{
			result = false;
		}
		return result;
	}

	public bool HasAtMostTwo()
	{
		return this.tokens.Count <= 2;
	}

	public void ValidateNotEmpty()
	{
		if (this.tokens.Count == 0)
		{
			throw new ParseException2(this.token);
		}
	}
}
