/// <summary>
/// Apply copies A_0 into a new sprṸ, replacing only the second argument with A_0.ᜃ() times ᜂ().ᜀ(),
/// passed through spr᳸.ᜂ.
/// </summary>
internal class SecondChannelScaleFilter : sprṳ
{
	public override sprṸ Apply(sprṸ A_0)
	{
		return new sprṸ(A_0.ᜁ(), spr᳸.ᜂ(A_0.ᜃ() * ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
	}

	protected override sprṳ CreateNew()
	{
		return new SecondChannelScaleFilter();
	}
}
