/// <summary>
/// Apply builds a new sprṼ from the input, replacing its second value with ColorMath.ᜂ of that
/// value times ᜂ().ᜀ().
/// </summary>
internal class ChannelScaleFilter : sprṸ
{
	public override sprṼ Apply(sprṼ A_0)
	{
		return new sprṼ(A_0.ᜁ(), ColorMath.ᜂ(A_0.ᜃ() * ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
	}

	protected override sprṸ CreateNew()
	{
		return new ChannelScaleFilter();
	}
}
