internal class GreenChannelScaler : ColorEffect
{
	public override Color Apply(Color A_0)
	{
		return new Color(A_0.ᜁ(), ColorMath.ᜂ(A_0.ᜃ() * ᜂ().ᜀ()), A_0.ᜇ(), A_0.ᜄ());
	}

	protected override ColorEffect Create()
	{
		return new GreenChannelScaler();
	}
}
