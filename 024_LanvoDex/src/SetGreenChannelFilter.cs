/// <summary>
/// Copies the input, replacing only its second component with 255 times ᜂ().ᜀ(), passed through
/// MathHelper.ᜂ.
/// </summary>
internal class SetGreenChannelFilter : spr⃐
{
	public override Bounds Apply(Bounds value)
	{
		return new Bounds(value.ᜁ(), MathHelper.ᜂ(255.0 * ᜂ().ᜀ()), value.ᜇ(), value.ᜄ());
	}

	protected override spr⃐ CreateInstance()
	{
		return new SetGreenChannelFilter();
	}
}
