/// <summary>
/// Copies the input, replacing only its fourth component with 255 times ᜂ().ᜀ(), passed through
/// MathHelper.ᜂ.
/// </summary>
internal class SetAlphaChannelFilter : spr⃐
{
	public override Bounds Apply(Bounds value)
	{
		return new Bounds(value.ᜁ(), value.ᜃ(), value.ᜇ(), MathHelper.ᜂ(255.0 * ᜂ().ᜀ()));
	}

	protected override spr⃐ CreateInstance()
	{
		return new SetAlphaChannelFilter();
	}
}
