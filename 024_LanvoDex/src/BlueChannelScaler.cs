internal class BlueChannelScaler : ColorEffect
{
	public override Color Apply(Color A_0)
	{
		return new Color(A_0.ᜁ(), A_0.ᜃ(), ColorMath.ᜂ(255.0 * ᜂ().ᜀ()), A_0.ᜄ());
	}

	protected override ColorEffect Create()
	{
		return new BlueChannelScaler();
	}
}
