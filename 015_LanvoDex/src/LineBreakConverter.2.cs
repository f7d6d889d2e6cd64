/// <summary>
/// Converts between the LineBreak enum (Auto, Loose, Normal, Strict) and text in three ways:
/// formatting a value, case-insensitive text parsing that throws when nothing matches, and token
/// parsing that returns false when nothing matches.
/// </summary>
internal class LineBreakConverter : sprᴊ<LanvoDex.General.Paper.Css.Model.LineBreak>
{
	/// <summary>
	/// All four members have returns. An undefined value falls through to the ArgumentException.
	/// </summary>
	public override string FormatLineBreak(LanvoDex.General.Paper.Css.Model.LineBreak value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.LineBreak.Auto:
			return LanvoDex.Actions.PdfNamedAction.b("", 19);
		case LanvoDex.General.Paper.Css.Model.LineBreak.Loose:
			return LanvoDex.Actions.PdfNamedAction.b("", 19);
		case LanvoDex.General.Paper.Css.Model.LineBreak.Normal:
			return LanvoDex.Actions.PdfNamedAction.b("", 19);
		case LanvoDex.General.Paper.Css.Model.LineBreak.Strict:
			return LanvoDex.Actions.PdfNamedAction.b("", 19);
		}
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
	}

	public override bool ParseLineBreakText(string text, out LanvoDex.General.Paper.Css.Model.LineBreak result)
	{
		string lowered;
		// Comparisons run on the lowercased text in the order Auto, Loose, Normal, Strict, and the
		// first equal expression decides the result. A null text throws NullReferenceException
		// from ToLower.
		if ((lowered = text.ToLower()) != null)
		{
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				result = LanvoDex.General.Paper.Css.Model.LineBreak.Auto;
				return true;
			}
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				result = LanvoDex.General.Paper.Css.Model.LineBreak.Loose;
				return true;
			}
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				result = LanvoDex.General.Paper.Css.Model.LineBreak.Normal;
				return true;
			}
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				result = LanvoDex.General.Paper.Css.Model.LineBreak.Strict;
				return true;
			}
		}
		// This is reached only when no comparison matched, so returning true is the only outcome
		// that does not throw.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
	}

	public override bool ParseLineBreakToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.LineBreak result)
	{
		switch (reader.ᜅ())
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
			result = LanvoDex.General.Paper.Css.Model.LineBreak.Auto;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLoose:
			result = LanvoDex.General.Paper.Css.Model.LineBreak.Loose;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
			result = LanvoDex.General.Paper.Css.Model.LineBreak.Normal;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStrict:
			result = LanvoDex.General.Paper.Css.Model.LineBreak.Strict;
			return true;
		// Unmatched tokens fall back to Auto and return false.
		default:
			result = LanvoDex.General.Paper.Css.Model.LineBreak.Auto;
			return false;
		}
	}
}
