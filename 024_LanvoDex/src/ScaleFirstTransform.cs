/// <summary>
/// Apply multiplies the input's ᜁ() value by ᜂ().ᜀ(), passes it through sprỴ.ᜂ, and builds a new
/// color with the input.
/// </summary>
internal class ScaleFirstTransform : TransformBase
{
	public override ArgbColor Apply(ArgbColor A_0)
	{
		return new ArgbColor(sprỴ.ᜂ(A_0.ᜁ() * ᜂ().ᜀ()), A_0);
	}

	protected override TransformBase Clone()
	{
		return new ScaleFirstTransform();
	}
}
