/*
 * Converts ColumnFill values to and from text. Format maps Balance and Auto to strings returned by
 * PdfNamedAction.b. One TryParse matches a lexer token's Kind, and the other lowercases a string
 * before comparing it.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnFillConverter : ValueParser2<ColumnFill>
{
	public override string Format(ColumnFill value)
	{
		int key = 10;
		// Any value other than Balance or Auto, such as a cast integer, skips both cases and
		// reaches the ArgumentException.
		switch (value)
		{
		case ColumnFill.Balance:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case ColumnFill.Auto:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}

	public override bool TryParse(Token token, out ColumnFill result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.Kind;
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			result = ColumnFill.Auto;
			return true;
		}
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBalance)
		{
			result = ColumnFill.Balance;
			return true;
		}
		// The out parameter must be assigned even on failure, so Balance fills it as a placeholder
		// and the false return signals the failure.
		result = ColumnFill.Balance;
		return false;
	}

	public override bool TryParse(string value, out ColumnFill result)
	{
		int key = 13;
		// Lowercasing makes the matching case-insensitive, and a null value throws here. When no
		// comparison matches, this overload throws ArgumentException instead of returning false.
		string text = value.ToLower();
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = ColumnFill.Balance;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = ColumnFill.Auto;
			return true;
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}
}
