/// <summary>
/// Converts WordBreak members Normal, BreakAll and KeepAll to and from text and CSS tokens. Format
/// and the string TryParse throw ArgumentException for values they do not recognise, while the
/// token TryParse returns false instead.
/// </summary>
internal class WordBreakConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.WordBreak>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.WordBreak value)
	{
		int key = 14;
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.WordBreak.Normal:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("睲䦬䗰ς₊┐㞛洟萫ᠥ昼緪嘬壯弮傰人刲ᒴคㄶ⨸", key);
		case LanvoDex.General.Paper.Css.Model.WordBreak.BreakAll:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("睲䦬䗰ς₊┐㞛洟萫ᠥ昼緪嘬壯弮傰人刲ᒴคㄶ⨸", key);
		case LanvoDex.General.Paper.Css.Model.WordBreak.KeepAll:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("睲䦬䗰ς₊┐㞛洟萫ᠥ昼緪嘬壯弮傰人刲ᒴคㄶ⨸", key);
		}
		// Only a value outside the three named members gets here.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("睲䦬䗰ς₊┐㞛洟萫ᠥ昼緪嘬壯弮傰人刲ᒴคㄶ⨸", key));
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.WordBreak result)
	{
		int key = 1;
		// Null input throws from ToLower. Checks go Normal, BreakAll, KeepAll and stop at the
		// first equal decoded text.
		string text = value.ToLower();
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("䞬䂮歰洲欴굶書獺漼瞾买", key))
		{
			result = LanvoDex.General.Paper.Css.Model.WordBreak.Normal;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("䞬䂮歰洲欴굶書獺漼瞾买", key))
		{
			result = LanvoDex.General.Paper.Css.Model.WordBreak.BreakAll;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("䞬䂮歰洲欴굶書獺漼瞾买", key))
		{
			result = LanvoDex.General.Paper.Css.Model.WordBreak.KeepAll;
			return true;
		}
		// No match throws rather than returning false.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("䞬䂮歰洲欴굶書獺漼瞾买", key));
	}

	public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.WordBreak result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.Kind;
		// KeywordNormal is handled before the switch over the other two keyword kinds.
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
		{
			result = LanvoDex.General.Paper.Css.Model.WordBreak.Normal;
			return true;
		}
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBreakAll:
			result = LanvoDex.General.Paper.Css.Model.WordBreak.BreakAll;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordKeepAll:
			result = LanvoDex.General.Paper.Css.Model.WordBreak.KeepAll;
			return true;
		}
		// Other kinds return false, with Normal only as a placeholder out value.
		result = LanvoDex.General.Paper.Css.Model.WordBreak.Normal;
		return false;
	}
}
