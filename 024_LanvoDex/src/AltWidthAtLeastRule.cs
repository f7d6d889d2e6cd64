/// <summary>
/// Passes when ᜀ().ᜇ() is at least the argument's ᜆ().Width, e.g. 8 against 6.
/// </summary>
internal class AltWidthAtLeastRule : RuleBase
{
	public AltWidthAtLeastRule(Context A_0, Context A_1)
		: base(A_0, A_1)
	{
	}

	public override bool IsAltWidthAtLeast(sprὔ A_0)
	{
		return ᜀ().ᜇ() >= A_0.ᜆ().Width;
	}
}
