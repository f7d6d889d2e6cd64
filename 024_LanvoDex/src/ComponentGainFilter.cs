/// <summary>
/// Rebuilds a color with one argument multiplied by a filter-supplied value, passing three through.
/// </summary>
internal class ComponentGainFilter : ColorFilter
{
	public override ColorValue ApplyGain(ColorValue color)
	{
		return new ColorValue(color.ᜁ(), spr⃥.ᜂ(color.ᜃ() * ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
	}

	/// <summary>
	/// Declares no fields, so a new instance is a full copy.
	/// </summary>
	protected override ColorFilter Duplicate()
	{
		return new ComponentGainFilter();
	}
}
