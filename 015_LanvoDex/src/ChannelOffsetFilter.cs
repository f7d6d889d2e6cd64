/// <summary>
/// Loads the color into a ChannelBuffer, adds the effect's value to one buffered component, and
/// rebuilds the color from the buffer while keeping the original first component.
/// </summary>
internal class ChannelOffsetFilter : Effect
{
	public override Argb Transform(Argb color)
	{
		ChannelBuffer buffer = new ChannelBuffer(color);
		buffer.ᜀ(buffer.ᜃ() + ᜂ().ᜀ());
		return new Argb(color.ᜁ(), buffer.ᜁ());
	}

	protected override Effect CloneEffect()
	{
		return new ChannelOffsetFilter();
	}
}
