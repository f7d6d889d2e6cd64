/// <summary>
/// Loads the color into a ChannelBuffer, multiplies one buffered component by the effect's value,
/// and rebuilds the color with the original first component.
/// </summary>
internal class HueScaleFilter : Effect
{
	public override Argb Transform(Argb color)
	{
		ChannelBuffer buffer = new ChannelBuffer(color);
		buffer.ᜂ(buffer.ᜂ() * ᜂ().ᜀ());
		return new Argb(color.ᜁ(), buffer.ᜁ());
	}

	protected override Effect CloneEffect()
	{
		return new HueScaleFilter();
	}
}
