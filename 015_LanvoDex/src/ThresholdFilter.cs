/// <summary>
/// With a zero threshold, matches any feature value above zero; otherwise it requires an exact
/// match. Negative values are rejected with a ParseException.
/// </summary>
internal class ThresholdFilter : RuleBase, IAspectMatcher
{
	public ThresholdFilter(TokenReader key, TokenReader value) : base(key, value)
	{
		if (this.GetValue() < 0)
		{
			throw new ParseException(value);
		}
	}

	public ThresholdFilter(TokenReader key) : base(key, 0)
	{
	}

	public override bool Matches(CssValue cssValue)
	{
		if (this.GetValue() == 0)
		{
			return cssValue.GetFeature().GetValue() > this.GetValue();
		}
		return cssValue.GetFeature().GetValue() == this.GetValue();
	}
}
