/// <summary>
/// Converts the input to an Extent, overwrites its value through ᜁ with ᜂ().ᜀ(), then rebuilds a
/// Bounds keeping value.ᜁ().
/// </summary>
internal class SetLuminanceFilter : spr⃐
{
	public override Bounds Apply(Bounds value)
	{
		Extent extent = new Extent(value);
		double luminance = ᜂ().ᜀ();
		extent.ᜁ(luminance);
		return new Bounds(value.ᜁ(), extent.ᜁ());
	}

	protected override spr⃐ CreateInstance()
	{
		return new SetLuminanceFilter();
	}
}
