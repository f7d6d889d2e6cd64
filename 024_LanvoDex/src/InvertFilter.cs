/// <summary>
/// Color effect that replaces the last three channels with 255 minus their value, so 200 becomes
/// 55, and keeps the aaor component as it is.
/// </summary>
internal class InvertFilter : ColorEffectBase, ICloneableEffect
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		return new ArgbColor(color.aaor(), 255 - color.aaos(), 255 - color.aaot(), 255 - color.aaou());
	}

	public override ICloneableEffect __n4e07408562bedb8b60ce05c1()
	{
		return new InvertFilter();
	}

	public InvertFilter()
	{
	}
}
