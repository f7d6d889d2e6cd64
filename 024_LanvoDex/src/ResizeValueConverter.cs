/// <summary>
/// Converts the CSS Resize enum to and from text, and reads it from a CSS token stream.
/// FormatResize maps each of the four values to a string from PdfNamedAction.b. TryParseResize
/// compares lowercased input against strings from the same source. TryReadResize maps keyword token
/// types directly without touching text. Both text methods throw ArgumentException on values they
/// cannot map, while the token reader reports failure through its return value.
/// </summary>
internal class ResizeValueConverter : EnumCodecBase<LanvoDex.General.Paper.Css.Model.Resize>
{
	public override string FormatResize(LanvoDex.General.Paper.Css.Model.Resize value)
	{
		int num = 9;
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.Resize.None:
			return LanvoDex.Actions.PdfNamedAction.b("", num);
		case LanvoDex.General.Paper.Css.Model.Resize.Both:
			return LanvoDex.Actions.PdfNamedAction.b("", num);
		case LanvoDex.General.Paper.Css.Model.Resize.Horizontal:
			return LanvoDex.Actions.PdfNamedAction.b("", num);
		case LanvoDex.General.Paper.Css.Model.Resize.Vertical:
			return LanvoDex.Actions.PdfNamedAction.b("", num);
		// Reached only for values outside the four named members, such as an integer cast to
		// Resize.
		default:
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
	}

	public override bool TryParseResize(string text, out LanvoDex.General.Paper.Css.Model.Resize value)
	{
		int num = 7;
		// Input is lowercased before any comparison; a null text throws NullReferenceException
		// here.
		string lowered = text.ToLower();
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			value = LanvoDex.General.Paper.Css.Model.Resize.None;
			return true;
		}
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			value = LanvoDex.General.Paper.Css.Model.Resize.Both;
			return true;
		}
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			value = LanvoDex.General.Paper.Css.Model.Resize.Horizontal;
			return true;
		}
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			value = LanvoDex.General.Paper.Css.Model.Resize.Vertical;
			return true;
		}
		// Unmatched text ends in ArgumentException, so every path either returns true or throws.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", num));
	}

	public override bool TryReadResize(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.Resize value)
	{
		switch (reader.CurrentTokenType())
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
			value = LanvoDex.General.Paper.Css.Model.Resize.None;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
			value = LanvoDex.General.Paper.Css.Model.Resize.Both;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHorizontal:
			value = LanvoDex.General.Paper.Css.Model.Resize.Horizontal;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordVertical:
			value = LanvoDex.General.Paper.Css.Model.Resize.Vertical;
			return true;
		// Any other token type yields false, with value set to None as the out parameter requires.
		// Callers must check the return value to tell this apart from a real none keyword.
		default:
			value = LanvoDex.General.Paper.Css.Model.Resize.None;
			return false;
		}
	}
}
