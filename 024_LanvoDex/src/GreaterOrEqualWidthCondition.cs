/// <summary>
/// Same construction as its base, but true when ᜀ().ᜇ() is at least target.ᜁ().Width.
/// </summary>
internal class GreaterOrEqualWidthCondition : EqualWidthCondition
{
	public GreaterOrEqualWidthCondition(Container p, Container s)
		: base(p, s)
	{
	}

	public override bool Evaluate(sprὋ target)
	{
		return ᜀ().ᜇ() >= target.ᜁ().Width;
	}
}
