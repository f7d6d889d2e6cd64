/// <summary>
/// Passes only when ᜀ().ᜇ() exactly equals the argument's ᜁ().Width; the two subclasses replace
/// this comparison.
/// </summary>
internal class WidthEqualsRule : sprᷳ, sprẝ
{
	public WidthEqualsRule(Context A_0, Context A_1)
		: base(A_0, A_1)
	{
	}

	public override bool IsWidthAtMost(sprὔ A_0)
	{
		return ᜀ().ᜇ() == A_0.ᜁ().Width;
	}
}
