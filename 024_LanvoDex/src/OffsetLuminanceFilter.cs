/// <summary>
/// Converts the input to an Extent, adds ᜂ().ᜀ() to its ᜀ() value, writes the sum back and rebuilds
/// a Bounds keeping value.ᜁ().
/// </summary>
internal class OffsetLuminanceFilter : spr⃐
{
	public override Bounds Apply(Bounds value)
	{
		Extent extent = new Extent(value);
		double luminance = extent.ᜀ() + ᜂ().ᜀ();
		extent.ᜁ(luminance);
		return new Bounds(value.ᜁ(), extent.ᜁ());
	}

	protected override spr⃐ CreateInstance()
	{
		return new OffsetLuminanceFilter();
	}
}
