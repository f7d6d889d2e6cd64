/// <summary>
/// Rebuilds the color with its third constructor argument set to 255 times base.ᜂ().ᜀ(), converted
/// by sprᾉ.ᜂ.
/// </summary>
internal class ChannelLevelFilter : TransformBase
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.ᜁ(), color.ᜃ(), sprᾉ.ᜂ(255.0 * base.ᜂ().ᜀ()), color.ᜄ());
	}

	protected override TransformBase Create()
	{
		return new ChannelLevelFilter();
	}
}
