/// <summary>
/// Passes when ᜀ().ᜇ() is no larger than the argument's ᜁ().Width, e.g. 3 against 5.
/// </summary>
internal class WidthAtMostRule : WidthEqualsRule
{
	public WidthAtMostRule(Context A_0, Context A_1)
		: base(A_0, A_1)
	{
	}

	public override bool IsWidthAtMost(sprὔ A_0)
	{
		return ᜀ().ᜇ() <= A_0.ᜁ().Width;
	}
}
