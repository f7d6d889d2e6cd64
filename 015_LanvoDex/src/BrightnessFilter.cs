/// <summary>
/// Builds a new color from the input, passing its alpha plus GetThickness().afcg() times 255,
/// rounded; the copy method returns a fresh instance.
/// </summary>
internal class BrightnessFilter : ThickPathBase
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		return new ArgbColor(color.Alpha() + MathUtil.RoundToInt((double)byte.MaxValue * GetThickness().afcg()), color);
	}

	protected override ThickPathBase __n4e07408562bedb8b60ce05c1()
	{
		return new BrightnessFilter();
	}
}
