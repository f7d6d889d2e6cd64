/// <summary>
/// Parses cue-before as either the none keyword or a url token, giving a CueValue that keeps the
/// source token. CreateDefault uses the none value.
/// </summary>
internal class CueBeforeProperty : PropertyBase<CueValue>
{
	internal CueBeforeProperty(CssTokenStream token, System.Collections.Generic.IList<CssTokenStream> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.CueBefore, token, tokens)
	{
	}

	private CueBeforeProperty()
	{
	}

	internal CueBeforeProperty(CueValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.CueBefore, value)
	{
	}

	internal override CueValue ParseValue(System.Collections.Generic.IList<CssTokenStream> tokens)
	{
		// Only the reader's current token is inspected; other tokens in the list are not checked
		// here.
		TokenReader reader = new TokenReader(GetPropertyToken(), tokens);
		CssTokenStream token = reader.GetCurrent();
		if (token.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
		{
			return CueValue.GetNone();
		}
		// Any other token type is reported at the property token rather than at the offending
		// token.
		if (token.GetTokenType() != LanvoDex.General.Paper.Css.Parser.TokenType.Url)
		{
			throw new ParseErrorException(GetPropertyToken());
		}
		string url;
		// If UrlMatcher cannot extract a url from the token, the error points at the token itself.
		// On success, the extracted url and its token go into the value.
		if (new UrlMatcher().TryParse(token, out url))
		{
			return new CueValue(token, url);
		}
		throw new ParseErrorException(token);
	}

	protected override PropertyBase<CueValue> CreateEmpty()
	{
		return new CueBeforeProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static CueBeforeProperty CreateDefault()
	{
		return new CueBeforeProperty(CueValue.GetNone());
	}
}
