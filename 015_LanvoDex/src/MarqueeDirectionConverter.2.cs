/// <summary>
/// Maps the two MarqueeDirection members, Forward and Reverse, to a string, from lowercased text,
/// and from KeywordForward or KeywordReverse tokens read through a TokenReader.
/// </summary>
internal class MarqueeDirectionConverter : sprᴊ<LanvoDex.General.Paper.Css.Model.MarqueeDirection>
{
	/// <summary>
	/// Here the throw sits in the switch's default case, and any undefined value ends in
	/// ArgumentException.
	/// </summary>
	public override string FormatMarqueeDirection(LanvoDex.General.Paper.Css.Model.MarqueeDirection value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.MarqueeDirection.Forward:
			return LanvoDex.Actions.PdfNamedAction.b("", 5);
		case LanvoDex.General.Paper.Css.Model.MarqueeDirection.Reverse:
			return LanvoDex.Actions.PdfNamedAction.b("", 5);
		default:
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
	}

	public override bool ParseMarqueeDirectionToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.MarqueeDirection result)
	{
		switch (reader.ᜅ())
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForward:
			result = LanvoDex.General.Paper.Css.Model.MarqueeDirection.Forward;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
			result = LanvoDex.General.Paper.Css.Model.MarqueeDirection.Reverse;
			return true;
		// The fallback here is Reverse. The false return tells callers not to use it.
		default:
			result = LanvoDex.General.Paper.Css.Model.MarqueeDirection.Reverse;
			return false;
		}
	}

	public override bool ParseMarqueeDirectionText(string text, out LanvoDex.General.Paper.Css.Model.MarqueeDirection result)
	{
		string lowered;
		if ((lowered = text.ToLower()) != null)
		{
			// Reverse is tested before Forward. Text matching neither throws ArgumentException
			// rather than returning false.
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 13))
			{
				result = LanvoDex.General.Paper.Css.Model.MarqueeDirection.Reverse;
				return true;
			}
			if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 13))
			{
				result = LanvoDex.General.Paper.Css.Model.MarqueeDirection.Forward;
				return true;
			}
		}
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));
	}
}
