/// <summary>
/// Converts the Rest enumeration between its five members, CSS tokens and strings. Format maps a
/// member to text produced by PdfNamedAction.DecodeString. The two TryParse overloads go the other
/// way: one matches by token kind and one by lower-cased text.
/// </summary>
internal class RestConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.Rest>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.Rest value)
	{
		int key = 1;
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.Rest.XWeak:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("洆㈈㖊搌䪎꾐䦒滔㮖㲘沚", key);
		case LanvoDex.General.Paper.Css.Model.Rest.Weak:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("洆㈈㖊搌䪎꾐䦒滔㮖㲘沚", key);
		case LanvoDex.General.Paper.Css.Model.Rest.Medium:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("洆㈈㖊搌䪎꾐䦒滔㮖㲘沚", key);
		case LanvoDex.General.Paper.Css.Model.Rest.Strong:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("洆㈈㖊搌䪎꾐䦒滔㮖㲘沚", key);
		case LanvoDex.General.Paper.Css.Model.Rest.XStrong:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("洆㈈㖊搌䪎꾐䦒滔㮖㲘沚", key);
		}
		// Reached only for a value outside the five named members, such as an integer cast to
		// Rest; it throws rather than returning text.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("洆㈈㖊搌䪎꾐䦒滔㮖㲘沚", key));
	}

	public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.Rest result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.Kind;
		// KeywordMedium is tested before the switch, but since the token kinds are distinct, the
		// order does not change which member is chosen.
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium)
		{
			result = LanvoDex.General.Paper.Css.Model.Rest.Medium;
			return true;
		}
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXWeak:
			result = LanvoDex.General.Paper.Css.Model.Rest.XWeak;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWeak:
			result = LanvoDex.General.Paper.Css.Model.Rest.Weak;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStrong:
			result = LanvoDex.General.Paper.Css.Model.Rest.Strong;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXStrong:
			result = LanvoDex.General.Paper.Css.Model.Rest.XStrong;
			return true;
		}
		// Any other token kind fails. The out value is set to XWeak only to satisfy the out
		// contract, so callers must check the returned false.
		result = LanvoDex.General.Paper.Css.Model.Rest.XWeak;
		return false;
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.Rest result)
	{
		int key = 12;
		// A null value throws NullReferenceException here from ToLower, and lower-casing lets
		// mixed-case input match.
		string text = value.ToLower();
		// Comparisons run in order, and the first match wins.
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("䢙", key))
		{
			result = LanvoDex.General.Paper.Css.Model.Rest.XWeak;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("䢙", key))
		{
			result = LanvoDex.General.Paper.Css.Model.Rest.Weak;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("䢙", key))
		{
			result = LanvoDex.General.Paper.Css.Model.Rest.Medium;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("䢙", key))
		{
			result = LanvoDex.General.Paper.Css.Model.Rest.Strong;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("䢙", key))
		{
			result = LanvoDex.General.Paper.Css.Model.Rest.XStrong;
			return true;
		}
		// Unlike the token overload, unmatched text throws ArgumentException instead of returning
		// false.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("䢙", key));
	}
}
