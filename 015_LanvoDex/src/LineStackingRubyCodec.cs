/// <summary>
/// Converts the line-stacking ruby setting, ExcludeRuby or IncludeRuby, to and from keyword form.
/// Format returns the keyword for either member and throws otherwise. TryRead maps the token type
/// from value.ᜅ() to a member and returns false for other tokens. TryParse lowercases the text
/// before comparing it with the keywords, so matching ignores case.
/// </summary>
internal class LineStackingRubyCodec : sprᰯ<LanvoDex.General.Paper.Css.Model.LineStackingRuby>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.LineStackingRuby value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.LineStackingRuby.ExcludeRuby:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.LineStackingRuby.IncludeRuby:
			return string.Empty;
		default:
			throw new System.ArgumentException(string.Empty);
		}
	}

	public override bool TryRead(sprἻ value, out LanvoDex.General.Paper.Css.Model.LineStackingRuby result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = value.ᜅ();
		// Only the two ruby keyword token types succeed; any other token type falls through to the
		// false return below.
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordExcludeRuby:
			result = LanvoDex.General.Paper.Css.Model.LineStackingRuby.ExcludeRuby;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIncludeRuby:
			result = LanvoDex.General.Paper.Css.Model.LineStackingRuby.IncludeRuby;
			return true;
		}
		// ExcludeRuby here is just the value the out parameter must carry on failure; callers
		// should rely on the false result.
		result = LanvoDex.General.Paper.Css.Model.LineStackingRuby.ExcludeRuby;
		return false;
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.LineStackingRuby result)
	{
		string text = value.ToLower();
		if (text != null)
		{
			if (text == string.Empty)
			{
				result = LanvoDex.General.Paper.Css.Model.LineStackingRuby.ExcludeRuby;
				return true;
			}
			if (text == string.Empty)
			{
				result = LanvoDex.General.Paper.Css.Model.LineStackingRuby.IncludeRuby;
				return true;
			}
		}
		// Unrecognised text throws ArgumentException rather than reporting false, unlike TryRead
		// above.
		throw new System.ArgumentException(string.Empty);
	}
}
