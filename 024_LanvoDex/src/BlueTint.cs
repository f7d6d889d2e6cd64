/// <summary>
/// Adds 255 times this.ᜂ().ᜀ(), passed through AngleHelper.ᜂ, to a color's third component and
/// keeps the other three unchanged.
/// </summary>
internal class BlueTint : TransformBase
{
	public override ArgbColor ApplyBlueTint(ArgbColor A_0)
	{
		return new ArgbColor(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜇ() + AngleHelper.ᜂ(255d * this.ᜂ().ᜀ()), A_0.ᜄ());
	}

	/// <summary>
	/// Gives the base class a fresh BlueTint built with the parameterless constructor.
	/// </summary>
	protected override TransformBase CreateInstance()
	{
		return new BlueTint();
	}
}
