/// <summary>
/// Keeps alpha, green and blue and replaces red with 255 times GetThickness().afcg(), rounded; a
/// value of 0.2 gives 51.
/// </summary>
internal class SaturationFilter : ThickPathBase
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		return new ArgbColor(color.Alpha(), MathUtil.RoundToInt(255.0 * this.GetThickness().afcg()), color.Green(), color.Blue());
	}
	protected override ThickPathBase __n4e07408562bedb8b60ce05c1()
	{
		return new SaturationFilter();
	}
}
