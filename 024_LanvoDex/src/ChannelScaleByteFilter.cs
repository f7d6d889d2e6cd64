/// <summary>
/// Apply builds a new sprṼ from the input, replacing its third value with ColorMath.ᜂ of 255 times
/// ᜂ().ᜀ().
/// </summary>
internal class ChannelScaleByteFilter : sprṸ
{
	public override sprṼ Apply(sprṼ A_0)
	{
		return new sprṼ(A_0.ᜁ(), A_0.ᜃ(), ColorMath.ᜂ(255.0 * ᜂ().ᜀ()), A_0.ᜄ());
	}

	protected override sprṸ CreateNew()
	{
		return new ChannelScaleByteFilter();
	}
}
