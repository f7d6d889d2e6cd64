internal partial class MaximumValueFilter : CssPropertyParser, IAspectMatcher
{
	public MaximumValueFilter(TokenReader key, TokenReader value) : base(key, value)
	{
		// The limit is parsed once, from the value tokens.
		this.maximum = new CssLengthParser().Parse(value);
	}

	public override bool Matches(CssValue cssValue)
	{
		// Both sides are converted to pixels, and an equal value matches.
		return cssValue.GetLength().ToPixels() <= this.maximum.ToPixels();
	}
}
