/// <summary>
/// Apply copies A_0 into a new sprṸ, but sets the third argument to 255 times ᜂ().ᜀ(), whatever A_0
/// holds.
/// </summary>
internal class ThirdChannelScaleFilter : sprṳ
{
	public override sprṸ Apply(sprṸ A_0)
	{
		return new sprṸ(A_0.ᜁ(), A_0.ᜃ(), spr᳸.ᜂ(255.0 * ᜂ().ᜀ()), A_0.ᜄ());
	}

	protected override sprṳ CreateNew()
	{
		return new ThirdChannelScaleFilter();
	}
}
