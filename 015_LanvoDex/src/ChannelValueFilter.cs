/// <summary>
/// Loads the color into a ChannelBuffer, overwrites one buffered component with the effect's value,
/// and rebuilds the color with the original first component.
/// </summary>
internal class ChannelValueFilter : Effect
{
	public override Argb Transform(Argb color)
	{
		ChannelBuffer buffer = new ChannelBuffer(color);
		buffer.ᜀ(this.ᜂ().ᜀ());
		return new Argb(color.ᜁ(), buffer.ᜁ());
	}

	protected override Effect CloneEffect()
	{
		return new ChannelValueFilter();
	}
}
