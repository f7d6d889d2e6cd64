/// <summary>
/// Converts the Overflow enum (Auto, Hidden, Scroll, Visible) to a string, from case-insensitive
/// text, and from a keyword token. It follows the same pattern as the other converters derived from
/// sprᴊ.
/// </summary>
internal class OverflowConverter : sprᴊ<LanvoDex.General.Paper.Css.Model.Overflow>
{
	/// <summary>
	/// Each defined member returns its own expression. An undefined value reaches the
	/// ArgumentException.
	/// </summary>
	public override string FormatOverflow(LanvoDex.General.Paper.Css.Model.Overflow value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.Overflow.Auto:
			return LanvoDex.Actions.PdfNamedAction.b("", 15);
		case LanvoDex.General.Paper.Css.Model.Overflow.Hidden:
			return LanvoDex.Actions.PdfNamedAction.b("", 15);
		case LanvoDex.General.Paper.Css.Model.Overflow.Scroll:
			return LanvoDex.Actions.PdfNamedAction.b("", 15);
		case LanvoDex.General.Paper.Css.Model.Overflow.Visible:
			return LanvoDex.Actions.PdfNamedAction.b("", 15);
		}
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
	}

	public override bool ParseOverflowText(string text, out LanvoDex.General.Paper.Css.Model.Overflow result)
	{
		string lowered;
		// After lowercasing, the tests run in the order Auto, Hidden, Scroll, Visible and stop at
		// the first match. A null text throws from ToLower, and text matching none throws
		// ArgumentException, so the method never returns false.
		if ((lowered = text.ToLower()) != null)
		{
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 1))
			{
				result = LanvoDex.General.Paper.Css.Model.Overflow.Auto;
				return true;
			}
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 1))
			{
				result = LanvoDex.General.Paper.Css.Model.Overflow.Hidden;
				return true;
			}
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 1))
			{
				result = LanvoDex.General.Paper.Css.Model.Overflow.Scroll;
				return true;
			}
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 1))
			{
				result = LanvoDex.General.Paper.Css.Model.Overflow.Visible;
				return true;
			}
		}
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
	}

	public override bool ParseOverflowToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.Overflow result)
	{
		// The switch lists Hidden first. The order has no effect, because each case label is a
		// distinct TokenType.
		switch (reader.ᜅ())
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHidden:
			result = LanvoDex.General.Paper.Css.Model.Overflow.Hidden;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScroll:
			result = LanvoDex.General.Paper.Css.Model.Overflow.Scroll;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
			result = LanvoDex.General.Paper.Css.Model.Overflow.Auto;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordVisible:
			result = LanvoDex.General.Paper.Css.Model.Overflow.Visible;
			return true;
		// Unknown tokens give Visible and return false, so callers should check the bool before
		// using result.
		default:
			result = LanvoDex.General.Paper.Css.Model.Overflow.Visible;
			return false;
		}
	}
}
