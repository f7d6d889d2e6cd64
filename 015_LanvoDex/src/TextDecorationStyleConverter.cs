/// <summary>
/// Converts TextDecorationStyle members (Dotted, Dashed, Solid, Double, Wavy) to and from their
/// text and token forms. Format yields text from PdfNamedAction.DecodeString and throws for an
/// unnamed value. The string TryParse matches lower-cased text and throws when nothing matches,
/// while the token TryParse maps keyword kinds and reports failure by returning false.
/// </summary>
internal class TextDecorationStyleConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.TextDecorationStyle>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.TextDecorationStyle value)
	{
		int key = 0;
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dotted:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("堦噪吪嬬₮⑰⹲側前ㅆ弸⡺怼慾槀楂‱㥤", key);
		case LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dashed:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("堦噪吪嬬₮⑰⹲側前ㅆ弸⡺怼慾槀楂‱㥤", key);
		case LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Solid:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("堦噪吪嬬₮⑰⹲側前ㅆ弸⡺怼慾槀楂‱㥤",
				key);
		case LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Double:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("堦噪吪嬬₮⑰⹲側前ㅆ弸⡺怼慾槀楂‱㥤", key);
		case LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Wavy:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("堦噪吪嬬₮⑰⹲側前ㅆ弸⡺怼慾槀楂‱㥤", key);
		}
		// Reached for an integer cast to TextDecorationStyle that names no member, since the
		// switch has no default branch.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("堦噪吪嬬₮⑰⹲側前ㅆ弸⡺怼慾槀楂‱㥤", key));
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.TextDecorationStyle result)
	{
		int key = 17;
		// ToLower makes the comparison case-insensitive, so mixed-case input matches; a null value
		// throws NullReferenceException here.
		string text = value.ToLower();
		// Checks run Dashed, Dotted, Double, Solid, Wavy, and the first equal text returns true.
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("㐰攲挴掶㎸斺旼㌾", key))
		{
			result = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dashed;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("㐰攲挴掶㎸斺旼㌾", key))
		{
			result = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dotted;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("㐰攲挴掶㎸斺旼㌾", key))
		{
			result = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Double;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("㐰攲挴掶㎸斺旼㌾", key))
		{
			result = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Solid;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.DecodeString("㐰攲挴掶㎸斺旼㌾", key))
		{
			result = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Wavy;
			return true;
		}
		// Unmatched text throws ArgumentException, so callers that expect a false return from this
		// overload must catch it.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("㐰攲挴掶㎸斺旼㌾", key));
	}

	public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.TextDecorationStyle result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.Kind;
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
			result = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dotted;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
			result = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dashed;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
			result = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Solid;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
			result = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Double;
			return true;
		}
		// KeywordWavy sits outside the switch, yet each token kind maps to exactly one member, so
		// the order has no effect.
		if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy)
		{
			result = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Wavy;
			return true;
		}
		// For any other kind the out value is Dotted, which carries no meaning when false is
		// returned.
		result = LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Dotted;
		return false;
	}
}
