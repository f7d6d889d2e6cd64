/// <summary>
/// Fits when media.ᜆ().Width is no larger than this.ᜀ().ᜇ(); an equal width still fits.
/// </summary>
internal class WidthAtLeastRule : SizeRuleBase
{
	public WidthAtLeastRule(afe name, afe value) : base(name, value)
	{
	}

	public override bool FitsWidth(afv media)
	{
		return this.ᜀ().ᜇ() >= media.ᜆ().Width;
	}
}
