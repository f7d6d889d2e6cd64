/// <summary>
/// True when ᜀ().ᜇ() is at least the Width of target.ᜆ(), not target.ᜁ().
/// </summary>
internal class GreaterOrEqualWidthRule : ComparisonBase
{
	public GreaterOrEqualWidthRule(Container p, Container s)
		: base(p, s)
	{
	}

	public override bool Evaluate(sprὋ target)
	{
		return ᜀ().ᜇ() >= target.ᜆ().Width;
	}
}
