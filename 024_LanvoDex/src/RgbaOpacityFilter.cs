/// <summary>
/// Adds a helper-converted product of 255 and a base-class value to the third bounds component,
/// keeping the other three; copies are new, unconfigured instances.
/// </summary>
internal class RgbaOpacityFilter : FilterBase
{
	public override Bounds Transform(Bounds A_0)
	{
		return new Bounds(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ() + sprᾇ.ᜂ(255.0 * base.ᜂ().ᜀ()), A_0.ᜄ());
	}

	protected override FilterBase CreateFilter()
	{
		return new RgbaOpacityFilter();
	}
}
