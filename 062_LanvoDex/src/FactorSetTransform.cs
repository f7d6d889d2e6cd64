/// <summary>
/// Overwrites one ColorComponents value with the factor from ᜂ().ᜀ(), instead of scaling it, and
/// rebuilds the color.
/// </summary>
internal class FactorSetTransform : sprᮭ
{
	public override ArgbColor Transform(ArgbColor color)
	{
		ColorComponents cp = new ColorComponents(color);
		cp.ᜀ(ᜂ().ᜀ());
		return new ArgbColor(color.ᜁ(), cp.ᜁ());
	}

	protected override sprᮭ Create()
	{
		return new FactorSetTransform();
	}
}
