/// <summary>
/// Rebuilds the color with color.ᜃ() scaled by base.ᜂ().ᜀ() through sprᾉ.ᜂ; other arguments pass
/// through.
/// </summary>
internal class ScaleFilter : TransformBase
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.ᜁ(), sprᾉ.ᜂ(color.ᜃ() * base.ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
	}

	protected override TransformBase Create()
	{
		return new ScaleFilter();
	}
}
