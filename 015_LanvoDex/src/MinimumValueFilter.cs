internal partial class MinimumValueFilter : CssPropertyParser, IAspectMatcher
{
	public MinimumValueFilter(TokenReader key, TokenReader value) : base(key, value)
	{
		// The lower limit is parsed once, from the value tokens.
		this.minimum = new CssLengthParser().Parse(value);
	}

	public override bool Matches(CssValue cssValue)
	{
		// Both sides are converted to pixels, and an equal value matches.
		return cssValue.GetLength().ToPixels() >= this.minimum.ToPixels();
	}
}
