/// <summary>
/// Builds a new color whose ᜃ, ᜆ and ᜄ components are scaled by ᜂ().ᜀ() while ᜁ passes through
/// unchanged.
/// </summary>
internal class ScaleColorTransform : cp
{
	public ScaleColorTransform()
	{
	}

	public ScaleColorTransform(sprỦ settings)
	{
		ᜀ(settings);
	}

	public override rt ᜀ(rt color)
	{
		int a = ScaleComponent(color.ᜃ());
		int b = ScaleComponent(color.ᜆ());
		int c = ScaleComponent(color.ᜄ());
		return new rt(color.ᜁ(), a, b, c);
	}

	private int ScaleComponent(int component)
	{
		double value = sprᯮ.ᜀ(component);
		value *= ᜂ().ᜀ();
		// Clamping to 0..1 before converting back keeps a factor above one from pushing a
		// component past its range.
		return sprᯮ.ᜀ(sprᝎ.ᜁ(value, 0d, 1d));
	}

	protected override cp ᜀ()
	{
		return new ScaleColorTransform();
	}
}
