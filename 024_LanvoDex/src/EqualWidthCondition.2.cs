/// <summary>
/// Checks whether ᜀ().ᜇ() equals the Width of target.ᜁ().
/// </summary>
internal class EqualWidthCondition : sprᷳ, sprẖ
{
	public EqualWidthCondition(Container p, Container s) : base(p, s)
	{
	}

	public override bool Evaluate(sprὋ target)
	{
		return ᜀ().ᜇ() == target.ᜁ().Width;
	}
}
