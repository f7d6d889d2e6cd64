/// <summary>
/// Same construction as its base, but true when ᜀ().ᜇ() is at most target.ᜁ().Width.
/// </summary>
internal class LessOrEqualWidthCondition : EqualWidthCondition
{
	public LessOrEqualWidthCondition(Container p, Container s)
		: base(p, s)
	{
	}

	public override bool Evaluate(sprὋ target)
	{
		return ᜀ().ᜇ() <= target.ᜁ().Width;
	}
}
