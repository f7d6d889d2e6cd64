/// <summary>
/// Converts LineStackingStrategy to and from its token and text forms for InlineLineHeight,
/// BlockLineHeight, MaxHeight and GridHeight. Format and the text TryParse take their strings from
/// PdfNamedAction.b with the fixed keys 9 and 17. The token TryParse maps keyword token kinds
/// directly, without any string lookup.
/// </summary>
internal class LineStackingStrategyConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.LineStackingStrategy>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.LineStackingStrategy value)
	{
		// Each case returns the text PdfNamedAction.b yields for key 9. A value outside the four
		// cases throws ArgumentException.
		int key = 9;
		switch (value)
		{
			case LanvoDex.General.Paper.Css.Model.LineStackingStrategy.InlineLineHeight:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case LanvoDex.General.Paper.Css.Model.LineStackingStrategy.BlockLineHeight:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case LanvoDex.General.Paper.Css.Model.LineStackingStrategy.MaxHeight:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			case LanvoDex.General.Paper.Css.Model.LineStackingStrategy.GridHeight:
				return LanvoDex.Actions.PdfNamedAction.b("", key);
			default:
				throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
	}

	public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.LineStackingStrategy result)
	{
		switch (token.Kind)
		{
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineLineHeight:
				result = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.InlineLineHeight;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlockLineHeight:
				result = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.BlockLineHeight;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxHeight:
				result = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.MaxHeight;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGridHeight:
				result = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.GridHeight;
				return true;
			// An unrecognized token kind returns false with result set to InlineLineHeight,
			// because an out parameter must be assigned before returning.
			default:
				result = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.InlineLineHeight;
				return false;
		}
	}

	public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.LineStackingStrategy result)
	{
		int key = 17;
		// Lowercasing makes the comparison ignore case, and a null text throws at this call before
		// any comparison.
		string lowered = text.ToLower();
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.InlineLineHeight;
			return true;
		}
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.BlockLineHeight;
			return true;
		}
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.MaxHeight;
			return true;
		}
		if (lowered == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = LanvoDex.General.Paper.Css.Model.LineStackingStrategy.GridHeight;
			return true;
		}
		// Text equal to none of the four strings throws ArgumentException, so a return from this
		// overload is always true.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}

	/// <summary>
	/// The class holds no state; every method works only from its arguments.
	/// </summary>
	public LineStackingStrategyConverter()
	{
	}
}
