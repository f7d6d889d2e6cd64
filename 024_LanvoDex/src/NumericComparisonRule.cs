/// <summary>
/// Tests device colour depth: a zero value, which the name-only form uses, needs any depth above
/// zero, and any other value needs exact equality.
/// </summary>
internal class NumericComparisonRule : RuleBase, IMediaCondition
{
	public NumericComparisonRule(CssToken name, CssToken value) : base(name, value)
	{
		// Negative values are rejected while parsing.
		if (base.Value < 0)
		{
			throw new CssParseException(value);
		}
	}

	public NumericComparisonRule(CssToken name) : base(name, 0)
	{
	}

	public override bool Matches(MediaDevice device)
	{
		if (base.Value == 0)
		{
			return device.ColorDepth.Value > this.Value;
		}
		return device.ColorDepth.Value == this.Value;
	}
}
