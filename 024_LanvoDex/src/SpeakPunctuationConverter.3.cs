/// <summary>
/// Converts speak-punctuation values between the enum, parsed tokens and literal text. The token
/// overload maps KeywordNone to None and KeywordCode to Code; any other token returns false and
/// leaves Code in the out value, so callers must check the result. The string overload lowercases
/// the literal before comparing, so matching ignores case, and it throws ArgumentException instead
/// of returning false when nothing matches. The enum-to-string overload handles only Code and None
/// and throws for any other member.
/// </summary>
internal class SpeakPunctuationConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.SpeakPunctuation>
{
	public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.SpeakPunctuation format)
	{
		switch (format)
		{
			case LanvoDex.General.Paper.Css.Model.SpeakPunctuation.Code:
				return LanvoDex.Actions.PdfNamedAction.b("", 14);
			case LanvoDex.General.Paper.Css.Model.SpeakPunctuation.None:
				return LanvoDex.Actions.PdfNamedAction.b("", 14);
		}
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 14));
	}

	public override bool __n5feceb66ffc86f38d952786c(ComponentValue2 value, out LanvoDex.General.Paper.Css.Model.SpeakPunctuation format)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType type = value.wit();
		if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
		{
			format = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.None;
			return true;
		}
		if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCode)
		{
			format = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.Code;
			return true;
		}

		format = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.Code;
		return false;
	}

	public override bool __n5feceb66ffc86f38d952786c(string literal, out LanvoDex.General.Paper.Css.Model.SpeakPunctuation format)
	{
		string actualLiteral = literal.ToLower();
		if (actualLiteral == LanvoDex.Actions.PdfNamedAction.b("", 6))
		{
			format = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.Code;
			return true;
		}
		if (actualLiteral == LanvoDex.Actions.PdfNamedAction.b("", 6))
		{
			format = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.None;
			return true;
		}
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
	}
}
