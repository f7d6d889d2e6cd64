/// <summary>
/// Loads the color into a ChannelBuffer, writes the product of one buffered component and the
/// effect's value through ᜁ, and rebuilds the color with the original first component.
/// </summary>
internal class LuminanceScaleFilter : Effect
{
	public override Argb Transform(Argb color)
	{
		ChannelBuffer buffer = new ChannelBuffer(color);
		buffer.ᜁ(buffer.ᜀ() * ᜂ().ᜀ());
		return new Argb(color.ᜁ(), buffer.ᜁ());
	}

	protected override Effect CloneEffect()
	{
		return new LuminanceScaleFilter();
	}
}
